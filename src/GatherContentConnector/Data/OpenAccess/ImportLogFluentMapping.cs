/*
 * Tells OpenAccess how ImportLog rows are stored. GetMapping returns one configuration that places
 * the entity in its own table, GatherContentConnector_ImportLog, and declares each persisted
 * property with any size or nullability rule it needs.
 */
using GatherContentConnector.Models;
using System.Collections.Generic;
using Telerik.OpenAccess.Metadata.Fluent;
using Telerik.OpenAccess.Metadata.Fluent.Advanced;
using Telerik.Sitefinity.Model;
namespace GatherContentConnector.Data.OpenAccess
{
    public class ImportLogFluentMapping : OpenAccessFluentMappingBase
    {
        /// <summary>
        /// The parameterless path passes a null mapping context to the base constructor.
        /// </summary>
        internal ImportLogFluentMapping()
            : this(null)
        {
        }

        public ImportLogFluentMapping(IDatabaseMappingContext context)
            : base(context)
        {
        }

        public override IList<MappingConfiguration> GetMapping()
        {
            List<MappingConfiguration> mappings = new List<MappingConfiguration>();
            this.MapImportLog(mappings);
            return mappings;
        }

        private void MapImportLog(List<MappingConfiguration> mappings)
        {
            var entityConfig = new MappingConfiguration<ImportLog>();
            // The projection lists no properties; the columns come from the HasProperty calls that
            // follow.
            entityConfig.MapType(p => new 
            {}).SetTableName("GatherContentConnector_ImportLog", this.Context);

            // Id is the identity key. Title is required and limited to 255 characters, and
            // ErrorMessage may hold long text. The other properties carry no extra column
            // settings.
            entityConfig.HasProperty(p => p.Id).IsIdentity().IsNotNullable();
            entityConfig.HasProperty(p => p.Title).IsNotNullable().IsText(this.Context, 255, true);
            entityConfig.HasProperty(p => p.ApplicationName);
            entityConfig.HasProperty(p => p.LastModified);
            entityConfig.HasProperty(p => p.DateCreated);
            entityConfig.HasProperty(p => p.ErrorMessage).IsLongText(this.Context, true);
            entityConfig.HasProperty(p => p.GatherContentId);
            entityConfig.HasProperty(p => p.GatherContentFieldName);
            entityConfig.HasProperty(p => p.HasError);
            entityConfig.HasProperty(p => p.ImportSessionId);
            entityConfig.HasProperty(p => p.Mapping);
            entityConfig.HasProperty(p => p.MappingId);
            entityConfig.HasProperty(p => p.SitefinityId);
            entityConfig.HasProperty(p => p.SitefinityParentId);
            entityConfig.HasProperty(p => p.SitefinitySiteId);
            entityConfig.HasProperty(p => p.SitefinityType);
            entityConfig.HasProperty(p => p.IsArchived);
            entityConfig.HasProperty(p => p.AccountName);
            entityConfig.HasProperty(p => p.AccountUrl);
            entityConfig.HasProperty(p => p.ProjectName);
            entityConfig.HasProperty(p => p.GatherContentTypeName);
            entityConfig.HasProperty(p => p.GatherContentItemName);

            // The single configuration is appended to the caller's list, which GetMapping then
            // returns.
            mappings.Add(entityConfig);
        }
    }
}
