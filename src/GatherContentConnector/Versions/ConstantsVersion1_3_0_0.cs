/*
 * Groups string constants that describe Sitefinity content fields for pages, shared content
 * blocks, blog posts, events and news. For each kind, nested classes give the field identifiers,
 * their display labels and the category groups the fields fall under, and pages also get help
 * texts. Identifier and label classes mostly share member names, so the same member name in both
 * gives a field's key and its label. None of the classes holds behaviour; each member is a string
 * initialised to a literal.
 */
namespace GatherContentConnector.Versions
{
    /// <summary>
    /// The outer class has no members of its own, so constants are reached through a nested class,
    /// e.g. ConstantsVersion1_3_0_0.PageFieldIdentifiers.TITLE_FIELD.
    /// </summary>
    public class ConstantsVersion1_3_0_0
    {
        /// <summary>
        /// Each page identifier carries a prefix naming the owning object, PageData or PageNode,
        /// followed by the property name. The two CLR_NAME constants are the bare property names:
        /// KEYWORDS_FIELD is "PageData.Keywords", while KEYWORDS_FIELD_CLR_NAME is just "Keywords".
        /// </summary>
        public class PageFieldIdentifiers
        {
            public const string KEYWORDS_FIELD_CLR_NAME = "Keywords";
            public const string HTML_TITLE_FIELD_CLR_NAME = "HtmlTitle";
            public const string KEYWORDS_FIELD = "PageData.Keywords";
            public const string PAGE_DATA_DESCRIPTION_FIELD = "PageData.Description";
            public const string HTML_TITLE_FIELD = "PageData.HtmlTitle";
            public const string NAME_FIELD = "PageNode.Name";
            public const string TITLE_FIELD = "PageNode.Title";
            public const string PAGE_NODE_DESCRIPTION_FIELD = "PageNode.Description";
            public const string URL_NAME_FIELD = "PageNode.UrlName";
            public const string REDIRECT_URL_FIELD = "PageNode.RedirectUrl";
            public const string APPLICATION_NAME_FIELD = "PageNode.ApplicationName";
            public const string ENABLE_DEFAULT_CANONICAL_URL_FIELD = "PageNode.EnableDefaultCanonicalUrl";
        }

        /// <summary>
        /// PAGE_DATA_DESCRIPTION_FIELD and PAGE_NODE_DESCRIPTION_FIELD are both "Description". A
        /// lookup by label alone, such as FieldNameFromFieldLabel, therefore returns whichever of
        /// the two fields comes first in its collection.
        /// </summary>
        public class PageFieldFriendlyNames
        {
            public const string KEYWORDS_FIELD = "Keywords";
            public const string PAGE_DATA_DESCRIPTION_FIELD = "Description";
            public const string NAME_FIELD = "Name";
            public const string TITLE_FIELD = "Title";
            /// <summary>
            /// Here the label differs from the identifier: PageData.HtmlTitle is shown as "SEO
            /// Title".
            /// </summary>
            public const string HTML_TITLE_FIELD = "SEO Title";
            public const string PAGE_NODE_DESCRIPTION_FIELD = "Description";
            public const string URL_NAME_FIELD = "Url";
            public const string REDIRECT_URL_FIELD = "Redirect Url";
            public const string APPLICATION_NAME_FIELD = "Application Name";
            public const string ENABLE_DEFAULT_CANONICAL_URL_FIELD = "Enable Default Canonical Url";
        }

        /// <summary>
        /// Help texts exist for only four page fields: keywords, page data description, title and
        /// HTML title. No other page field has a message here.
        /// </summary>
        public class PageFieldAdditionalInfoMessages
        {
            public const string KEYWORDS_FIELD_INFO_MESSAGE = "Separate keywords with comma. Example: music, guitar, song";
            public const string PAGE_DATA_DESCRIPTION_FIELD_INFO_MESSAGE = "Less than 150 characters are recommended.";
            public const string TITLE_FIELD_INFO_MESSAGE = "Note that in Sitefinity Page Editor this field is labeled as \"Name\"";
            public const string HTML_TITLE_FIELD_INFO_MESSAGE = "Note that in Sitefinity Page Editor this field is labeled as \"Title for search engines\"";
        }

