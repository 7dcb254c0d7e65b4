using System;
using System.Linq;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Abstractions.VirtualPath.Configuration;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Fluent.Modules;
using Telerik.Sitefinity.Services;
using GatherContentConnector.Configuration;
using GatherContentConnector.Data;
using GatherContentConnector.Impl.Importers;
using GatherContentConnector.Impl.PropertyTransformers;
using ServiceStack;
using GatherContentConnector.Web.UI.Widgets;
using GatherContentConnector.Web.Services;

namespace GatherContentConnector
{
    /// <summary>
    /// Represents the custom module.
    /// </summary>
    public class GatherContentModule : ModuleBase
    {
        /// <summary>
        /// The GatherContent data page id
        /// </summary>
        internal static readonly Guid GatherContentGroupPageId = new Guid("6A458B4C-6032-4DD4-8298-C39C26B69784");

        /// <summary>
        /// Module name
        /// </summary>
        public const string ModuleName = "GatherContentConnector";

        /// <summary>
        /// Used both as the module title in the application module settings and as the title of the
        /// backend page.
        /// </summary>
        public const string ModuleTitle = "Connector for GatherContent";

        /// <summary>
        /// Written to the module settings only when InstallModule first registers the module.
        /// </summary>
        public const string ModuleDescription = "Provides functionality to import the data from GatherContent";

        /// <summary>
        /// Module virtual path.
        /// </summary>
        internal const string ModuleVirtualPath = "~/GatherContent/";

        /// <summary>
        /// Managers used by the module
        /// </summary>
        private static readonly Type[] managerTypes = new Type[] { typeof(ImportLogManager) };

        /// <summary>
        /// This is per instance, so the static InstallModule cannot use it.
        /// </summary>
        ModuleHelpers moduleHelper = new ModuleHelpers();
        /// <summary>
        /// Supplies the configuration section this module registers in Initialize.
        /// </summary>
        protected override ConfigSection GetModuleConfig()
        {
            return Config.Get<GatherContentConfig>();
        }

        /// <summary>
        /// This must be called before the bootstrapper raises Initialized. Otherwise the handler
        /// never sees RegisterRoutes and the module is never added to the application modules.
        /// </summary>
        public static void PreApplicationStart()
        {
            Bootstrapper.Initialized += Bootstrapper_Initialized;
        }

        /// <summary>
        /// Runs for every bootstrapper command, but only RegisterRoutes is acted on.
        /// </summary>
        private static void Bootstrapper_Initialized(object sender, ExecutedEventArgs e)
        {
            if(e.CommandName == "RegisterRoutes")
            {
                // Before data is initialized the configuration cannot be written, so nothing
                // happens. On a later start the existence check in InstallModule lets the
                // registration run then.
                if (Bootstrapper.IsDataInitialized)
                {
                    InstallModule();
                }
                return;
            }
        }

        /// <summary>
        /// Installs the GatherContentModule
        /// </summary>
        private static void InstallModule()
        {
            // Adds the module to SystemConfig.ApplicationModules when no entry with ModuleName
            // exists, then restarts the application. Once the entry is saved, later calls find it
            // and do nothing, so the restart happens only once. SingleOrDefault throws if more
            // than one element has the key.
            var config = Config.Get<SystemConfig>();
            var appModulesSection = config.ApplicationModules;

            var moduleSettings = (from el in appModulesSection.Elements
                                   where el.GetKey().Equals(GatherContentModule.ModuleName)
                                   select el).SingleOrDefault();

            if (moduleSettings == null)
            {
                // The new element is created with the section's module collection as its parent.
                var module = new AppModuleSettings(appModulesSection);
                module.Name = ModuleName;
                module.Title = ModuleTitle;
                module.Description = ModuleDescription;
                // The assembly-qualified name lets the platform load the type from this assembly
                // after the restart.
                module.Type = typeof(GatherContentModule).AssemblyQualifiedName;
                // The module is started with the application rather than on demand.
                module.StartupType = StartupType.OnApplicationStart;
                appModulesSection.Add(ModuleName, module);
                var manager = ConfigManager.GetManager();
                // The section is saved before the restart so the new entry is read back when the
                // application comes up again.
                manager.SaveSection(appModulesSection.Section);
                // The restart is needed for the platform to load the newly registered module and
                // run its Install and Initialize. The operation reason key identifies this
                // restart.
                SystemManager.RestartApplication(Telerik.Sitefinity.Services.OperationReason.FromKey("GatherContentConnectorModuleInstall"), SystemRestartFlags.Default, true);
            }
        }


