// Stand-in for Sitefinity CMS (the host program): the module builder (dynamic modules, their types and fields).
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Data.Metadata;
using Telerik.Sitefinity.DynamicModules.Builder.Model;
using Telerik.Sitefinity.Metadata.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services;

namespace Telerik.Sitefinity.DynamicModules.Builder.Model
{
    /// <summary>
    /// The kinds of fields of a dynamic-module type.
    /// </summary>
    public enum FieldType
    {
        /// <summary>Short (localized) text.</summary>
        ShortText,

        /// <summary>Long (localized, HTML) text.</summary>
        LongText,

        /// <summary>One choice among the field's choices.</summary>
        Choices,

        /// <summary>Several choices among the field's choices.</summary>
        MultipleChoice,

        /// <summary>Yes / no.</summary>
        YesNo,

        /// <summary>Date and time.</summary>
        DateTime,

        /// <summary>Currency.</summary>
        Currency,

        /// <summary>Taxa of the field's taxonomy.</summary>
        Classification,

        /// <summary>Media items (images, videos or documents) related to the item.</summary>
        RelatedMedia
    }

    /// <summary>
    /// A module made with the module builder.
    /// </summary>
    public class DynamicModule
    {
        /// <summary>Gets or sets the id.</summary>
        public Guid Id { get; set; }

        /// <summary>Gets or sets the module name.</summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A content type of a dynamic module; its CLR type is <see cref="TypeNamespace"/>.<see cref="TypeName"/>.
    /// </summary>
    public class DynamicModuleType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicModuleType"/> class.
        /// </summary>
        public DynamicModuleType()
        {
            this.Fields = new List<DynamicModuleField>();
        }

        /// <summary>Gets or sets the id.</summary>
        public Guid Id { get; set; }

        /// <summary>Gets or sets the id of the module.</summary>
        public Guid ParentModuleId { get; set; }

        /// <summary>Gets or sets the id of the parent type (empty for a top-level type).</summary>
        public Guid ParentModuleTypeId { get; set; }

        /// <summary>Gets or sets the namespace of the CLR type.</summary>
        public string TypeNamespace { get; set; }

        /// <summary>Gets or sets the name of the CLR type.</summary>
        public string TypeName { get; set; }

        /// <summary>Gets or sets the name shown to editors.</summary>
        public string DisplayName { get; set; }

        /// <summary>Gets the fields.</summary>
        public IList<DynamicModuleField> Fields { get; private set; }

        /// <summary>
        /// Gets the full name of the CLR type.
        /// </summary>
        public string GetFullTypeName()
        {
            return this.TypeNamespace + "." + this.TypeName;
        }
    }

    /// <summary>
    /// A field of a dynamic-module type.
    /// </summary>
    public class DynamicModuleField
    {
        /// <summary>Gets or sets the field name.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the kind of field.</summary>
        public FieldType FieldType { get; set; }

        /// <summary>Gets or sets the choices of a choice field: <c>&lt;choices&gt;&lt;choice value=".." text=".."/&gt;&lt;/choices&gt;</c>.</summary>
        public string Choices { get; set; }

        /// <summary>Gets or sets the decimal places of a currency field.</summary>
        public int DecimalPlacesCount { get; set; }

        /// <summary>Gets or sets the taxonomy of a classification field.</summary>
        public Guid TaxonomyId { get; set; }

        /// <summary>Gets or sets the full name of the media type of a related media field.</summary>
        public string RelatedType { get; set; }

        /// <summary>Gets or sets the provider of the media of a related media field.</summary>
        public string RelatedProviders { get; set; }
    }

    /// <summary>
    /// Module builder extensions of the dynamic-module types.
    /// </summary>
    public static class DynamicModuleTypeExtensions
    {
        /// <summary>
        /// Gets the name of the dynamic module the type belongs to.
        /// </summary>
        public static string GetModuleName(this DynamicModuleType type)
        {
            var module = ModuleBuilderManager.GetManager().Provider.GetDynamicModules().FirstOrDefault(m => m.Id == type.ParentModuleId);
            return module == null ? null : module.Name;
        }
    }
}

