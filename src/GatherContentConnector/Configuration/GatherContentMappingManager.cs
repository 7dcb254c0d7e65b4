/*
 * Stores GatherContent-to-Sitefinity mappings in the GatherContentConfig section and looks up
 * GatherContent templates over the REST API. Saving builds a fresh mapping element from the
 * message and either adds it or replaces the stored one. It then rebuilds the field and status
 * sub-collections and persists the section. Reads use Config.Get and filter, count and page the
 * stored mappings, turning each into a MappingProxy. Field and status dictionaries are filled only
 * when a single mapping id is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using GatherContent.API;
using GatherContent.API.Models;
using GatherContentConnector.Web.Services;
using Telerik.Sitefinity.Configuration;
using GatherContentConnector.Web.Services.Model;
using Telerik.Sitefinity;
using GatherContentConnector.Impl;
using GatherContentConnector.Impl.Importers;
using Telerik.Sitefinity.Abstractions;

namespace GatherContentConnector.Configuration
{
    /// <summary>
    /// Handles GatherContent mappings in the form of Items displayed in Sitefinity backend
    /// </summary>
    public class GatherContentMappingManager
    {
        /// <summary>
        /// Save a mapping defined by a <see cref="GatherContentSaveMappingsMessage"/>
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        ///     Mapping {name} already exists
        /// </exception>
        public static void SaveGatherContentMapping(GatherContentSaveMappingsMessage message)
        {
            // This section comes from ConfigManager, so edits stay in memory until SaveSection
            // runs at the end, after the element and both sub-collections are filled.
            var manager = ConfigManager.GetManager();
            var config = manager.GetSection<GatherContentConfig>();

            //Check if the mapping name is already used for another mapping.
            if (message.IsNewMapping)
            {
                // Names are unique per site only, so the same name on another site passes. Edits
                // (IsNewMapping false) skip this check entirely.
                bool isDuplicateMapping = config.ContentMappings.Values.Any(val => val.Name == message.Name &&
                                                                                   val.SitefinitySiteId == message.SitefinitySiteId.ToString());

                if (isDuplicateMapping)
                {
                    throw new InvalidOperationException(string.Format("Mapping {0} aleady exists.", message.Name));
                }
            }

            // A new element is built on every save, so anything not set here starts from its
            // default. message.Id is kept only for edits.
            var parentMapping = new GatherContentMapping(config.ContentMappings)
            {
                AccountId = message.Account.Id.ToString(),
                Language = message.Language,
                Name = message.Name,
                ProjectId = message.Project.Id.ToString(),
                SitefinityType = message.selectedSitefinityType.FullTypeName,
                TemplateId = message.Template.Id.ToString(),
                AdditionalImporterInfo = message.selectedSitefinityType.AdditionalInformation,
                SitefinityProvider = message.SitefinityProvider,
                ParentId = message.ParentId.ToString(),
                SitefinitySiteId = message.SitefinitySiteId,
                Id = message.Id,
                LastUpdated = DateTime.UtcNow,// stored always in UTC
                ProjectName = message.Project.Name,
                TemplateName = message.Template.Name
            };

            if (message.IsNewMapping)
            {
                // New mappings always get a generated id, whatever message.Id held.
                parentMapping.Id = Guid.NewGuid().ToString();
                config.ContentMappings.Add(parentMapping);
            }
            else
            {
                // Replaces whatever is stored under message.Id with the freshly built element,
                // whose sub-collections are filled next.
                config.ContentMappings[message.Id] = parentMapping;
            }


            // Both fill steps clear and refill collections on parentMapping, so they must run
            // before SaveSection writes the section.
            FillFieldsForMapping(message, parentMapping);

            FillStatusesForMapping(message, parentMapping);

            manager.SaveSection(config);
        }

        /// <summary>
        /// Gets the template and sets additional info about account and project required for creating a mapping
        /// </summary>
        public static Template LoadTemplateForProject(string accountName, string projectName, string templateName)
        {
            var config = Config.Get<GatherContentConfig>();
            // Credentials are read from the read-only config copy returned by Config.Get.
            var rest = new REST(config.GatherContentUser, config.GatherContentApiKey, "");

            // .Result blocks until each call completes. Names must match exactly and the first
            // match wins. The account id then scopes the project search, and the project id scopes
            // the template search.
            var account = rest.GetAccountsAsync(null, false).Result.FirstOrDefault(acct => acct.Name == accountName);
            if (account == null)
            {
                throw new InvalidOperationException($"Account {accountName} not found in GatherContent");
            }

            var project = rest.GetProjectsAsync(account.Id, null).Result.FirstOrDefault(proj => proj.Name == projectName);
            if (project == null)
            {
                throw new InvalidOperationException($"Project {projectName} not found in GatherContent");
            }

            var smallTemplate = rest.GetTemplatesAsync(project.Id, null, false).Result.FirstOrDefault(tpl => tpl.Name == templateName);
            if (smallTemplate == null)
            {
                throw new InvalidOperationException($"Template {templateName} not found in GatherContent");
            }

            // The list call at the previous step gives only a summary entry, so the full template
            // is fetched again by its id.
            var template = rest.GetTemplateByIdAsync(smallTemplate.Id, null, false).Result;
            if (template == null)
            {
                throw new InvalidOperationException($"Template {templateName} not found in GatherContent while fetching fields");
            }
            // Attaches the looked-up project and account so the caller gets all three from one
            // call.
            template.Project = project;
            template.Account = account;

            return template;
        }

        public static GatherContentMapping GetMappingByName(string mappingName)
        {
            // Returns the first match across every site, or null when none matches, since names
            // are only unique per site.
            return Config.Get<GatherContentConfig>().ContentMappings.Values.FirstOrDefault(v => v.Name == mappingName);
        }

        public static void DeleteMappingByKey(string key)
        {
            var manager = ConfigManager.GetManager();
            var config = manager.GetSection<GatherContentConfig>();
            // Removes by key, then persists the change with SaveSection.
            config.ContentMappings.Remove(key);
            // Save the configuration.
            manager.SaveSection(config);
        }

        private static void FillFieldsForMapping(GatherContentSaveMappingsMessage message, GatherContentMapping parentMapping)
        {
            // Cleared first so that saving an edited mapping replaces its field list rather than
            // adding to it.
            parentMapping.Mappings.Clear();

            // Entries with a blank GatherContent id or no Sitefinity fields are dropped. The
            // Sitefinity fields are stored as one comma-joined string, e.g. ["Title","Summary"]
            // becomes "Title,Summary", and are split back when read.
            message.Fields.Where(f => !string.IsNullOrWhiteSpace(f.Value.GatherContentId) && f.Value.SitefinityFields.Length > 0)
                          .Select(f => f.Value)
                          .ToList()
                          .ForEach(fieldMapping =>
                          {
                              parentMapping.Mappings.Add(new GatherContentMappingElement(parentMapping.Mappings)
                              {
                                  SitefinityFieldName = string.Join(",", fieldMapping.SitefinityFields),
                                  GatherContentFieldId = fieldMapping.GatherContentId,
                                  GatherContentFieldFriendlyName = fieldMapping.GatherContentFieldName,
                                  GatherContentFieldSection = fieldMapping.GatherContendFieldSectionName
                              });
                          });

        }

        private static void FillStatusesForMapping(GatherContentSaveMappingsMessage message, GatherContentMapping parentMapping)
        {
            // Cleared first so an edit replaces the status list rather than merging into it.
            parentMapping.StatusesMappings.Clear();

            // A status pair is kept only when both its GatherContent and Sitefinity values are
            // non-blank.
            message.Statuses.Where(s => !string.IsNullOrWhiteSpace(s.Value.GatherContentStatus) && !string.IsNullOrWhiteSpace(s.Value.SitefinityStatus))
                              .Select(s => s.Value)
                              .ToList()
                              .ForEach(statusMapping =>
                              {
                                  parentMapping.StatusesMappings.Add(new GatherContentStatusMappingElement(parentMapping.StatusesMappings)
                                  {
                                      SitefinityStatus = statusMapping.SitefinityStatus,
                                      GatherContentStatus = statusMapping.GatherContentStatus
                                  });
                              });
        }

        /// <summary>
        /// Gets the mappings from the config.
        /// In case no mappingId is specified all mappings matching the filters are returned.
        /// Otherwise only a single mapping is returned, together with its field and status mappings.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<MappingProxy> GetMappings(string mappingId, string mappingName, int templateId, string sitefinitySiteId, out int total, int skip = 0, int take = 0)
        {
            var config = Config.Get<GatherContentConfig>();
            var mappings = new List<MappingProxy>();
            total = 0;

            // If mappingId is specified - return a single mapping
            if (!string.IsNullOrWhiteSpace(mappingId))
            {
                // A given id bypasses every filter argument. A null result is turned into an
                // exception instead of an empty list.
                var value = config.ContentMappings[mappingId];
                if (value == null)
                {
                    throw new SystemException(string.Format("Mapping with Id '{0}' not found", mappingId));
                }
                else
                {
                    mappings.Add(new MappingProxy()
                    {
                        Name = value.Name,
                        Item = GetGatherContentItemFromConfigItem(value, config, mappingId)
                    });
                }
            }
            else // else retrieve all mappings
            {
                // An empty mappingName or a templateId of 0 matches any mapping, but the site id
                // must always equal sitefinitySiteId exactly.
                mappings = config.ContentMappings.Values.Where(mapping =>
                {
                    if (string.IsNullOrEmpty(mappingName) || mapping.Name == mappingName)
                    {
                        if (templateId == 0 || mapping.TemplateId == templateId.ToString())
                        {
                            if (mapping.SitefinitySiteId == sitefinitySiteId)
                                return true;
                        }
                    }

                    return false;
                })
                .Select(
                    value => new MappingProxy()
                    {
                        Name = value.Name,
                        Item = GetGatherContentItemFromConfigItem(value, config, mappingId)
                    }).ToList();
            }

            // total counts matches before paging. For 25 matches with skip 10 and take 10, total
            // is 25 and items 11 to 20 are returned; with take 0, all items from 11 on are
            // returned.
            total = mappings.Count;
            mappings = mappings.Skip(skip).ToList();

            if (take > 0)
                mappings = mappings.Take(take).ToList();

            return mappings;
        }

        private static MappingProxy GetGatherContentItemFromConfigItem(GatherContentMapping value, GatherContentConfig config, string mappingId)
        {
            var mappingProxy = new MappingProxy();
            try
            {
                mappingProxy.AccountId = value.AccountId;
                mappingProxy.ProjectId = value.ProjectId;
                mappingProxy.TemplateId = value.TemplateId;
                mappingProxy.Name = value.Name;
                mappingProxy.SitefinityType = value.SitefinityType;
                mappingProxy.Language = value.Language;
                mappingProxy.SitefinityProvider = value.SitefinityProvider;
                mappingProxy.SitefinityProviderFriendlyName = Utilities.GetProviderFriendlyName(value.SitefinityType);
                mappingProxy.Id = value.Id;
                mappingProxy.TypeFriendlyName = Utilities.GetTypeFriendlyName(value.SitefinityType, value.SitefinitySiteId);
                // LastUpdated is stored in UTC and converted to UI time only for display, in the
                // form year/month/day hours:minutes.
                mappingProxy.LastModified = value.LastUpdated.ToSitefinityUITime().ToString("yyyy/MM/dd HH:mm");
                mappingProxy.ProjectName = value.ProjectName;
                mappingProxy.TemplateName = value.TemplateName;

                // Guid.Parse throws on a malformed value. The catch below then records the error
                // on the proxy.
                if (!string.IsNullOrWhiteSpace(value.SitefinitySiteId))
                {
                    mappingProxy.SitefinitySiteId = Guid.Parse(value.SitefinitySiteId);
                }

                if (!string.IsNullOrWhiteSpace(value.ParentId))
                {
                    mappingProxy.ParentId = Guid.Parse(value.ParentId);
                }

                //Get mappings only if a specific one is specified
                if (!string.IsNullOrWhiteSpace(mappingId))
                {
                    // The split uses RemoveEmptyEntries, so an empty stored string yields an empty
                    // field array.
                    mappingProxy.Fields = value.Mappings.Values
                        .Select(m =>
                        {
                            var field = new MappingFieldProxy();
                            field.GatherContentId = m.GatherContentFieldId;
                            field.GatherContentFieldName = m.GatherContentFieldFriendlyName;
                            field.GatherContendFieldSectionName = m.GatherContentFieldSection;
                            field.SitefinityFields = m.SitefinityFieldName.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            return field;
                        })
                        .ToDictionary(f => f.GatherContentId, f => f);

                    mappingProxy.Statuses = value.StatusesMappings.Values.Select(m => new MappingStatusProxy
                    {
                        GatherContentStatus = m.GatherContentStatus,
                        SitefinityStatus = m.SitefinityStatus
                    }).ToDictionary(s => s.GatherContentStatus, s => s);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and its message is put on the proxy, which is returned
                // partly filled. A single bad mapping therefore does not fail the whole list.
                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                mappingProxy.Exception = ex.Message;
            }
            return mappingProxy;
        }
    }
}
