using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using GatherContentConnector.Data.OpenAccess;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Localization;

namespace GatherContentConnector.Configuration
{
 /// <summary>
 /// 	GatherContentConnector configuration.
 /// </summary>
 [ObjectInfo(Title = "GatherContent Config Title", Description = "GatherContent Config Description")]
 public class GatherContentConfig : ModuleConfigBase
 {
  #region Construction

  /// <summary>
  /// Registers default providers into the specified providers collection.
  /// </summary>
  /// <param name="providers">The providers.</param>
  protected override void InitializeDefaultProviders(ConfigElementDictionary<string, DataProviderSettings> providers)
  {
   // Registers the OpenAccess import-log provider. Its Name must stay equal to the defaultProvider
   // DefaultValue, because ImportLogManager resolves its provider through that setting. The
   // applicationName parameter scopes the stored logs, since the provider filters every query by
   // ApplicationName.
   providers.Add(new DataProviderSettings(providers)
   {
    Name = "ImportLogOpenAccessDataProvider",
    Title = "Default ImportLog Provider",
    Description = "A provider that stores import log data in database using OpenAccess ORM.",
    ProviderType = typeof(ImportLogOpenAccessDataProvider),
    Parameters = new NameValueCollection()
          {
           { "applicationName", "/GatherContentImportLog" },
          },
   });
  }

  #endregion

  #region Properties

  /// <summary> 
  /// Gets or sets the name of the provider that is used by the module by default. 
  /// </summary> 
  [ConfigurationProperty("defaultProvider", DefaultValue = "ImportLogOpenAccessDataProvider")]
  [DescriptionResource(typeof(ConfigDescriptions), "DefaultProvider")]
  public override string DefaultProvider
  {
   get
   {
    // This default must match the Name registered in InitializeDefaultProviders, or the manager
    // will look up a provider that does not exist.
    return (string)this["defaultProvider"];
   }
   set
   {
    this["defaultProvider"] = value;
   }
  }

  /// <summary>
  /// Gets or sets the gather content user.
  /// </summary>
  [DescriptionResource(typeof(GatherContentResources), "GatherContentUserDescription")]
  [ConfigurationProperty("gatherContentUser")]
  public string GatherContentUser
  {
   get
   {
    return (string)this["gatherContentUser"];
   }
   set
   {
    this["gatherContentUser"] = value;
   }
  }

  /// <summary>
  /// Gets or sets the date time format.
  /// </summary>
  [DescriptionResource(typeof(GatherContentResources), "DateTimeFormatDescription")]
  [ConfigurationProperty("dateTimeFormat")]
  public string DateTimeFormat
  {
   get
   {
    return (string)this["dateTimeFormat"];
   }
   set
   {
    this["dateTimeFormat"] = value;
   }
  }

  /// <summary>
  /// Gets or sets the gather content API key.
  /// </summary>
  [ConfigurationProperty("gatherContentApiKey")]
  [DescriptionResource(typeof(GatherContentResources), "GatherContentApiKeyDescription")]
  public string GatherContentApiKey
  {
   // Read together with GatherContentUser to build the REST client in
   // GatherContentMappingManager.LoadTemplateForProject.
   get
   {
    return (string)this["gatherContentApiKey"];
   }
   set
   {
    this["gatherContentApiKey"] = value;
   }
  }

  /// <summary>
  /// Gets or sets the gather content api URL.
  /// </summary>
  [ConfigurationProperty("gatherContentUrl", DefaultValue = "https://api.gathercontent.com")]
  public string GatherContentUrl
  {
   get
   {
    return (string)this["gatherContentUrl"];
   }
   set
   {
    this["gatherContentUrl"] = value;
   }
  }

  /// <summary>
  /// Gets the content mappings.
  /// </summary>
  [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingsDescription")]
  [ConfigurationProperty("ContentMappings")]
  public ConfigElementDictionary<string, GatherContentMapping> ContentMappings
  {
   get
   {
    // Keyed by mapping Id. SaveGatherContentMapping generates a new Guid string as the key for
    // each new mapping. Mapping names are only checked for uniqueness within one Sitefinity site,
    // so the same name can appear under different sites.
    return (ConfigElementDictionary<string, GatherContentMapping>)this["ContentMappings"];
   }
  }

  /// <summary>
  /// Gets the importer mappings.
  /// </summary>
  [DescriptionResource(typeof(GatherContentResources), "GatherContentImporterMappings")]
  [ConfigurationProperty("importerMappings")]
  public ConfigElementDictionary<string, GatherContentImporterMapping> ImporterMappings
  {
   get
   {
    return (ConfigElementDictionary<string, GatherContentImporterMapping>)this["importerMappings"];
   }
  }

  /// <summary>
  /// Gets the property transformer mappings.
  /// </summary>
  [ConfigurationProperty("propertyTransformerMappings")]
  [DescriptionResource(typeof(GatherContentResources), "GatherContentPropertyTransformerMappings")]
  public ConfigElementDictionary<string, GatherContentPropertyTransformerMapping> PropertyTransformerMappings
  {
   get
   {
    return (ConfigElementDictionary<string, GatherContentPropertyTransformerMapping>)this["propertyTransformerMappings"];
   }
  }

  #endregion
 }
}
