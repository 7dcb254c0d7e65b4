/*
 * Defines the request and response shapes for the connector's ServiceStack endpoints. Message
 * classes carry route, query or body values such as paging counts and site ids, and proxy classes
 * carry results back. ImportLogProxy is built by copying an ImportLog, and CollectionResponse
 * wraps a set of results with a separately set total. FieldNameFromFieldLabel turns a field's
 * display label into its identifier.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using GatherContent.API.Models;
using Telerik.Sitefinity.Configuration.Web;
using GatherContentConnector.Models;
using System.Linq;

namespace GatherContentConnector.Web.Services.Model
{
    public class AccountsMessage
    {
        public bool OnlyAcountsWithMappings { get; set; }
    }

    public class GatherContentFieldMessage
    {
        public string TypeName { get; set; }
        public Guid SitefinitySiteId { get; set; }
    }

    public class CredentialsMessage
    {
        public string Username { get; set; }
        public string ApiKey { get; set; }
    }

    public class DeleteMappingMessage
    {
        public string MappingId { get; set; }
    }

    /// <summary>
    /// This message has no properties, so the route alone selects the handler. The same holds for
    /// GetImportStatusMessage and SiteInfoMessage.
    /// </summary>
    public class GetAllStatusesMessage
    {
    }

    /// <summary>
    /// ImportGroup is bound from /gathercontent/log/{ImportGroup} and stays Guid.Empty on the bare
    /// /gathercontent/log route.
    /// </summary>
    public class GetImportLogsMessage
    {
        public Guid ImportGroup { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }

    public class GetImportStatusMessage
    {
    }

    public class GetParentItemsMessage
    {
        public string Type { get; set; }
        public string Provider { get; set; }
        public Guid SitefinitySiteId { get; set; }

        public int Skip { get; set; }
        public int Take { get; set; }
    }

    /// <summary>
    /// ContentType is bound from /gathercontent/providers/{ContentType} and stays null on the bare
    /// route unless it is supplied another way.
    /// </summary>
    public class GetProvidersMessage
    {
        public string ContentType { get; set; }

        public Guid SitefinitySiteId { get; set; }
    }

    public class ImportLogProxy
    {
        /// <summary>
        /// The parameterless constructor lets a serializer create an empty instance and then set
        /// its properties.
        /// </summary>
        public ImportLogProxy()
        {
        }

        /// <summary>
        /// Copies each value from an ImportLog into the matching property. A null log throws
        /// NullReferenceException at the first read.
        /// </summary>
        public ImportLogProxy(ImportLog log)
        {
            this.DateCreated = log.DateCreated;

            this.ErrorMessage = log.ErrorMessage;
            this.GatherContentId = log.GatherContentId;
            this.GatherContentFieldName = log.GatherContentFieldName;
            this.HasError = log.HasError;
            this.Id = log.Id;
            this.ImportSessionId = log.ImportSessionId;
            this.IsArchived = log.IsArchived;
            this.LastModified = log.LastModified;
            this.Mapping = log.Mapping;
            this.SitefinityId = log.SitefinityId;
            this.SitefinityParentId = log.SitefinityParentId;
            this.SitefinitySiteId = log.SitefinitySiteId;
            this.SitefinityType = log.SitefinityType;
            this.Title = log.Title;

            // Two values change name on the way: AccountUrl becomes GatherContentItemUrl, and
            // GatherContentTypeName becomes TemplateName. AccountName and ProjectName keep their
            // names.
            this.GatherContentItemUrl = log.AccountUrl;
            this.AccountName = log.AccountName;
            this.ProjectName = log.ProjectName;
            this.TemplateName = log.GatherContentTypeName;
        }

        private string GetGatherContentLink()
        {
            return string.Empty;
        }

        public DateTime DateCreated { get; set; }
        public DateTime LastModified { get; set; }
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Mapping { get; set; }
        public string SitefinityType { get; set; }
        public Guid SitefinityId { get; set; }
        public Guid SitefinityParentId { get; set; }
        public Guid SitefinitySiteId { get; set; }
        public int GatherContentId { get; set; }
        public string GatherContentFieldName { get; set; }
        public string ErrorMessage { get; set; }
        public bool HasError { get; set; }
        public Guid ImportSessionId { get; set; }

        public bool IsArchived { get; set; }
        public string GatherContentItemUrl { get; set; }
        public string AccountName { get; set; }
        public string ProjectName { get; set; }
        public string TemplateName { get; set; }
    }

    public class ItemProxy
    {
        public Item Item { get; set; }
        public CollectionResponse<MappingProxy> AvailableMappings { get; set; }
    }

    public class MappingFieldProxy
    {
        public string GatherContentId { get; set; }
        /// <summary>
        /// SitefinityFields is an array, so one GatherContent field can feed several Sitefinity
        /// fields.
        /// </summary>
        public string[] SitefinityFields { get; set; }
        public string GatherContentFieldName { get; set; }
        public string GatherContendFieldSectionName { get; set; }
    }

    public class MappingStatusProxy
    {
        public string GatherContentStatus { get; set; }
        public string SitefinityStatus { get; set; }
    }

    public class PageTemplateProxy
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class ParentItemProxy
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// AccountId is bound from /gathercontent/projects/{AccountId} and stays 0 on the bare route
    /// unless it is sent another way.
    /// </summary>
    public class ProjectsMessage
    {
        public int AccountId { get; set; }
        public bool OnlyProjectsWithMappings { get; set; }
    }

    public class ProvidersMessage
    {
        public Guid SiteId { get; set; }
    }

    public static class ServiceModelExtensions
    {
        /// <summary>
        /// Returns the Identifier of the first field whose FriendlyName equals label by
        /// case-sensitive ordinal comparison, or null when none matches. For example, with fields
        /// labelled "Url" then "Title", the label "Title" returns the second field's Identifier. A
        /// null collection makes FirstOrDefault throw ArgumentNullException.
        /// </summary>
        public static string FieldNameFromFieldLabel(this IEnumerable<ContentTypeField> collection, string label)
        {
            return collection.FirstOrDefault(fld => fld.FriendlyName == label)
                ?.Identifier;
        }
    }

    public class GatherContentImportItemInfo
    {
        public GatherContentImportItemInfo()
        {
        }

        public int Id { get; set; }
        public string MappingKey { get; set; }
        public int ImportOrder { get; set; }
        /// <summary>
        /// Children and Parent link items into a tree. The constructor sets nothing, so Children is
        /// null until assigned.
        /// </summary>
        public List<GatherContentImportItemInfo> Children { get; set; }
        public GatherContentImportItemInfo Parent { get; set; }

        public GatherContentImportItemInfo CurrentItem { get; set; }

        public GatherContentImportItemInfo GatherContentItem { get; set; }
    }

    /// <summary>
    /// Identifier and FriendlyName hold a field's key and label, for example "PageData.HtmlTitle"
    /// and "SEO Title" from the page constants. FieldNameFromFieldLabel maps the label back to the
    /// key.
    /// </summary>
    public class ContentTypeField
    {
        public string FriendlyName { get; set; }
        public string ClrType { get; set; }
        public string SitefinityType { get; set; }
        public string[] GCFields { get; set; }
        public string[] FileExtensions { get; set; }
        public Guid TaxonomyId { get; set; }
        public string Category { get; set; }
        public int Index { get; set; }
        public string Identifier { get; set; }
        public List<System.Collections.Generic.KeyValuePair<string, string>> Choices { get; set; }
        public int DecimalPlacesCount { get; set; }
        public string Provider { get; set; }
        public bool IsLocalizable { get; set; }

        public string KendoGrouppingHackName { get; set; }

        public string FieldAdditionalInfoMessage { get; set; }
    }

    public class ContentTypeMessage
    {
        public int Skip { get; set; }
        public int Take { get; set; }
        public string Filter { get; set; }
        public Guid PageTemplateId { get; set; }
        public Guid SitefinitySiteId { get; set; }
    }

    public class ContentTypeProxy
    {
        public string FriendlyName { get; set; }
        public string FullTypeName { get; set; }
        public string ImporterName { get; set; }
        public List<ContentTypeField> Fields { get; set; }
        public string Category { get; set; }

        public string IconUrl { get; set; }

        public string AdditionalInformation { get; set; }

        public bool HasParent { get; set; }
    }

    /// <summary>
    /// TotalCount is set separately from Items, so it need not equal the number of items in this
    /// response.
    /// </summary>
    public class CollectionResponse<T>
    {
        public IEnumerable<T> Items { get; set; }
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// ProjectId is bound from /gathercontent/items/{ProjectId} and stays 0 on the bare route
    /// unless it is sent another way.
    /// </summary>
    public class ItemsMessage
    {
        public int ProjectId { get; set; }
        public int StatusId { get; set; }
        public int TemplateId { get; set; }
        public string Title { get; set; }

        public int Skip { get; set; }
        public int Take { get; set; }

        public string SortField { get; set; }
        public string SortDir { get; set; }

        public CollectionResponse<MappingProxy> AvailableMappings { get; set; }

        /// <summary>
        /// SitefinitySiteId is a string here, whereas the other messages type it as Guid.
        /// </summary>
        public string SitefinitySiteId { get; set; }
        public bool OnlyImportedItems { get; set; }
    }
    
    public class SiteDataSourceProxy
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public bool IsDefault { get; set; }
    }

    public class SiteInfoProxy
    {
        public string Name { get; set; }
        public Guid Id { get; set; }
        public List<CultureViewModel> DefinedCultures { get; set; }
    }

    public class StatusResponse
    {
        public string Message { get; set; }
        public bool IsImportInProgress { get; set; }
        public string ImportName { get; set; }

        public bool Success { get; set; }
    }

    /// <summary>
    /// ProjectId is bound from /gathercontent/templates/{ProjectId} and stays 0 on the bare route
    /// unless it is sent another way.
    /// </summary>
    public class TemplatesMessage
    {
        public int ProjectId { get; set; }
        public bool GetAllProjectsForCurrentSite { get; set; }
        public int TemplateId { get; set; }
    }

    public class SiteInfoMessage
    {
    }
}