        /// <summary>
        /// Installs the GatherContentModule
        /// </summary>
        /// <param name="initializer">Site initializer</param>
        public override void Install(SiteInitializer initializer)
        {
            // Each step works on configuration separately. InstallImporters and
            // InstallPropertyTransformers each load and save the GatherContentConfig section
            // themselves.
            this.InstallVirtualPaths(initializer);
            this.InstallBackendPages(initializer);
            this.InstallImporters(initializer);
            this.InstallPropertyTransformers(initializer);
        }

        /// <summary>
        /// Initializes the service with specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public override void Initialize(ModuleSettings settings)
        {
            // The base initialization runs first. After that the fluent chain registers the
            // module's configuration, its localization resources and its ServiceStack plugin.
            base.Initialize(settings);
            var platformPlugin = new GatherContentServiceStackPlugin();
            App.WorkWith()
                .Module(settings.Name)
                    .Initialize()
                        .Configuration<GatherContentConfig>()
                        .Localization<GatherContentResources>()
                        .ServiceStackPlugin(platformPlugin, false);
        }

        public override void Upgrade(
            SiteInitializer initializer, 
            Version upgradeFrom)
        {
            Version version1_3_0_0 = new Version(1, 3, 0, 0);

            // The base upgrade runs before the module-specific step.
            base.Upgrade(initializer, upgradeFrom);

            // The version of the running assembly, not of the stored module, decides whether the
            // new version has been reached.
            var assemblyVersion = this.GetType().Assembly.GetName().Version;
            if (upgradeFrom < version1_3_0_0 && assemblyVersion >= version1_3_0_0)
            {
                moduleHelper.UpgradeModuleVersionTo1_3_0_0(initializer);
            }
        }

        /// <summary>
        /// This is the same Guid that InstallBackendPages passes to CreateModulePage, so the
        /// landing page is the backend page created there.
        /// </summary>
        public override Guid LandingPageId
        {
            get { return GatherContentModule.GatherContentGroupPageId; }
        }

        /// <summary>
        /// Gets the managers that are used by this module.
        /// </summary>
        /// <value></value>
        public override Type[] Managers
        {
            get
            {
                // Every caller receives the same static array instance.
                return GatherContentModule.managerTypes;
            }
        }

        #region Private members

        /// <summary>
        /// Maps everything under ~/GatherContent/ to resources embedded in this assembly. The
        /// ContainsKey check keeps a repeated Install from adding a second entry with the same key.
        /// </summary>
        private void InstallVirtualPaths(SiteInitializer initializer)
        {
            var virtualPaths = initializer.Context
                    .GetConfig<VirtualPathSettingsConfig>()
                    .VirtualPaths;

            string virtualPathKey = GatherContentModule.ModuleVirtualPath + "*";
            if (!virtualPaths.ContainsKey(virtualPathKey))
            {
                //resolves the embedded resources
                virtualPaths.Add(
                    new VirtualPathElement(virtualPaths)
                    {
                        VirtualPath = virtualPathKey,
                        ResolverName = "EmbeddedResourceResolver",
                        ResourceLocation = typeof(GatherContentModule).Assembly.GetName().Name
                    }
                );
            }
        }

        /// <summary>
        /// Creates the backend page under Types of Content, with the HTML5 backend template and the
        /// GatherContentConnectorWidget. The localized title, URL name and description keys must
        /// exist in GatherContentResources.
        /// </summary>
        private void InstallBackendPages(SiteInitializer initializer)
        {
            initializer.Installer
                   .CreateModulePage(this.LandingPageId, GatherContentModule.ModuleTitle)
                   .PlaceUnder(CommonNode.TypesOfContent)
                   .SetTemplate(SiteInitializer.BackendHtml5TemplateId)
                .LocalizeUsing<GatherContentResources>()
                    .SetTitleLocalized("GatherContentPageTitle")
                    .SetUrlNameLocalized("GatherContentPageUrlName")
                    .SetDescriptionLocalized("GatherContentPageDescription")
                
                .AddControl(new GatherContentConnectorWidget())
                .ShowInNavigation()
                .Done();

        }