        /// <summary>
        /// Under an ordinal string sort, the leading digits put "1. Page Node" before "2. Page
        /// Data". "Hidden" follows both because letters sort after digits.
        /// </summary>
        public class PageFieldCategories
        {
            public const string PAGE_NODE_CATEGORY = "1. Page Node";
            public const string PAGE_DATA_CATEGORY = "2. Page Data";
            public const string HIDDEN_CATEGORY = "Hidden";
        }

        /// <summary>
        /// These identifiers match their labels except URL_NAME_FIELD, which is stored as "UrlName"
        /// but labelled "Url". The categories key is the singular "Category" in both classes.
        /// </summary>
        public class SharedContentBlockFieldIdentifiers
        {            
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";
            public const string URL_NAME_FIELD = "UrlName";
            public const string DESCRIPTION_FIELD = "Description";
            public const string NAME_FIELD = "Name";
            public const string AUTHOR_FIELD = "Author";
        }

        public class SharedContentBlockFieldFriendlyNames
        {
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";
            public const string URL_NAME_FIELD = "Url";
            public const string DESCRIPTION_FIELD = "Description";
            public const string NAME_FIELD = "Name";
            public const string AUTHOR_FIELD = "Author";
        }

        public class SharedContentBlockFieldCategories
        {            
            public const string GENERAL_CATEGORY = "1. General";
            public const string CATEGORIES_AND_TAGS_CATEGORY = "2. Categories and Tags";
            public const string HIDDEN_CATEGORY = "Hidden";            
        }

        public class BlogPostFieldIdentifiers
        {
            /// <summary>
            /// This member is static rather than const, so its value is read at run time, any code
            /// can reassign it, and it cannot serve as a switch case label or attribute argument.
            /// The other members of the class are compile-time constants.
            /// </summary>
            public static string ITEM_DEFAULT_URL_FIELD = "ItemDefaultUrl";
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";
            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";
            public const string URL_NAME_FIELD = "UrlName";
            public const string DESCRIPTION_FIELD = "Description";
        }

        /// <summary>
        /// Blog posts have only a general group and a hidden group, so no category constant groups
        /// their categories and tags fields.
        /// </summary>
        public class BlogPostFieldCategories
        {
            public const string GENERAL_CATEGORY = "1. General";
            public const string HIDDEN_CATEGORY = "Hidden";
        }

        public class BlogPostFieldFriendlyNames
        {
            public static string ITEM_DEFAULT_URL_FIELD = "ItemDefaultUrl";
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";
            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";
            public const string URL_NAME_FIELD = "Url";
            public const string DESCRIPTION_FIELD = "Description";
        }

        /// <summary>
        /// Event identifiers cover timing (time zone, all-day flag, recurrence, start, end),
        /// address parts and contact details, along with the shared title, content, URL and
        /// taxonomy fields.
        /// </summary>
        public class EventFieldIdentifiers
        {
            public static string ITEM_DEFAULT_URL_FIELD = "ItemDefaultUrl";
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";
            public const string TIME_ZONE_ID_FIELD = "TimeZoneId";
            public const string ALL_DAY_FIELD = "AllDayEvent";
            public const string RECURRENCE_EXPRESSION_FIELD = "RecurrenceExpression";
            public const string EVENT_START_FIELD = "EventStart";
            public const string EVENT_END_FIELD = "EventEnd";
            public const string URL_NAME_FIELD = "UrlName";
            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";
            public const string COUNTRY_FIELD = "Country";
            public const string STATE_FIELD = "State";
            public const string CITY_FIELD = "City";
            public const string STREET_FIELD = "Street";
            public const string LOCATION_FIELD = "Location";
            public const string CONTACT_EMAIL_FIELD = "ContactEmail";
            public const string CONTACT_WEB_FIELD = "ContactWeb";
            public const string CONTACT_NAME_FIELD = "ContactName";
            public const string CONTACT_CELL_FIELD = "ContactCell";
            public const string CONTACT_PHONE_FIELD = "ContactPhone";
            /// <summary>
            /// CONTACT_STREET_FIELD has the same value as STREET_FIELD, "Street", so both identify
            /// one stored field. Only their labels, "Street" and "Contact Street", tell them apart.
            /// </summary>
            public const string CONTACT_STREET_FIELD = "Street";
            public const string IS_RECURRENT_FIELD = "IsRecurrent";
            public const string DESCRIPTION_FIELD = "Description";
        }

