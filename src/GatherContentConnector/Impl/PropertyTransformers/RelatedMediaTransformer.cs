using GatherContent.API.Models;
using GatherContentConnector.Web.Services.Model;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.Utilities.TypeConverters;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    /// <summary>
    /// Uploads the GatherContent files of a field into the Sitefinity media libraries, to relate them to the imported item:
    /// the work of <see cref="PageMediaTransformer"/>, with the media type, allowed extensions and provider of the related media field.
    /// </summary>
    internal class RelatedMediaTransformer : PageMediaTransformer
    {
        private ContentTypeField RelatedMediaField { get; set; }

        /// <summary>
        /// Uploads the files of the GatherContent field into the media type and provider of the related media field.
        /// </summary>
        /// <param name="gcItem">A gather content item.</param>
        /// <param name="gcFieldName">The name of the GatherContent field holding the files.</param>
        /// <param name="sfPropertyTypeInfo">The related media field.</param>
        /// <returns>The uploaded media items, each with its GatherContent file.</returns>
        public override object[] Transform(Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo = null)
        {
            this.RelatedMediaField = sfPropertyTypeInfo;
            return base.Transform(gcItem, gcFieldName, sfPropertyTypeInfo);
        }

        protected override void PrepareForTransformation(Item gcItem, string gcFieldName)
        {
            base.PrepareForTransformation(gcItem, gcFieldName);
            this.mediaProvider = Utilities.CheckSourceProvider(this.RelatedMediaField.Provider);
            this.libraryManager = LibrariesManager.GetManager(this.mediaProvider);
        }

        protected override void GetFileMediaType()
        {
            this.MediaItemType = TypeResolutionService.ResolveType(this.RelatedMediaField.ClrType);
        }

        protected override void SetAllowedExtensionForMediaItem()
        {
            this.AllowedFileExtensions = this.RelatedMediaField.FileExtensions;
        }
    }
}