namespace Telerik.Sitefinity.DynamicModules.Builder
{
    /// <summary>
    /// Manages the dynamic modules, their types and fields. Saving installs what was created: each type gets its CLR
    /// type (deriving from DynamicContent) and its meta type, each module is listed and started as an application module.
    /// </summary>
    public class ModuleBuilderManager : ManagerBase<ModuleBuilderDataProvider>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleBuilderManager"/> class with the named provider.
        /// </summary>
        public ModuleBuilderManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "ModuleBuilder"; }
        }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static ModuleBuilderManager GetManager()
        {
            return GetManager<ModuleBuilderManager>();
        }

        /// <summary>
        /// Creates a dynamic module.
        /// </summary>
        public DynamicModule CreateDynamicModule(string name)
        {
            var module = (DynamicModule)this.CreateItem(typeof(DynamicModule));
            module.Name = name;
            return module;
        }

        /// <summary>
        /// Creates a top-level type of the module with its "Title" short text field.
        /// </summary>
        public DynamicModuleType CreateDynamicModuleType(DynamicModule module, string typeNamespace, string typeName)
        {
            var type = (DynamicModuleType)this.CreateItem(typeof(DynamicModuleType));
            type.ParentModuleId = module.Id;
            type.TypeNamespace = typeNamespace;
            type.TypeName = typeName;
            type.DisplayName = typeName;
            this.CreateDynamicModuleField(type, "Title", FieldType.ShortText);
            return type;
        }

        /// <summary>
        /// Creates a field of the type.
        /// </summary>
        public DynamicModuleField CreateDynamicModuleField(DynamicModuleType type, string name, FieldType fieldType)
        {
            var field = new DynamicModuleField { Name = name, FieldType = fieldType };
            type.Fields.Add(field);
            return field;
        }

        /// <summary>
        /// Commits the changes and installs the modules and types not installed yet (and fields added since).
        /// </summary>
        public override void SaveChanges()
        {
            base.SaveChanges();
            lock (DynamicTypeEmitter.Sync)
            {
                var metadataManager = MetadataManager.GetManager();
                foreach (var type in this.Provider.GetDynamicModuleTypes().ToList())
                {
                    DynamicTypeEmitter.GetOrEmit(type.GetFullTypeName());
                    var metaType = metadataManager.CreateMetaType(type.TypeNamespace, type.TypeName);
                    foreach (var field in type.Fields.Where(f => metaType.Fields.All(m => m.FieldName != f.Name)).ToList())
                    {
                        metaType.Fields.Add(ToMetaField(field));
                    }
                }

                metadataManager.SaveChanges();

                var modules = Config.Get<SystemConfig>().ApplicationModules;
                var added = false;
                foreach (var module in this.Provider.GetDynamicModules().ToList().Where(m => !modules.ContainsKey(m.Name)))
                {
                    modules.Add(new AppModuleSettings(modules) { Name = module.Name, Title = module.Name, Type = typeof(DynamicAppModule).FullName });
                    added = true;
                }

                if (added && Bootstrapper.IsDataInitialized)
                {
                    SystemManager.RestartApplication(OperationReason.FromKey("DynamicModuleInstalled"));
                }
            }
        }

        private static MetaField ToMetaField(DynamicModuleField field)
        {
            var clrTypes = new Dictionary<FieldType, Type>
            {
                { FieldType.ShortText, typeof(Lstring) },
                { FieldType.LongText, typeof(Lstring) },
                { FieldType.Choices, typeof(string) },
                { FieldType.MultipleChoice, typeof(string[]) },
                { FieldType.YesNo, typeof(bool) },
                { FieldType.DateTime, typeof(DateTime) },
                { FieldType.Currency, typeof(decimal) },
                { FieldType.Classification, typeof(TrackedList<Guid>) },
                { FieldType.RelatedMedia, typeof(Guid[]) }
            };
            var metaField = new MetaField
            {
                FieldName = field.Name,
                Title = field.Name,
                ClrType = clrTypes[field.FieldType].FullName,
                TaxonomyId = field.TaxonomyId,
                Choices = field.Choices,
                DBScale = field.FieldType == FieldType.Currency ? field.DecimalPlacesCount.ToString() : null
            };
            metaField.MetaAttributes.Add(new MetaFieldAttribute { Name = "UserFriendlyDataType", Value = field.FieldType.ToString() });
            if (field.FieldType == FieldType.RelatedMedia)
            {
                metaField.MetaAttributes.Add(new MetaFieldAttribute { Name = "RelatedType", Value = field.RelatedType });
                metaField.MetaAttributes.Add(new MetaFieldAttribute { Name = "RelatedProviders", Value = field.RelatedProviders });
            }

            return metaField;
        }
    }

    /// <summary>
    /// The provider that keeps the dynamic modules and their types in memory.
    /// </summary>
    public class ModuleBuilderDataProvider : DataProviderBase
    {
        /// <summary>
        /// Gets the dynamic modules.
        /// </summary>
        public IQueryable<DynamicModule> GetDynamicModules()
        {
            return this.GetItems<DynamicModule>();
        }

        /// <summary>
        /// Gets the types of all dynamic modules.
        /// </summary>
        public IQueryable<DynamicModuleType> GetDynamicModuleTypes()
        {
            return this.GetItems<DynamicModuleType>();
        }
    }

    /// <summary>
    /// The application module of a dynamic module (its content lives in the DynamicModuleManager).
    /// </summary>
    internal class DynamicAppModule : ModuleBase
    {
    }
}
