using System;

namespace GatherContentConnector.Models
{
    /// <summary>
    /// The log of one imported GatherContent item, or of a media item or taxon imported for one of its fields.
    /// </summary>
    public class ImportLog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportLog"/> class.
        /// </summary>
        /// <param name="id">The identifier of the log.</param>
        /// <param name="applicationName">The application name of the provider that holds the log.</param>
        public ImportLog(Guid id, string applicationName)
        {
            this.Id = id;
            this.ApplicationName = applicationName;
        }

        /// <summary>
        /// Gets or sets the identifier of the log.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the title of the log.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the application name of the provider that holds the log.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Gets or sets the date the log was last modified.
        /// </summary>
        public DateTime LastModified { get; set; }

        /// <summary>
        /// Gets or sets the date the log was created.
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Gets or sets the error message of a failed import.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets whether the import failed.
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the GatherContent item (or file).
        /// </summary>
        public int GatherContentId { get; set; }

        /// <summary>
        /// Gets or sets the name of the GatherContent field a media item or taxon was imported for.
        /// </summary>
        public string GatherContentFieldName { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the import session.
        /// </summary>
        public Guid ImportSessionId { get; set; }

        /// <summary>
        /// Gets or sets the name of the mapping used in the import.
        /// </summary>
        public string Mapping { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the mapping used in the import.
        /// </summary>
        public string MappingId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the Sitefinity item.
        /// </summary>
        public Guid SitefinityId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the Sitefinity item a media item or taxon was imported for.
        /// </summary>
        public Guid SitefinityParentId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the Sitefinity site.
        /// </summary>
        public Guid SitefinitySiteId { get; set; }

        /// <summary>
        /// Gets or sets the Sitefinity type name.
        /// </summary>
        public string SitefinityType { get; set; }

        /// <summary>
        /// Gets or sets whether the log was replaced by a later import.
        /// </summary>
        public bool IsArchived { get; set; }

        /// <summary>
        /// Gets or sets the name of the GatherContent account.
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// Gets or sets the URL of the item in the GatherContent account.
        /// </summary>
        public string AccountUrl { get; set; }

        /// <summary>
        /// Gets or sets the name of the GatherContent project.
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Gets or sets the name of the GatherContent template.
        /// </summary>
        public string GatherContentTypeName { get; set; }

        /// <summary>
        /// Gets or sets the name of the GatherContent item.
        /// </summary>
        public string GatherContentItemName { get; set; }
    }
}
