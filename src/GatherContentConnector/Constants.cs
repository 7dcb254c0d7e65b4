using System;
using System.Web.UI;

namespace GatherContentConnector
{
    /// <summary>
    /// Groups the string keys the module uses to register importer field mappings. Each content
    /// type has parallel sets of constants: identifiers (the field key passed to
    /// EnsurePropertyMapping), friendly names (the label shown in the property grid) and categories
    /// (the group a field appears under). A field is registered by taking one constant from each
    /// set, so renaming a value in one set does not rename it in the others.
    /// </summary>
    public class Constants
    {
        ///<summary>
        /// Holds the page information
        /// </summary>
        public class PageFieldIdentifiers
        {
            /// <summary>
            /// These are the bare property names, without the "PageData." prefix that the
            /// identifiers below carry.
            /// </summary>
            public const string KEYWORDS_FIELD_CLR_NAME = "Keywords";
            public const string HTML_TITLE_FIELD_CLR_NAME = "HtmlTitle";

            /// <summary>
            /// The "PageData." and "PageNode." prefixes tell apart fields with the same property
            /// name, such as the two Description fields. EnsurePagesTypeMetadata passes these
            /// prefixed forms as the field key, so the prefix must be kept.
            /// </summary>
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

        /**
        * Holds the friendly names for the page metadata fields
        */

        public class PageFieldFriendlyNames
        {
            #region page data fields

            public const string KEYWORDS_FIELD = "Keywords";
            /// <summary>
            /// This has the same label as PAGE_NODE_DESCRIPTION_FIELD. The two are told apart only
            /// by category: this one sits under page data and the page node one under Hidden.
            /// </summary>
            public const string PAGE_DATA_DESCRIPTION_FIELD = "Description";

            #endregion

            #region page edit fields

            public const string NAME_FIELD = "Name";
            public const string TITLE_FIELD = "Title";
            public const string HTML_TITLE_FIELD = "SEO Title";
            public const string PAGE_NODE_DESCRIPTION_FIELD = "Description";
            public const string URL_NAME_FIELD = "Url";
            public const string REDIRECT_URL_FIELD = "Redirect Url";
            public const string APPLICATION_NAME_FIELD = "Application Name";
            public const string ENABLE_DEFAULT_CANONICAL_URL_FIELD = "Enable Default Canonical Url";

            #endregion
        }

        /**
         * Holds the additional info messages for the page metadata fields
         */

        public class PageFieldAdditionalInfoMessages
        {
            #region page data fields

            /// <summary>
            /// EnsurePagesTypeMetadata declares its own identical literals instead of reading
            /// these. Changing the text here alone does not change what gets registered.
            /// </summary>
            public const string KEYWORDS_FIELD_INFO_MESSAGE = "Separate keywords with comma. Example: music, guitar, song";
            /// <summary>
            /// This only recommends a length. Nothing in this code enforces the 150 characters.
            /// </summary>
            public const string PAGE_DATA_DESCRIPTION_FIELD_INFO_MESSAGE = "Less than 150 characters are recommended.";

            #endregion

            #region page edit fields

            /// <summary>
            /// The same wording is repeated as a local constant in EnsurePagesTypeMetadata. Keep
            /// the two copies in step.
            /// </summary>
            public const string TITLE_FIELD_INFO_MESSAGE = "Note that in Sitefinity Page Editor this field is labeled as \"Name\"";
            public const string HTML_TITLE_FIELD_INFO_MESSAGE = "Note that in Sitefinity Page Editor this field is labeled as \"Title for search engines\"";

            #endregion
        }

        /**
         * Holds the categories for the page metadata fields
         */

        public class PageFieldCategories
        {
            /// <summary>
            /// The leading digit sets the reading order of the categories. "Hidden" has no digit
            /// and goes with the hidden flag set to true at registration.
            /// </summary>
            public const string PAGE_NODE_CATEGORY = "1. Page Node";
            public const string PAGE_DATA_CATEGORY = "2. Page Data";
            public const string HIDDEN_CATEGORY = "Hidden";
        }

        /**
        * Holds the import field information for a shared content type, as retrived from the system_fields table
        */
        public class SharedContentBlockFieldIdentifiers
        {
            /// <summary>
            /// Identifiers are used as mapping keys and must match the field name exactly,
            /// including the singular "Category".
            /// </summary>
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";
            public const string URL_NAME_FIELD = "UrlName";
            public const string DESCRIPTION_FIELD = "Description";
            public const string NAME_FIELD = "Name";
            public const string AUTHOR_FIELD = "Author";
        }

