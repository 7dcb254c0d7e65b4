// Stand-in for Sitefinity CMS (the host program): the Libraries module (albums, video and document libraries, media items with their bytes).
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services;

namespace Telerik.Sitefinity.Libraries.Model
{
    /// <summary>
    /// A library: the parent of media items.
    /// </summary>
    public partial class Library : Content
    {
    }

    /// <summary>
    /// A library of images.
    /// </summary>
    public partial class Album : Library
    {
    }

    /// <summary>
    /// A library of videos.
    /// </summary>
    public partial class VideoLibrary : Library
    {
    }

    /// <summary>
    /// A library of documents.
    /// </summary>
    public partial class DocumentLibrary : Library
    {
    }

    /// <summary>
    /// A media item: a file uploaded into a library.
    /// </summary>
    public abstract partial class MediaContent : Content
    {
        /// <summary>
        /// Gets or sets the library.
        /// </summary>
        public Library Parent { get; set; }

        /// <summary>
        /// Gets or sets the URL name of the file.
        /// </summary>
        public string MediaFileUrlName { get; set; }

        /// <summary>
        /// Gets or sets the file extension (with its dot).
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Gets or sets the bytes of the uploaded file.
        /// </summary>
        internal byte[] Data { get; set; }

        /// <summary>
        /// Gets the URL of the file: its library's URL name, then its file URL name and extension.
        /// </summary>
        public string MediaUrl
        {
            get
            {
                return string.Format("/{0}/{1}{2}", this.Parent?.UrlName, this.MediaFileUrlName ?? this.UrlName, this.Extension);
            }
        }
    }

    /// <summary>
    /// An image.
    /// </summary>
    public partial class Image : MediaContent
    {
    }

    /// <summary>
    /// A video.
    /// </summary>
    public partial class Video : MediaContent
    {
    }

    /// <summary>
    /// A document.
    /// </summary>
    public partial class Document : MediaContent
    {
    }
}

namespace Telerik.Sitefinity.Modules.Libraries
{
    /// <summary>
    /// The provider of libraries and media items.
    /// </summary>
    public class LibrariesDataProvider : DataProviderBase
    {
    }

    /// <summary>
    /// The built-in module of libraries and media items.
    /// </summary>
    public class LibrariesModule : ModuleBase
    {
    }

    /// <summary>
    /// Manages libraries and media items.
    /// </summary>
    public partial class LibrariesManager : ContentManagerBase<LibrariesDataProvider>
    {
        /// <summary>
        /// Creates the manager with the named provider in a named transaction.
        /// </summary>
        public LibrariesManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "Libraries"; }
        }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static LibrariesManager GetManager()
        {
            return GetManager<LibrariesManager>();
        }

        /// <summary>
        /// Gets the manager with the named provider.
        /// </summary>
        public static LibrariesManager GetManager(string providerName)
        {
            return GetManager<LibrariesManager>(providerName);
        }

        /// <summary>
        /// Queries the albums.
        /// </summary>
        public IQueryable<Album> GetAlbums()
        {
            return this.GetItems<Album>();
        }

        /// <summary>
        /// Queries the video libraries.
        /// </summary>
        public IQueryable<VideoLibrary> GetVideoLibraries()
        {
            return this.GetItems<VideoLibrary>();
        }

        /// <summary>
        /// Queries the document libraries.
        /// </summary>
        public IQueryable<DocumentLibrary> GetDocumentLibraries()
        {
            return this.GetItems<DocumentLibrary>();
        }

        /// <summary>
        /// Queries the images (all lifecycle versions).
        /// </summary>
        public IQueryable<Image> GetImages()
        {
            return this.GetItems<Image>();
        }

        /// <summary>
        /// Queries the videos (all lifecycle versions).
        /// </summary>
        public IQueryable<Video> GetVideos()
        {
            return this.GetItems<Video>();
        }

        /// <summary>
        /// Queries the documents (all lifecycle versions).
        /// </summary>
        public IQueryable<Document> GetDocuments()
        {
            return this.GetItems<Document>();
        }

        /// <summary>
        /// Keeps the bytes of a file (the whole stream) in a media item.
        /// </summary>
        public void Upload(MediaContent content, Stream data, string extension)
        {
            using (var bytes = new MemoryStream())
            {
                if (data.CanSeek)
                {
                    data.Position = 0;
                }

                data.CopyTo(bytes);
                content.Data = bytes.ToArray();
            }

            content.Extension = extension;
        }

        /// <summary>
        /// Gets the bytes of a media item's file.
        /// </summary>
        public Stream Download(MediaContent content)
        {
            return new MemoryStream(content.Data ?? new byte[0], false);
        }

        /// <summary>
        /// Gives a media item without a file URL name its URL name.
        /// </summary>
        public void RecompileAndValidateUrls(MediaContent content)
        {
            content.MediaFileUrlName = content.MediaFileUrlName ?? content.UrlName;
        }

        /// <summary>
        /// Makes a video's thumbnails (none are kept here).
        /// </summary>
        public void GenerateVideoThumbnails(Video video)
        {
        }
    }
}

namespace Telerik.Sitefinity.Modules.Libraries.Configuration
{
    /// <summary>
    /// The configuration of the Libraries module: the allowed extensions per media type.
    /// </summary>
    public class LibrariesConfig : ConfigSection
    {
        /// <summary>
        /// Gets the settings of images.
        /// </summary>
        [ConfigurationProperty("images")]
        public LibraryTypeSettings Images
        {
            get { return (LibraryTypeSettings)this["images"]; }
        }

        /// <summary>
        /// Gets the settings of videos.
        /// </summary>
        [ConfigurationProperty("videos")]
        public LibraryTypeSettings Videos
        {
            get { return (LibraryTypeSettings)this["videos"]; }
        }

        /// <summary>
        /// Gets the settings of documents.
        /// </summary>
        [ConfigurationProperty("documents")]
        public LibraryTypeSettings Documents
        {
            get { return (LibraryTypeSettings)this["documents"]; }
        }

        /// <inheritdoc />
        protected internal override void OnCreated()
        {
            base.OnCreated();
            this.Images.AllowedExensionsSettings = ".gif, .jpg, .jpeg, .png, .bmp, .svg, .webp";
            this.Videos.AllowedExensionsSettings = ".wmv, .avi, .mpg, .mpeg, .mp4, .webm, .ogg, .mov";
            this.Documents.AllowedExensionsSettings = ".pdf, .doc, .docx, .xls, .xlsx, .ppt, .pptx, .txt, .rtf, .csv, .zip";
        }
    }

    /// <summary>
    /// The settings of one media type.
    /// </summary>
    public class LibraryTypeSettings : ConfigElement
    {
        /// <summary>
        /// Creates the settings.
        /// </summary>
        public LibraryTypeSettings(ConfigElement parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets or sets the allowed file extensions, comma separated (empty: any).
        /// </summary>
        [ConfigurationProperty("allowedExensionsSettings")]
        public string AllowedExensionsSettings
        {
            get { return (string)this["allowedExensionsSettings"]; }
            set { this["allowedExensionsSettings"] = value; }
        }
    }
}