        /// <summary>
        /// Registers an importer mapping for each importer type and then fills in field metadata
        /// for five of them. The mappings must be created before the Ensure*Metadata calls, because
        /// those calls read cfg.ImporterMappings by the same FullName key. Nothing is persisted
        /// until the single save at the end.
        /// </summary>
        private void InstallImporters(SiteInitializer initializer)
        {
            var manager = ConfigManager.GetManager();
            
            GatherContentConfig cfg = manager.GetSection<GatherContentConfig>();

            // The key is the type's full name. Renaming or moving an importer class produces a
            // different key.
            moduleHelper.EnsureImporterMapping(typeof(DynamicContentImporter).FullName, cfg);
            moduleHelper.EnsureImporterMapping(typeof(EventImporter).FullName, cfg);
            moduleHelper.EnsureImporterMapping(typeof(NewsItemImporter).FullName, cfg);
            moduleHelper.EnsureImporterMapping(typeof(PageImporter).FullName, cfg);
            moduleHelper.EnsureImporterMapping(typeof(BlogPostImporter).FullName, cfg);
            moduleHelper.EnsureImporterMapping(typeof(SharedContentBlockImporter).FullName, cfg);
            moduleHelper.EnsureImporterMapping(typeof(ListImporter).FullName, cfg);
            moduleHelper.EnsureImporterMapping(typeof(ListItemImporter).FullName, cfg);


            // No metadata is set here for DynamicContentImporter, ListImporter or
            // ListItemImporter.
            EnsureNewsTypeMetadata(cfg);
            EnsureEventsMetadata(cfg);
            EnsureBlogPostMetadata(cfg);
            EnsureSharedContentPostMetadata(cfg);
            EnsurePagesTypeMetadata(cfg);


            // One save covers all mappings and metadata added above. An exception before this
            // point leaves none of it saved.
            manager.SaveSection(cfg);
        }

