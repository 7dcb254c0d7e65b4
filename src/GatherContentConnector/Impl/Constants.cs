/*
 * Shared string constants used by the connector. They cover a pattern and attribute name for
 * layout placeholder labels, field category names and an additional-info parameter name. They also
 * list the GatherContent field type names and the url names and common title for the media
 * libraries that receive imported files.
 */
using System;

namespace GatherContentConnector.Impl
{
    public static class Constants
    {
        /// <summary>
        /// Matches a div whose class value starts with sf_colsOut and captures the placeholder
        /// label in the named group "label". The label group is optional, so a div without the
        /// attribute still matches.
        /// </summary>
        public const string LayoutPlaceholderLabelPattern = "<div[^>].+?class=[\"'](sf_colsOut).*?[\"'].+?(data-placeholder-label=\"(?<label>.+?)\")*";

        /// <summary>
        /// The same attribute name is written inside the pattern above; change both together.
        /// </summary>
        public const string LayoutLabelHtmlAttributeName = "data-placeholder-label";

        public const string PageNodeFieldCategoryName = "Page Node";

        public const string PageDataFieldCategoryName = "Page Data";

        public const string AdditionalInfoTemplateIdParameterName = "TemplateId";

        #region GatherContent type names

        /// <summary>
        /// Type names are compared as exact strings, so their casing matters.
        /// </summary>
        public const string NumberTypeName = "Number";

        public const string LongTextTypeName = "LongText";

        public const string ShortTextTypeName = "ShortText";

        public const string YesNoTypeName = "YesNo";

        public const string DateTimeTypeName = "DateTime";

        public const string DateAndTimeTypeName = "DateAndTime";

        public const string CurrencyTypeName = "Currency";

        public const string RelatedMediaTypeName = "RelatedMedia";

        public const string ClassificationTypeName = "Classification";

        public const string ChoicesTypeName = "Choices";

        public const string MultipleChoiceTypeName = "MultipleChoice";

        #endregion

        #region Media folders holding all imported media url names

        /// <summary>
        /// One library per media kind (images, videos, documents), all sharing the title below.
        /// </summary>
        public const string GCImagesLibraryUrlName = "gathercontent-album";

        public const string GCVideosLibraryUrlName = "gathercontent-video-library";

        public const string GCDocumentsLibraryUrlName = "gathercontent-document-library";

        public const string GCMediaLibrariesTitle = "GatherContent Library";
        #endregion
    }
}