        /**
         * Holds the friendly names for the shared content metadata fields
         */

        public class SharedContentBlockFieldFriendlyNames
        {
            #region general fields
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            #endregion

            #region categories and tags section

            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";

            #endregion

            public const string URL_NAME_FIELD = "Url";
            public const string DESCRIPTION_FIELD = "Description";
            public const string NAME_FIELD = "Name";
            public const string AUTHOR_FIELD = "Author";
        }

        /**
         * Holds the categories for the shared content  metadata fields
         */

        public class SharedContentBlockFieldCategories
        {
            public const string GENERAL_CATEGORY = "1. General";
            public const string CATEGORIES_AND_TAGS_CATEGORY = "2. Categories and Tags";
            public const string HIDDEN_CATEGORY = "Hidden";
        }

        /**
        * Holds the import field information for a blog post:
        * Holds the import field information for a blog post, as retrived from the system_fields table.
        * Note that there are more available fields that we are excluding because no transformers exist for them. 
        * These fields are AllowOperation, DueDate, Owner, Status, SystemCategory, SystemTitle, SystemUrlName and URL
        */
        public class BlogPostFieldIdentifiers
        {
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";
            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";
            public const string URL_NAME_FIELD = "UrlName";
            public const string DESCRIPTION_FIELD = "Description";
            /// <summary>
            /// This is declared static rather than const. It is therefore not a compile-time
            /// constant, cannot be used as a switch case or attribute argument, and is read at run
            /// time.
            /// </summary>
            public static String ITEM_DEFAULT_URL_FIELD = "ItemDefaultUrl";
        }

        /**
         * Holds the categories for the blog post metadata fields
         */

        public class BlogPostFieldCategories
        {
            public const string GENERAL_CATEGORY = "1. General";
            public const string HIDDEN_CATEGORY = "Hidden";
        }

        /**
         * Holds the friendly names for the blog post metadata fields
         */

        public class BlogPostFieldFriendlyNames
        {
            #region general fields
            
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";

            #endregion

            #region categories and tags section

            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";

            #endregion
            
            public const string URL_NAME_FIELD = "Url";
            public const string DESCRIPTION_FIELD = "Description";
            /// <summary>
            /// The text equals BlogPostFieldIdentifiers.ITEM_DEFAULT_URL_FIELD.
            /// EnsureBlogPostMetadata passes the identifier constant as the label, so this field is
            /// not read there.
            /// </summary>
            public static String ITEM_DEFAULT_URL_FIELD = "ItemDefaultUrl";
        }


        /**
        * Holds the import field information for an event:
        * Holds the import field information for a event, as retrived from the system_fields table.
        * Note that there are more available fields that we are excluding because no transformers exist for them. 
        * These fields are AllowOperation, DueDate, Owner, Status, SystemCategory, SystemTitle, SystemUrlName and URL
        */
        public class EventFieldIdentifiers
        {
            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";
            /// <summary>
            /// Identifier for the time zone field, registered as the fourth visible field in the
            /// general category.
            /// </summary>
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
            /// This has the same value as STREET_FIELD, so the two cannot be told apart by value.
            /// </summary>
            public const string CONTACT_STREET_FIELD = "Street";
            public const string IS_RECURRENT_FIELD = "IsRecurrent";
            public const string DESCRIPTION_FIELD = "Description";
            public static String ITEM_DEFAULT_URL_FIELD = "ItemDefaultUrl";
        }

        /**
         * Holds the friendly names for the event metadata fields
         */

        public class EventFriendlyNames
        {

            #region general fields

            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";
            /// <summary>
            /// Friendly names differ from their identifiers here (for example "Time Zone" for
            /// "TimeZoneId"). Always look up the label through this class, never by the identifier
            /// text.
            /// </summary>
            public const string TIME_ZONE_ID_FIELD = "Time Zone";
            public const string ALL_DAY_FIELD = "All Day";
            public const string RECURRENCE_EXPRESSION_FIELD = "Repeat Event";
            public const string EVENT_START_FIELD = "Event Start";
            public const string EVENT_END_FIELD = "Event End";

            #endregion