        public class EventFriendlyNames
        {
            /// <summary>
            /// Unlike its counterpart in EventFieldIdentifiers, this member is named
            /// ITEM_DEFAULT_URL without the _FIELD suffix. Its value, "Item default url", also
            /// differs from the identifier "ItemDefaultUrl". Like that counterpart, it is a static
            /// field rather than a const.
            /// </summary>
            public static string ITEM_DEFAULT_URL = "Item default url";
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";
            public const string TIME_ZONE_ID_FIELD = "Time Zone";
            public const string ALL_DAY_FIELD = "All Day";
            public const string RECURRENCE_EXPRESSION_FIELD = "Repeat Event";
            public const string EVENT_START_FIELD = "Event Start";
            public const string EVENT_END_FIELD = "Event End";
            public const string URL_NAME_FIELD = "Url";
            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";
            public const string COUNTRY_FIELD = "Country";
            public const string STATE_FIELD = "State";
            public const string CITY_FIELD = "City";
            public const string STREET_FIELD = "Street";
            public const string LOCATION_FIELD = "Location";
            public const string CONTACT_EMAIL_FIELD = "Contact Email";
            public const string CONTACT_WEB_FIELD = "Contact Website";
            public const string CONTACT_NAME_FIELD = "Contact Name";
            public const string CONTACT_CELL_FIELD = "Contact Cell";
            public const string CONTACT_PHONE_FIELD = "Contact Phone";
            public const string CONTACT_STREET_FIELD = "Contact Street";
            /// <summary>
            /// The label "IsRecurrentEvent" differs from the identifier "IsRecurrent".
            /// </summary>
            public const string IS_RECURRENT_FIELD = "IsRecurrentEvent";
            public const string DESCRIPTION_FIELD = "Description";
        }

        /// <summary>
        /// There are four numbered groups plus Hidden. The digits order them as general, categories
        /// and tags, location, then contact information.
        /// </summary>
        public class EventFieldCategories
        {
            public const string GENERAL_CATEGORY = "1. General";
            public const string CATEGORIES_AND_TAGS_CATEGORY = "2. Categories and Tags";
            public const string LOCATION_CATEGORY = "3. Location";
            public const string CONTACT_INFORMATION_CATEGORY = "4. Contact Information";
            public const string HIDDEN_CATEGORY = "Hidden";
        }

        /// <summary>
        /// SOURCE_SITE, SOURCE_NAME and ITEM_DEFAULT_URL have no _FIELD suffix. Here
        /// ITEM_DEFAULT_URL is a const, unlike the static ITEM_DEFAULT_URL_FIELD in the blog post
        /// and event classes.
        /// </summary>
        public class NewsFieldIdentifiers
        {
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";
            public const string URL_NAME_FIELD = "UrlName";
            public const string AUTHOR_FIELD = "Author";
            public const string SOURCE_SITE = "SourceSite";
            public const string SOURCE_NAME = "SourceName";
            public const string ITEM_DEFAULT_URL = "ItemDefaultUrl";
            public const string DESCRIPTION_FIELD = "Description";
        }

        /// <summary>
        /// Labels match the identifiers except "Url" for UrlName and the spaced "Source site" and
        /// "Source name". ItemDefaultUrl keeps its identifier as its label.
        /// </summary>
        public class NewsFieldFriendlyNames
        {
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";            
            public const string URL_NAME_FIELD = "Url";
            public const string AUTHOR_FIELD = "Author";
            public const string SOURCE_SITE = "Source site";
            public const string SOURCE_NAME = "Source name";
            public const string ITEM_DEFAULT_URL = "ItemDefaultUrl";
            public const string DESCRIPTION_FIELD = "Description";
        }

        /// <summary>
        /// News adds a third group, "3. Additional Info", after the general and categories-and-tags
        /// groups.
        /// </summary>
        public class NewsFieldCategories
        {
            public const string GENERAL_CATEGORY = "1. General";
            public const string CATEGORIES_AND_TAGS_CATEGORY = "2. Categories and Tags";
            public const string ADDITIONAL_INFO_CATEGORY = "3. Additional Info";
            public const string HIDDEN_CATEGORY = "Hidden";
        }
    }
}
