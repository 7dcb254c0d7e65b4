using System;
using System.Linq;
using System.Text.RegularExpressions;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Libraries.Model;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    internal partial class PageMediaTransformer
    {
        /// <summary>
        /// Gets the media item that a GatherContent file is uploaded into: the item imported before from the same file (checked out),
        /// or a new item in the GatherContent library of the media type.
        /// </summary>
        /// <param name="itemId">The identifier of the GatherContent item.</param>
        /// <param name="fieldName">The name of the GatherContent field holding the file.</param>
        /// <param name="title">The file name without its extension.</param>
        /// <param name="extension">The file extension.</param>
        /// <returns>The media item to upload the file into.</returns>
        protected virtual MediaContent PrepareMediaItem(int itemId, string fieldName, string title, string extension)
        {
            IQueryable<Library> libraries = this.libraryManager.GetDocumentLibraries();
            IQueryable<MediaContent> mediaItems = this.libraryManager.GetDocuments();
            Type libraryType = typeof(DocumentLibrary);
            string libraryUrlName = Constants.GCDocumentsLibraryUrlName;

            if (this.MediaItemType == typeof(Image))
            {
                libraries = this.libraryManager.GetAlbums();
                mediaItems = this.libraryManager.GetImages();
                libraryType = typeof(Album);
                libraryUrlName = Constants.GCImagesLibraryUrlName;
            }
            else if (this.MediaItemType == typeof(Video))
            {
                libraries = this.libraryManager.GetVideoLibraries();
                mediaItems = this.libraryManager.GetVideos();
                libraryType = typeof(VideoLibrary);
                libraryUrlName = Constants.GCVideosLibraryUrlName;
            }

            var library = libraries.FirstOrDefault(l => l.UrlName == libraryUrlName);
            if (library == null)
            {
                library = (Library)this.libraryManager.CreateItem(libraryType);
                library.Title = Constants.GCMediaLibrariesTitle;
                library.UrlName = libraryUrlName;
                this.libraryManager.SaveChanges();
            }

            // The url name tells the file apart: the GatherContent item, field and file name.
            var urlName = Regex.Replace(string.Format("{0}-{1}-{2}{3}", itemId, fieldName, title, extension).ToLower(), @"[^\w\-\!\$\'\(\)\=\@\d_]+", "-");
            var master = mediaItems.FirstOrDefault(m => m.Status == ContentLifecycleStatus.Master && m.UrlName == urlName);

            this.IsExistingMediaItem = master != null;
            if (this.IsExistingMediaItem)
            {
                return (MediaContent)this.libraryManager.Lifecycle.CheckOut(master);
            }

            var mediaItem = (MediaContent)this.libraryManager.CreateItem(this.MediaItemType);
            mediaItem.Parent = library;
            mediaItem.Title = title;
            mediaItem.UrlName = urlName;
            mediaItem.MediaFileUrlName = urlName;

            return mediaItem;
        }
    }
}