            public const string URL_NAME_FIELD = "Url";

            #region categories and tags section

            public const string CATEGORIES_FIELD = "Category";
            public const string TAGS_FIELD = "Tags";

            #endregion

            #region location section

            public const string COUNTRY_FIELD = "Country";
            public const string STATE_FIELD = "State";
            public const string CITY_FIELD = "City";
            public const string STREET_FIELD = "Street";
            public const string LOCATION_FIELD = "Location";

            #endregion

            #region contact info section

            public const string CONTACT_EMAIL_FIELD = "Contact Email";
            public const string CONTACT_WEB_FIELD = "Contact Website";
            public const string CONTACT_NAME_FIELD = "Contact Name";
            public const string CONTACT_CELL_FIELD = "Contact Cell";
            public const string CONTACT_PHONE_FIELD = "Contact Phone";
            public const string CONTACT_STREET_FIELD = "Contact Street";

            #endregion

            #region Hidden fields

            /// <summary>
            /// The label differs from the identifier "IsRecurrent". The field is registered as
            /// hidden.
            /// </summary>
            public const string IS_RECURRENT_FIELD = "IsRecurrentEvent";
            public const string DESCRIPTION_FIELD = "Description";
            /// <summary>
            /// This lacks the _FIELD suffix its identifier has. EnsureEventsMetadata refers to it
            /// by this name.
            /// </summary>
            public static String ITEM_DEFAULT_URL = "Item default url";

            #endregion
        }

        /**
         * Holds the categories for the event metadata fields
         */

        public class EventFieldCategories
        {
            public const string GENERAL_CATEGORY = "1. General";
            public const string CATEGORIES_AND_TAGS_CATEGORY = "2. Categories and Tags";
            public const string LOCATION_CATEGORY = "3. Location";
            public const string CONTACT_INFORMATION_CATEGORY = "4. Contact Information";
            public const string HIDDEN_CATEGORY = "Hidden";
        }

        /**
       * Holds the import field information for a news type:
       * Holds the import field information for a news item, as retrived from the __FriendlyPropertyNames table.
       * Note that there are more available fields that we are excluding because no transformers exist for them. 
       * These fields are AllowOperation, DueDate, Owner, Status, SystemCategory, SystemTitle, SystemUrlName and URL
       */
        public class NewsFieldIdentifiers
        {
            #region general fields

            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";

            #endregion

            #region category and tags

            /// <summary>
            /// News categories and tags are registered through AddStandardCategoriesAndTagsSection,
            /// so this region holds no constants for them.
            /// </summary>
            public const string URL_NAME_FIELD = "UrlName";


            #endregion
            public const string AUTHOR_FIELD = "Author";
            public const string SOURCE_SITE = "SourceSite";
            public const string SOURCE_NAME = "SourceName";
            /// <summary>
            /// Unlike the blog post and event versions, this one is a true const.
            /// </summary>
            public const string ITEM_DEFAULT_URL = "ItemDefaultUrl";


            #region Hidden fields

            public const string DESCRIPTION_FIELD = "Description";


            #endregion
        }

        /**
        * Holds the friendly names for the news metadata fields
        */

        public class NewsFieldFriendlyNames
        {
            #region general fields

            public const string TITLE_FIELD = "Title";
            public const string CONTENT_FIELD = "Content";
            public const string SUMMARY_FIELD = "Summary";


            #endregion
            public const string URL_NAME_FIELD = "Url";

            #region additional info

            public const string AUTHOR_FIELD = "Author";
            public const string SOURCE_SITE = "Source site";
            public const string SOURCE_NAME = "Source name";
            public const string ITEM_DEFAULT_URL = "ItemDefaultUrl";

            #endregion
            #region Hidden fields

            public const string DESCRIPTION_FIELD = "Description";
            
            #endregion
        }

        /**
         * Holds the categories for the news metadata fields
         */

        public class NewsFieldCategories
        {
            public const string GENERAL_CATEGORY = "1. General";
            public const string CATEGORIES_AND_TAGS_CATEGORY = "2. Categories and Tags";
            /// <summary>
            /// News additional-info fields take this category. Their display order restarts at 1
            /// within it.
            /// </summary>
            public const string ADDITIONAL_INFO_CATEGORY = "3. Additional Info";
            public const string HIDDEN_CATEGORY = "Hidden";
        }



    }
}
