/*
 * Uploads the files attached to a GatherContent field into Sitefinity media libraries and returns
 * one pair of source file and published media item per file. Transform first loads the default
 * extension lists from LibrariesConfig. It then calls PrepareForTransformation, which collects the
 * field's files, resolves the provider, picks the media type from the first file and chooses that
 * type's extension list. The order matters because GetFileMediaType reads the loaded lists and
 * SetAllowedExtensionForMediaItem reads MediaItemType. Each file is then checked, prepared,
 * uploaded, URL-validated and published in turn. All of this state lives in instance properties
 * between calls.
 */
using GatherContent.API.Models;
using GatherContentConnector.Interfaces;
using GatherContentConnector.Web.Services.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.Modules.Libraries.Configuration;
using File = GatherContent.API.Models.File;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    internal partial class PageMediaTransformer : IGCPropertyTransformer
    {
        /// <summary>
        /// Obtained for the resolved provider in PrepareForTransformation and used to upload,
        /// validate URLs and publish every item.
        /// </summary>
        protected LibrariesManager libraryManager { get; set; }
        protected string mediaProvider { get; set; }
        /// <summary>
        /// Files of the current item whose Field matches the element name; filled before each
        /// transformation.
        /// </summary>
        private List<File> GCFieldFiles { get; set; }
        protected Type MediaItemType { get; set; }
        private Element GCField { get; set; }
        /// <summary>
        /// Extension list for the detected media type, used to check every file and shown in the
        /// rejection message.
        /// </summary>
        protected string[] AllowedFileExtensions { get; set; }
        private string[] ImageDefaultAllowedFileExtensions { get; set; }
        private string[] VideoDefaultAllowedFileExtensions { get; set; }
        private string[] FilesDefaultAllowedFileExtensions { get; set; }

        /// <summary>
        /// Passed to Utilities.PublishMediaItem for each item.
        /// </summary>
        protected bool IsExistingMediaItem { get; set; }

        public virtual object[] Transform(Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo = null)
        {
            LoadDefaultAllowedExtensionsForMediaTypes();
            PrepareForTransformation(gcItem, gcFieldName);

            List<object> items = new List<object>();

            // All files are checked against the list for the type of the first file. A rejected
            // extension throws and stops the loop, but files handled before it stay uploaded and
            // published.
            GCFieldFiles.ForEach(file =>
            {
                string fileExtension = Path.GetExtension(file.Filename);

                if (!Utilities.ValidateFileExtension(this.AllowedFileExtensions, fileExtension, this.MediaItemType))
                {
                    throw new ArgumentException(
                        string.Format(
                            "Unsupported related media extension. Could not upload related media item with extension \"{0}\" from GC field with name \"{1}\". Allowed extensions for the field are \"{2}\"",
                        fileExtension, gcFieldName, string.Join(",", this.AllowedFileExtensions)));
                }

                string title = Path.GetFileNameWithoutExtension(file.Filename);
                // The item id, field name and file title are passed to PrepareMediaItem, which
                // returns the item that receives the upload.
                var mediaItem = this.PrepareMediaItem(gcItem.Id, gcFieldName, title, fileExtension);
                Utilities.UploadGCFile(this.libraryManager, mediaItem, file, fileExtension);
                this.libraryManager.RecompileAndValidateUrls(mediaItem);

                mediaItem = Utilities.PublishMediaItem(mediaItem, this.libraryManager, this.mediaProvider, this.IsExistingMediaItem);

                // Each file is paired with its media item so the caller can tell which uploaded
                // item came from which GatherContent file.
                items.Add(new KeyValuePair<File, object>(file, mediaItem));
            });

            return items.ToArray();
        }

        protected virtual void PrepareForTransformation(Item gcItem, string gcFieldName)
        {
            // Get specific field/elements and media
            var field = gcItem.Config.FirstOrDefault(tab => tab.Elements.Any(elmt => elmt.Name == gcFieldName)).Elements.FirstOrDefault(elmt => elmt.Name == gcFieldName);

            // Files are linked to the field by its element name, not by position.
            this.GCFieldFiles = gcItem.Files.Where(file => file.Field == field.Name).ToList();

            // The same provider name is used to get the library manager and to publish items.
            this.mediaProvider = Utilities.CheckSourceProvider("sf-site-default-provider");

            this.GetFileMediaType();
            this.SetAllowedExtensionForMediaItem();
            this.libraryManager = LibrariesManager.GetManager(this.mediaProvider);
        }

        protected virtual void GetFileMediaType()
        {
            // With no files, MediaItemType keeps its earlier value, which is null on a new
            // instance.
            if (this.GCFieldFiles.Count > 0)
            {
                var firstFile = this.GCFieldFiles.First();
                int lastIndexOfDot = firstFile.Filename.LastIndexOf('.');
                // The extension keeps its dot and is compared case-insensitively, so "Photo.JPG"
                // gives ".JPG", which matches ".jpg" in the image list.
                string extension = lastIndexOfDot < 0 ? string.Empty : firstFile.Filename.Substring(lastIndexOfDot);

                if (this.ImageDefaultAllowedFileExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase))
                {
                    this.MediaItemType = typeof(Image);
                }
                else if (this.VideoDefaultAllowedFileExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase))
                {
                    this.MediaItemType = typeof(Video);
                }
                else
                {
                    this.MediaItemType = typeof(Document);
                }
            }
        }

        protected virtual void LoadDefaultAllowedExtensionsForMediaTypes()
        {
            var librariesConfig = Config.Get<LibrariesConfig>();

            // Separators are commas and spaces with empty entries removed, so ".jpg, .png" becomes
            // ".jpg" and ".png".
            ImageDefaultAllowedFileExtensions = librariesConfig.Images.AllowedExensionsSettings.Split(new char[2] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            VideoDefaultAllowedFileExtensions = librariesConfig.Videos.AllowedExensionsSettings.Split(new char[2] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string filesDefaultAllowedFileExtensions = librariesConfig.Documents.AllowedExensionsSettings;

            if (!String.IsNullOrWhiteSpace(filesDefaultAllowedFileExtensions))
            {
                FilesDefaultAllowedFileExtensions = filesDefaultAllowedFileExtensions.Split(new char[2] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                // A blank documents setting gives a one-element array whose only entry is null.
                FilesDefaultAllowedFileExtensions = new string[1];
            }
        }

        protected virtual void SetAllowedExtensionForMediaItem()
        {
            // Anything that is neither Image nor Video, including a null type when the field has
            // no files, uses the document list.
            if (this.MediaItemType == typeof(Image))
            {
                this.AllowedFileExtensions = this.ImageDefaultAllowedFileExtensions;
            }
            else if (this.MediaItemType == typeof(Video))
            {
                this.AllowedFileExtensions = this.VideoDefaultAllowedFileExtensions;
            }
            else
            {
                this.AllowedFileExtensions = this.FilesDefaultAllowedFileExtensions;
            }
        }
    }
}