        /// <summary>
        /// Title and Content are visible in General, with order 1 and 2, followed by the standard
        /// categories and tags section. Author, Description, Name and UrlName are hidden and all
        /// use order 2, so that number does not set their order relative to each other.
        /// </summary>
        private void EnsureSharedContentPostMetadata(GatherContentConfig cfg)
        {
            GatherContentImporterMapping importerMapping = cfg.ImporterMappings[typeof(SharedContentBlockImporter).FullName];

            moduleHelper.EnsurePropertyMapping(Constants.SharedContentBlockFieldIdentifiers.TITLE_FIELD, //sitefinity field name, should map to a property on a sf shared content block type
                                 Constants.SharedContentBlockFieldCategories.GENERAL_CATEGORY,            //the category in which this property is to appear
                                 Constants.SharedContentBlockFieldFriendlyNames.TITLE_FIELD,              //the friendly name to display in the property grid
                                 1,                                                                       //order in which to display
                                 false,                                                                   //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.SharedContentBlockFieldIdentifiers.CONTENT_FIELD,    //sitefinity field name, should map to a property on a sf shared content block type
                                 Constants.SharedContentBlockFieldCategories.GENERAL_CATEGORY,                //the category in which this property is to appear
                                 Constants.SharedContentBlockFieldFriendlyNames.CONTENT_FIELD,                //the friendly name to display in the property grid
                                 2,                                                                           //order in which to display
                                 false,                                                                       //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            // For shared content blocks, the categories and tags section is added between the
            // general and hidden fields.
            moduleHelper.AddStandardCategoriesAndTagsSection(cfg, importerMapping);

            moduleHelper.EnsurePropertyMapping(Constants.SharedContentBlockFieldIdentifiers.AUTHOR_FIELD,     //sitefinity field name, should map to a property on a sf shared content block type
                                 Constants.SharedContentBlockFieldCategories.HIDDEN_CATEGORY,                 //the category in which this property is to appear
                                 Constants.SharedContentBlockFieldFriendlyNames.AUTHOR_FIELD,                 //the friendly name to display in the property grid
                                 2,                                                                           //order in which to display
                                 true,                                                                        //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.SharedContentBlockFieldIdentifiers.DESCRIPTION_FIELD,  //sitefinity field name, should map to a property on a sf shared content block type
                                 Constants.SharedContentBlockFieldCategories.HIDDEN_CATEGORY,                    //the category in which this property is to appear
                                 Constants.SharedContentBlockFieldFriendlyNames.DESCRIPTION_FIELD,             //the friendly name to display in the property grid
                                 2,                                                                              //order in which to display
                                 true,                                                                           //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.SharedContentBlockFieldIdentifiers.NAME_FIELD,        //sitefinity field name, should map to a property on a sf shared content block type
                                 Constants.SharedContentBlockFieldCategories.HIDDEN_CATEGORY,                 //the category in which this property is to appear
                                 Constants.SharedContentBlockFieldFriendlyNames.NAME_FIELD,                   //the friendly name to display in the property grid
                                 2,                                                                           //order in which to display
                                 true,                                                                        //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);         

            moduleHelper.EnsurePropertyMapping(Constants.SharedContentBlockFieldIdentifiers.URL_NAME_FIELD,    //sitefinity field name, should map to a property on a sf shared content block type
                                 Constants.SharedContentBlockFieldCategories.HIDDEN_CATEGORY,                 //the category in which this property is to appear
                                 Constants.SharedContentBlockFieldFriendlyNames.URL_NAME_FIELD,               //the friendly name to display in the property grid
                                 2,                                                                           //order in which to display
                                 true,                                                                        //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);
        }


        /// <summary>
        /// General fields take order 1 to 4 and hidden fields 5 to 6. The categories and tags
        /// section is added last, unlike the other content types.
        /// </summary>
        private void EnsureBlogPostMetadata(GatherContentConfig cfg)
        {
            GatherContentImporterMapping importerMapping = cfg.ImporterMappings[typeof(BlogPostImporter).FullName];

            moduleHelper.EnsurePropertyMapping(Constants.BlogPostFieldIdentifiers.TITLE_FIELD,                  //sitefinity field name, should map to a property on a sf blog post type
                                 Constants.BlogPostFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.BlogPostFieldFriendlyNames.TITLE_FIELD,                            //the friendly name to display in the property grid
                                 1,                                                                           //order in which to display
                                 false,                                                                       //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.BlogPostFieldIdentifiers.CONTENT_FIELD,                //sitefinity field name, should map to a property on a sf blog post type
                                 Constants.BlogPostFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.BlogPostFieldFriendlyNames.CONTENT_FIELD,                          //the friendly name to display in the property grid
                                 2,                                                                           //order in which to display
                                 false,                                                                       //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.BlogPostFieldIdentifiers.SUMMARY_FIELD,                 //sitefinity field name, should map to a property on a sf blog post type
                                 Constants.BlogPostFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.BlogPostFieldFriendlyNames.SUMMARY_FIELD,                          //the friendly name to display in the property grid
                                 3,                                                                           //order in which to display
                                 false,                                                                       //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.BlogPostFieldIdentifiers.URL_NAME_FIELD,               //sitefinity field name, should map to a property on a sf blog post type
                                 Constants.BlogPostFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.BlogPostFieldFriendlyNames.URL_NAME_FIELD,                         //the friendly name to display in the property grid
                                 4,                                                                           //order in which to display
                                 false,                                                                       //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.BlogPostFieldIdentifiers.DESCRIPTION_FIELD,            //sitefinity field name, should map to a property on a sf blog post type
                                 Constants.BlogPostFieldCategories.HIDDEN_CATEGORY,                           //the category in which this property is to appear
                                 Constants.BlogPostFieldFriendlyNames.DESCRIPTION_FIELD,                      //the friendly name to display in the property grid
                                 5,                                                                           //order in which to display
                                 true,                                                                        //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            // The identifier constant is passed as the label. Its text is the same as
            // BlogPostFieldFriendlyNames.ITEM_DEFAULT_URL_FIELD.
            moduleHelper.EnsurePropertyMapping(Constants.BlogPostFieldIdentifiers.ITEM_DEFAULT_URL_FIELD,            //sitefinity field name, should map to a property on a sf blog post type
                                 Constants.BlogPostFieldCategories.HIDDEN_CATEGORY,                              //the category in which this property is to appear
                                 Constants.BlogPostFieldIdentifiers.ITEM_DEFAULT_URL_FIELD,                      //the friendly name to display in the property grid
                                 6,                                                                              //order in which to display
                                 true,                                                                           //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);
            // For blog posts this is called after all other fields, not between the visible and
            // hidden ones.
            moduleHelper.AddStandardCategoriesAndTagsSection(cfg, importerMapping);
        }


        /// <summary>
        /// Display order here is one running sequence across categories: general 1 to 9, location
        /// 11 to 15, contact 16 to 20 and hidden 21 to 23. News and pages instead restart at 1 in
        /// each category.
        /// </summary>
        private void EnsureEventsMetadata(GatherContentConfig cfg)
        {
            GatherContentImporterMapping importerMapping = cfg.ImporterMappings[typeof(EventImporter).FullName];

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.TITLE_FIELD,                 //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.EventFriendlyNames.TITLE_FIELD,                                 //the friendly name to display in the property grid
                                 1,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.CONTENT_FIELD,               //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.EventFriendlyNames.CONTENT_FIELD,                               //the friendly name to display in the property grid
                                 2,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.SUMMARY_FIELD,               //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.EventFriendlyNames.SUMMARY_FIELD,                               //the friendly name to display in the property grid
                                 3,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.TIME_ZONE_ID_FIELD,         //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.EventFriendlyNames.TIME_ZONE_ID_FIELD,                          //the friendly name to display in the property grid
                                 4,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.ALL_DAY_FIELD,               //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.EventFriendlyNames.ALL_DAY_FIELD,                               //the friendly name to display in the property grid
                                 5,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.RECURRENCE_EXPRESSION_FIELD, //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.EventFriendlyNames.RECURRENCE_EXPRESSION_FIELD,                 //the friendly name to display in the property grid
                                 6,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.EVENT_START_FIELD,           //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.EventFriendlyNames.EVENT_START_FIELD,                           //the friendly name to display in the property grid
                                 7,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.EVENT_END_FIELD,             //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.EventFriendlyNames.EVENT_END_FIELD,                             //the friendly name to display in the property grid
                                 8,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.URL_NAME_FIELD,              //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.GENERAL_CATEGORY,                          //the category in which this property is to appear
                                 Constants.EventFriendlyNames.URL_NAME_FIELD,                              //the friendly name to display in the property grid
                                 9,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            // The categories and tags section is added between the general and location fields. No
            // field set here uses order 10.
            moduleHelper.AddStandardCategoriesAndTagsSection(cfg, importerMapping);

            // Location numbering resumes at 11, continuing from the general fields.
            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.COUNTRY_FIELD,               //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.LOCATION_CATEGORY,                         //the category in which this property is to appear
                                 Constants.EventFriendlyNames.COUNTRY_FIELD,                               //the friendly name to display in the property grid
                                 11,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.STATE_FIELD,                 //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.LOCATION_CATEGORY,                         //the category in which this property is to appear
                                 Constants.EventFriendlyNames.STATE_FIELD,                                 //the friendly name to display in the property grid
                                 12,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.CITY_FIELD,                  //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.LOCATION_CATEGORY,                         //the category in which this property is to appear
                                 Constants.EventFriendlyNames.CITY_FIELD,                                  //the friendly name to display in the property grid
                                 13,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.STREET_FIELD,                //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.LOCATION_CATEGORY,                         //the category in which this property is to appear
                                 Constants.EventFriendlyNames.STREET_FIELD,                                //the friendly name to display in the property grid
                                 14,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.LOCATION_FIELD,              //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.LOCATION_CATEGORY,                         //the category in which this property is to appear
                                 Constants.EventFriendlyNames.LOCATION_FIELD,                              //the friendly name to display in the property grid
                                 15,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            // Contact information section 
            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.CONTACT_EMAIL_FIELD,       //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.CONTACT_INFORMATION_CATEGORY,              //the category in which this property is to appear
                                 Constants.EventFriendlyNames.CONTACT_EMAIL_FIELD,                         //the friendly name to display in the property grid
                                 16,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.CONTACT_WEB_FIELD,           //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.CONTACT_INFORMATION_CATEGORY,              //the category in which this property is to appear
                                 Constants.EventFriendlyNames.CONTACT_WEB_FIELD,                           //the friendly name to display in the property grid
                                 17,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.CONTACT_NAME_FIELD,          //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.CONTACT_INFORMATION_CATEGORY,              //the category in which this property is to appear
                                 Constants.EventFriendlyNames.CONTACT_NAME_FIELD,                          //the friendly name to display in the property grid
                                 18,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.CONTACT_CELL_FIELD,          //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.CONTACT_INFORMATION_CATEGORY,              //the category in which this property is to appear
                                 Constants.EventFriendlyNames.CONTACT_CELL_FIELD,                          //the friendly name to display in the property grid
                                 19,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.CONTACT_PHONE_FIELD,         //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.CONTACT_INFORMATION_CATEGORY,              //the category in which this property is to appear
                                 Constants.EventFriendlyNames.CONTACT_PHONE_FIELD,                         //the friendly name to display in the property grid
                                 20,                                                                       //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            //hidden fields
            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.DESCRIPTION_FIELD,          //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.HIDDEN_CATEGORY,                           //the category in which this property is to appear
                                 Constants.EventFriendlyNames.DESCRIPTION_FIELD,                           //the friendly name to display in the property grid
                                 21,                                                                       //order in which to display
                                 true,                                                                     //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            // The label comes from EventFriendlyNames.ITEM_DEFAULT_URL, which has no _FIELD
            // suffix.
            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.ITEM_DEFAULT_URL_FIELD,     //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.HIDDEN_CATEGORY,                           //the category in which this property is to appear
                                 Constants.EventFriendlyNames.ITEM_DEFAULT_URL,                            //the friendly name to display in the property grid
                                 22,                                                                       //order in which to display
                                 true,                                                                     //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);

            // The identifier "IsRecurrent" is shown with the label "IsRecurrentEvent".
            moduleHelper.EnsurePropertyMapping(Constants.EventFieldIdentifiers.IS_RECURRENT_FIELD,         //sitefinity field name, should map to a property on a sf event type
                                 Constants.EventFieldCategories.HIDDEN_CATEGORY,                           //the category in which this property is to appear
                                 Constants.EventFriendlyNames.IS_RECURRENT_FIELD,                          //the friendly name to display in the property grid
                                 23,                                                                       //order in which to display
                                 true,                                                                     //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,
                                 importerMapping.FieldInformation);
        }

        /// <summary>
        /// Display order restarts in each category: general 1 to 4 and additional info 1 to 3. Both
        /// hidden fields use 1.
        /// </summary>
        private void EnsureNewsTypeMetadata(GatherContentConfig cfg)
        {
            GatherContentImporterMapping importerMapping = cfg.ImporterMappings[typeof(NewsItemImporter).FullName];

            moduleHelper.EnsurePropertyMapping(Constants.NewsFieldIdentifiers.TITLE_FIELD,               //sitefinity field name, should map to a property on a sf news type
                                    Constants.NewsFieldCategories.GENERAL_CATEGORY,                      //the category in which this property is to appear
                                    Constants.NewsFieldFriendlyNames.TITLE_FIELD,                        //the friendly name to display in the property grid
                                    1,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.NewsFieldIdentifiers.CONTENT_FIELD,             //sitefinity field name, should map to a property on a sf news type
                                    Constants.NewsFieldCategories.GENERAL_CATEGORY,                      //the category in which this property is to appear
                                    Constants.NewsFieldFriendlyNames.CONTENT_FIELD,                      //the friendly name to display in the property grid
                                    2,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.NewsFieldIdentifiers.SUMMARY_FIELD,             //sitefinity field name, should map to a property on a sf news type
                                    Constants.NewsFieldCategories.GENERAL_CATEGORY,                      //the category in which this property is to appear
                                    Constants.NewsFieldFriendlyNames.SUMMARY_FIELD,                      //the friendly name to display in the property grid
                                    3,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.NewsFieldIdentifiers.URL_NAME_FIELD,           //sitefinity field name, should map to a property on a sf news type
                                    Constants.NewsFieldCategories.GENERAL_CATEGORY,                      //the category in which this property is to appear
                                    Constants.NewsFieldFriendlyNames.URL_NAME_FIELD,                     //the friendly name to display in the property grid
                                    4,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            // Order starts again at 1 because this is the first field of the additional info
            // category.
            moduleHelper.EnsurePropertyMapping(Constants.NewsFieldIdentifiers.AUTHOR_FIELD,              //sitefinity field name, should map to a property on a sf news type
                                    Constants.NewsFieldCategories.ADDITIONAL_INFO_CATEGORY,              //the category in which this property is to appear
                                    Constants.NewsFieldFriendlyNames.AUTHOR_FIELD,                        //the friendly name to display in the property grid
                                    1,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.NewsFieldIdentifiers.SOURCE_SITE,          //sitefinity field name, should map to a property on a sf news type
                                    Constants.NewsFieldCategories.ADDITIONAL_INFO_CATEGORY,              //the category in which this property is to appear
                                    Constants.NewsFieldFriendlyNames.SOURCE_SITE,                        //the friendly name to display in the property grid
                                    2,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.NewsFieldIdentifiers.SOURCE_NAME,          //sitefinity field name, should map to a property on a sf news type
                                    Constants.NewsFieldCategories.ADDITIONAL_INFO_CATEGORY,              //the category in which this property is to appear
                                    Constants.NewsFieldFriendlyNames.SOURCE_NAME,                        //the friendly name to display in the property grid
                                    3,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            // The categories and tags section is added after the additional info fields and before
            // the hidden ones.
            moduleHelper.AddStandardCategoriesAndTagsSection(cfg, importerMapping);

            moduleHelper.EnsurePropertyMapping(Constants.NewsFieldIdentifiers.ITEM_DEFAULT_URL,          //sitefinity field name, should map to a property on a sf news type
                                    Constants.NewsFieldCategories.HIDDEN_CATEGORY,                       //the category in which this property is to appear
                                    Constants.NewsFieldFriendlyNames.ITEM_DEFAULT_URL,                   //the friendly name to display in the property grid
                                    1,                                                                   //order in which to display
                                    true,                                                                //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            // This uses the same order, 1, as ITEM_DEFAULT_URL in the hidden category.
            moduleHelper.EnsurePropertyMapping(Constants.NewsFieldIdentifiers.DESCRIPTION_FIELD,        //sitefinity field name, should map to a property on a sf news type
                                    Constants.NewsFieldCategories.HIDDEN_CATEGORY,                       //the category in which this property is to appear
                                    Constants.NewsFieldFriendlyNames.DESCRIPTION_FIELD,                        //the friendly name to display in the property grid
                                    1,                                                                   //order in which to display
                                    true,                                                                //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);
        }

        /// <summary>
        /// Pages get no categories and tags section. Only Title, Description, Keywords and
        /// HtmlTitle pass an info message. Order restarts in each category: page node 1 to 4, page
        /// data 1 to 3 and hidden 1 to 3.
        /// </summary>
        private void EnsurePagesTypeMetadata(GatherContentConfig cfg)
        {
            // These four literals repeat Constants.PageFieldAdditionalInfoMessages word for word.
            // Only these locals reach the registration.
            const string titleInfoMessage = "Note that in Sitefinity Page Editor this field is labeled as \"Name\"";
            const string htmlTitleInfoMessage = "Note that in Sitefinity Page Editor this field is labeled as \"Title for search engines\"";

            const string keywordsInfoMessage = "Separate keywords with comma. Example: music, guitar, song";
            const string pageDataDescInfoMessage = "Less than 150 characters are recommended.";

            // The PageImporter mapping must already exist. It is created earlier in
            // InstallImporters.
            GatherContentImporterMapping importerMapping = cfg.ImporterMappings[typeof(PageImporter).FullName];

            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.TITLE_FIELD,               //sitefinity field name, should map to a property on a sf page type
                                    Constants.PageFieldCategories.PAGE_NODE_CATEGORY,                    //the category in which this property is to appear
                                    Constants.PageFieldFriendlyNames.TITLE_FIELD,                        //the friendly name to display in the property grid
                                    1,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation,
                                    titleInfoMessage);                                    

            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.URL_NAME_FIELD,            //sitefinity field name, should map to a property on a sf page type
                                    Constants.PageFieldCategories.PAGE_NODE_CATEGORY,                    //the category in which this property is to appear
                                    Constants.PageFieldFriendlyNames.URL_NAME_FIELD,                     //the friendly name to display in the property grid
                                    2,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.REDIRECT_URL_FIELD,        //sitefinity field name, should map to a property on a sf page type
                                    Constants.PageFieldCategories.PAGE_NODE_CATEGORY,                    //the category in which this property is to appear
                                    Constants.PageFieldFriendlyNames.REDIRECT_URL_FIELD,                 //the friendly name to display in the property grid
                                    3,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            // Enable Default Canonical Url is the fourth and last visible page node field.
            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.ENABLE_DEFAULT_CANONICAL_URL_FIELD,
                                    Constants.PageFieldCategories.PAGE_NODE_CATEGORY,                       //the category in which this property is to appear
                                    Constants.PageFieldFriendlyNames.ENABLE_DEFAULT_CANONICAL_URL_FIELD,                 //the friendly name to display in the property grid
                                    4,                                                                      //order in which to display
                                    false,                                                                  //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);


            // PageData.Description is visible. The PageNode.Description below is registered as
            // hidden, even though both carry the label "Description".
            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.PAGE_DATA_DESCRIPTION_FIELD, //sitefinity field name, should map to a property on a sf page type
                                 Constants.PageFieldCategories.PAGE_DATA_CATEGORY,                         //the category in which this property is to appear
                                 Constants.PageFieldFriendlyNames.PAGE_DATA_DESCRIPTION_FIELD,             //the friendly name to display in the property grid
                                 1,                                                                        //order in which to display
                                 false,                                                                    //hidden? - if false everything will show up as text, we need to be more descriptive
                                 cfg,                                                                      
                                 importerMapping.FieldInformation,
                                 pageDataDescInfoMessage);                                                 

            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.KEYWORDS_FIELD,             //sitefinity field name, should map to a property on a sf page type
                                    Constants.PageFieldCategories.PAGE_DATA_CATEGORY,                    //the category in which this property is to appear
                                    Constants.PageFieldFriendlyNames.KEYWORDS_FIELD,                     //the friendly name to display in the property grid
                                    2,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation,
                                    keywordsInfoMessage);

            // The HTML title is a PageData field, so it sits in the page data category. It is
            // labeled "SEO Title", and its info message gives the Sitefinity editor label.
            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.HTML_TITLE_FIELD,          //sitefinity field name, should map to a property on a sf page type
                                    Constants.PageFieldCategories.PAGE_DATA_CATEGORY,                    //the category in which this property is to appear
                                    Constants.PageFieldFriendlyNames.HTML_TITLE_FIELD,                   //the friendly name to display in the property grid
                                    3,                                                                   //order in which to display
                                    false,                                                               //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation,
                                    htmlTitleInfoMessage);

            // Registered as hidden, so PageData.Description is the only description field shown.
            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.PAGE_NODE_DESCRIPTION_FIELD, //sitefinity field name, should map to a property on a sf page type
                                    Constants.PageFieldCategories.HIDDEN_CATEGORY,                       //the category in which this property is to appear
                                    Constants.PageFieldFriendlyNames.PAGE_NODE_DESCRIPTION_FIELD,        //the friendly name to display in the property grid
                                    1,                                                                   //order in which to display
                                    true,                                                                //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.APPLICATION_NAME_FIELD,    //sitefinity field name, should map to a property on a sf page type
                                    Constants.PageFieldCategories.HIDDEN_CATEGORY,                       //the category in which this property is to appear
                                    Constants.PageFieldFriendlyNames.APPLICATION_NAME_FIELD,             //the friendly name to display in the property grid
                                    2,                                                                   //order in which to display
                                    true,                                                                //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);

            moduleHelper.EnsurePropertyMapping(Constants.PageFieldIdentifiers.NAME_FIELD,                //sitefinity field name, should map to a property on a sf page type
                                    Constants.PageFieldCategories.HIDDEN_CATEGORY,                       //the category in which this property is to appear
                                    Constants.PageFieldFriendlyNames.NAME_FIELD,                         //the friendly name to display in the property grid
                                    3,                                                                   //order in which to display
                                    true,                                                                //hidden? - if false everything will show up as text, we need to be more descriptive
                                    cfg,
                                    importerMapping.FieldInformation);
        }

        /// <summary>
        /// Maps each field-type label to a transformer by the transformer's full type name. Several
        /// labels share one transformer: Choices and MultipleChoice, Number and Currency, and
        /// DateAndTime and DateTime.
        /// </summary>
        private void InstallPropertyTransformers(SiteInitializer initializer)
        {
            // This loads its own copy of the section and saves it separately from
            // InstallImporters.
            var manager = ConfigManager.GetManager();
            GatherContentConfig cfg = manager.GetSection<GatherContentConfig>();

            //labels identify the transformer type on GC side
            moduleHelper.EnsurePropertyTransformer("LongText", typeof(LongTextTransformer).FullName, cfg);
            // Each label is a lookup key. A label spelled differently from the one used for the
            // field type gets no transformer.
            moduleHelper.EnsurePropertyTransformer("ShortText", typeof(ShortTextTransformer).FullName, cfg);
            moduleHelper.EnsurePropertyTransformer("RelatedMedia", typeof(RelatedMediaTransformer).FullName, cfg);
            moduleHelper.EnsurePropertyTransformer("Classification", typeof(ClassificationTransformer).FullName, cfg);
            moduleHelper.EnsurePropertyTransformer("Choices", typeof(ChoicesTransformer).FullName, cfg);
            // MultipleChoice reuses ChoicesTransformer rather than having its own type.
            moduleHelper.EnsurePropertyTransformer("MultipleChoice", typeof(ChoicesTransformer).FullName, cfg);
            moduleHelper.EnsurePropertyTransformer("Number", typeof(NumberTransformer).FullName, cfg);
            // Currency values go through NumberTransformer, like Number.
            moduleHelper.EnsurePropertyTransformer("Currency", typeof(NumberTransformer).FullName, cfg);
            moduleHelper.EnsurePropertyTransformer("YesNo", typeof(BooleanTransformer).FullName, cfg);
            moduleHelper.EnsurePropertyTransformer("DateAndTime", typeof(DateTimeTransformer).FullName, cfg);
            // This is a second label for the same DateTimeTransformer, next to DateAndTime.
            moduleHelper.EnsurePropertyTransformer("DateTime", typeof(DateTimeTransformer).FullName, cfg);

            //these are used for lists - these are the types of property values a list item can hold/return
            // so we add placeholders for them to be used for validation when importing list fields
            // the label for the field type in the system_fields table has the full assembly qualified name declared
            // hence the declaration of the field name. Importing list will use the typeof() operator an compare
            // fieldType.FullTypeName.Contains([LIST ITEM VALUE TYPE])
            moduleHelper.EnsurePropertyTransformer(typeof(string).FullName, typeof(LongTextTransformer).FullName, cfg);
            // The keys are type full names. For example, typeof(DateTime).FullName is
            // "System.DateTime", which a declared FullTypeName such as "System.DateTime, mscorlib,
            // ..." contains. String values map to LongTextTransformer and Boolean values to
            // BooleanTransformer.
            moduleHelper.EnsurePropertyTransformer(typeof(DateTime).FullName, typeof(DateTimeTransformer).FullName, cfg);
            moduleHelper.EnsurePropertyTransformer(typeof(bool).FullName, typeof(BooleanTransformer).FullName, cfg);

            // This saves the transformers independently of the importer mappings saved earlier.
            manager.SaveSection(cfg);
        }
        #endregion
    }
}
