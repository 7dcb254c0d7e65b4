using GatherContent.API.Models;
using GatherContentConnector.Configuration;
using GatherContentConnector.Data;
using GatherContentConnector.EventHubApi.Base;
using GatherContentConnector.Impl.PropertyTransformers;
using GatherContentConnector.Interfaces;
using GatherContentConnector.Models;
using GatherContentConnector.Web.Services.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Telerik.Sitefinity;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.RelatedData;
using Telerik.Sitefinity.Taxonomies.Model;
using Telerik.Sitefinity.Utilities.TypeConverters;

namespace GatherContentConnector.Impl
{
    /// <summary>
    /// The implementation of the field import system, as well as the IGCImporter interface. This can be used as an abstract class for the simple importers, or for inheritance in for the more complex
    /// mapping sitautions.
    /// </summary>
    public abstract class GeneralContentGCImporter : IGCImporter
    {
        /// <summary>
        /// Gets all of the different content types that exist in a specific content resource in GatherContent.
        /// </summary>
        /// <returns></returns>
        public abstract ContentTypeProxy[] GetContentTypes();

        /// <summary>
        /// Manager responssible for managing item of that type.
        /// </summary>
        public virtual IManager Manager { get; set; }
        
        /// <summary>
        /// Languages the item had before this import; null until PrepareItemForImport captures
        /// them.
        /// </summary>
        private string[] langsBeforeEdit { get; set; }

        /// <summary>
        /// Text fields set in the current SetItemFields pass, read later by InitEmptyTextFields.
        /// </summary>
        protected List<string> alreadySetTextFields { get; set; }
        
        /// <summary>
        /// Determines whether the importing operation, is an avalanche like operation, that imports few levels of item in one operation.
        /// </summary>
        public bool IsHierarchicalImport { get; set; }

        /// <summary>
        /// The mapping which is used to map a given GatherContent item to the Sitefinity item.
        /// </summary>
        public GatherContentMapping Mapping { get; set; }

        /// <summary>
        /// The Sitefinity item which is imported.
        /// </summary>
        public IDataItem SitefinityItem { get; set; }

        /// <summary>
        /// Gets ot sets the GatherContent item which is being transformed to Sitefinity item.
        /// </summary>
        public Item GatherContentItem { get; set; }

        /// <summary>
        /// Gets or sets the collection of all GatherContent items, in case an import has been triggered from within a field.
        /// </summary>
        public IEnumerable<Item> GatherContentItems { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the existing sitefinity item, in case such item has been found for Sitefinity to recognize it.
        /// </summary>
        protected Guid ExistingItemId { get; set; }

        /// <summary>
        /// The type of the Sitefinity item that is being imported.
        /// </summary>
        public Type ItemSitefinityType { get; set; }

        /// <summary>
        /// The type information for the Sitefinity item, that can be retrieved from the GatherContent Connector.
        /// <see cref="ResourceHelper.GetGatherContentResourcesByProjectId(int)"/> or <see cref=" GatherContentConnector.Data.Services.GCConnectorService.GetGatherContentResourcesByProjectId(string)"/>
        /// </summary>
        public ContentTypeProxy SitefinityTypeInfo { get; set; }

        /// <summary>
        /// The previous log that is (or is being) used in this import.
        /// </summary>
        public ImportLog PreviousImportLog { get; set; }
        
        /// <summary>
        /// The current import log,  that is being used in the import.
        /// </summary>
        public ImportLog CurrentImportLog { get; set; }

        /// <summary>
        /// The parent import log. Filled when an avalanche import is taking place.
        /// </summary>
        public ImportLog ParentImportLog { get; set; }

        /// <summary>
        /// The Import Log manager used in this implementation to manage the import logs.
        /// </summary>
        public ImportLogManager LogManager { get; set; }

        /// <summary>
        /// The main Import routine for each simple item.
        /// </summary>
        /// <param name="gatherContentItem">The GatherContent item that is being imported.</param>
        /// <param name="gatherContentItems">All GatherContent items that are in import.</param>
        /// <param name="mapping">The mapping used in this import.</param>
        /// <param name="typeInfo">The type information from the GatherContent Connector.</param>
        public virtual void Import(Item gatherContentItem, IEnumerable<Item> gatherContentItems, GatherContentMapping mapping, ContentTypeProxy typeInfo, Guid importId)
        {
            try
            {
                PrepareItemForImport(gatherContentItem, gatherContentItems, mapping, typeInfo);

                var importingArgs = EventHubManager.RaiseItemImportingEvent(this);

                // A handler that cancels the importing event stops the field import and the final
                // save; the method then returns normally.
                if (importingArgs.Cancel == false)
                {
                    ImportItem();

                    this.Manager.SaveChanges();

                    return;
                }
            }
            catch (Exception ex)
            {
				try
                {
                    // This must be evaluated before any deletion, because it compares the item's
                    // current languages with those captured in PrepareItemForImport.
                    bool isNewLangAdded = IsAddedNewLanguageVersion(this.SitefinityItem, this.langsBeforeEdit);
                    if (this.ExistingItemId == Guid.Empty)
                    {
                        //Since this is new item we simply remove it in each case. Here we do not check for IHierarchicalItemInfo since all the implementation that use it only update one field and all other previous have succesfuly updated item.
                        this.Manager.DeleteItem(this.SitefinityItem);
                        this.Manager.SaveChanges();
                    }
                    else if (isNewLangAdded)
                    {
                        // if there is new language added because of this import delete this language.
                        Type existingType = this.SitefinityItem.GetType();
                        // The item may already be gone at this point; deleting a language of a
                        // missing item would raise a second error.
                        if (this.Manager.GetItemOrDefault(existingType, this.SitefinityItem.Id) != null)
                        {
                            // Only the thread's current culture is removed, which assumes the
                            // failed import wrote the new language under that culture.
                            var currentCulture = Thread.CurrentThread.CurrentCulture;
                            this.Manager.DeleteItem(this.SitefinityItem, currentCulture);
                            this.Manager.SaveChanges();
                        }
                    }
                    else
                    {
                        // Cancel import changes if there is any transactions.
                        this.Manager.CancelChanges();
                    }
                }
                catch (Exception ex2)
                {
                    // Both the import error and the cleanup error are logged, and the thrown
                    // exception carries their text only, not the original exceptions.
                    Log.Write(ex, ConfigurationPolicy.ErrorLog);
                    Log.Write(ex2, ConfigurationPolicy.ErrorLog);

                    StringBuilder errorBuilder = new StringBuilder();
                    errorBuilder.Append($"There was error while importing: {ex.Message} Inner Exception: {ex.InnerException} Stack Trace: {ex.StackTrace}");
                    errorBuilder.AppendLine();
                    errorBuilder.Append($"In addition the following error occured, while trying to clean up {ex2.Message} Inner Exception: {ex2.InnerException} Stack Trace: {ex2.StackTrace}");

                    throw new Exception(errorBuilder.ToString());
                }

                Log.Write(ex, ConfigurationPolicy.ErrorLog);
				
				// Callers receive a plain Exception whose message embeds the original message,
				// inner exception and stack trace.
				throw new Exception($"There was error while importing: {ex.Message} Inner Exception: {ex.InnerException} Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Prepares the item for import by setting the Current GatherContent and Sitefinity item, as well as creates and empty import log, in case it doesn't exist.
        /// </summary>
        /// <param name="gatherContentItem">The GatherContent item that will be imported.</param>
        /// <param name="gatherContentItems">All GatherContent items that are being imported.</param>
        /// <param name="mapping">The Mapping for this item.</param>
        /// <param name="sfTypeInfo">The type information for the component from the GatherContent connector.</param>
        protected virtual void PrepareItemForImport(Item gatherContentItem, IEnumerable<Item> gatherContentItems, GatherContentMapping mapping, ContentTypeProxy sfTypeInfo)
        {
            this.ItemSitefinityType = TypeResolutionService.ResolveType(mapping.SitefinityType);
            this.SitefinityTypeInfo = sfTypeInfo;
            this.GatherContentItem = gatherContentItem;
            this.GatherContentItems = gatherContentItems;

            this.Mapping = mapping;
            this.Manager = ManagerBase.GetMappedManager(mapping.SitefinityType, mapping.SitefinityProvider);

            // Getting existing Sitefinity Item, using the Log Manager and create empty log, if needed.
            var existingLog = this.LogManager.FindByTypeAndId(mapping.SitefinityType, gatherContentItem.Id);
            // The import log links a GatherContent item id to a Sitefinity id; no log means the
            // item is imported as new.
            this.ExistingItemId = existingLog != null ? existingLog.SitefinityId : Guid.Empty;
            // Importer properties persist between calls, so the previous item's languages must not
            // leak into this one.
            this.langsBeforeEdit = null; // reset the lang for each item.

            if (this.ExistingItemId != Guid.Empty)
            {
                try
                {
                    // A stale id can raise ItemNotFoundException, which is handled below by
                    // falling back to creating a new item.
                    var existingItem = this.Manager.GetItemOrDefault(this.ItemSitefinityType, this.ExistingItemId);

                    if (existingItem != null)
                    {
                        // CurrentImportLog must already be set by the caller, because it is
                        // dereferenced here without a null check.
                        this.CurrentImportLog.SitefinityId = ((IDataItem)existingItem).Id;
                        this.langsBeforeEdit = ((ILocalizable)existingItem).AvailableLanguages;

                        // A master item is checked out and the checked-out copy is what gets
                        // edited. A non-lifecycle item is edited directly.
                        if (existingItem is ILifecycleDataItem
                            && ((ILifecycleDataItem)existingItem).Status == ContentLifecycleStatus.Master)
                        {
                            ILifecycleManager lifecycleMngr = (ILifecycleManager)this.Manager;
                            this.SitefinityItem = lifecycleMngr.Lifecycle.CheckOut((ILifecycleDataItem)existingItem);
                        }
                        else if (!(existingItem is ILifecycleDataItem))
                        {
                            this.SitefinityItem = (IDataItem)existingItem;
                        }

                        // Persists the check-out before any field is changed.
                        this.Manager.SaveChanges();

                    }
                }
                catch (Telerik.Sitefinity.SitefinityExceptions.ItemNotFoundException)
                {
                    this.SitefinityItem = null;
                }
            }

            // Reached when no log existed, the logged item was deleted, or the item was not
            // resolved above. ExistingItemId is cleared so the later steps treat the item as new:
            // they check it out and in, default it to Draft, and delete it completely on failure.
            if (this.SitefinityItem == null)
            {
                this.ExistingItemId = Guid.Empty;
                this.SitefinityItem = (IDataItem)this.Manager.CreateItem(this.ItemSitefinityType);
                // Languages are captured right after creation. Any language written by this import
                // therefore counts as newly added.
                this.langsBeforeEdit = ((ILocalizable)this.SitefinityItem).AvailableLanguages;

                this.CurrentImportLog.SitefinityId = this.SitefinityItem.Id;
                // Saves the log's new Sitefinity id before the fields are imported.
                this.LogManager.SaveChanges();
            }
        }

        /// <summary>
        /// This method goes through all of the mapped fields from the main mapping and applies the according transformations for each one of them,
        /// before setting it into the Sitefinity item.
        /// </summary>
        protected virtual void ImportItem()
        {
            // Items that are not dynamic field containers are not imported at all, but Import
            // still saves the manager.
            if (this.SitefinityItem != null && this.SitefinityItem is IDynamicFieldsContainer)
            {
                // Fields are set first. PrepareItemForSave then fills empty localized fields,
                // applies the default Draft status and checks in existing items. Only after the
                // save do the new-item check-out/check-in and the mapped workflow status follow,
                // because the workflow status needs a checked-in item.
                SetItemFields();
                PrepareItemForSave();

                this.Manager.SaveChanges();
                LanguageDataCheckOutCheckIn();
                ApplyWorkflowStatus();

                this.Manager.SaveChanges();
            }
        }

        protected virtual void LanguageDataCheckOutCheckIn()
        {
            // New lifecycle items get one check-out/check-in cycle here. Existing items were
            // already checked in by CheckInEditedItem.
            if (this.ExistingItemId == Guid.Empty && this.Manager is ILifecycleManager && this.SitefinityItem is ILifecycleDataItem)
            {
                var lifecycleMngr = (ILifecycleManager)this.Manager;
                var itemCheckedOut = lifecycleMngr.Lifecycle.CheckOut(this.SitefinityItem as ILifecycleDataItem);
                this.SitefinityItem = lifecycleMngr.Lifecycle.CheckIn(itemCheckedOut, checkinFromBackend: true);
                this.Manager.SaveChanges();
            }
        }

        /// <summary>
        /// The sets of all of the fields for a specific Sitefinity item.
        /// </summary>
        protected virtual void SetItemFields()
        {
            IDynamicFieldsContainer sitefinityDynamicItem = (IDynamicFieldsContainer)this.SitefinityItem;
            var textFields = new List<string>();

            this.Mapping.Mappings.Values.ToList().ForEach(sfMap =>
            {
                // Mapped fields that are missing from the type information are skipped silently.
                ContentTypeField sfFieldTypeInfo = SitefinityTypeInfo.Fields.FirstOrDefault(f => f.Identifier == sfMap.SitefinityFieldName);

                //If filed is inactive or is not Sitefinity managed from current context do not map it.
                if (sfFieldTypeInfo == null)
                {
                    return; //return from lembda expression
                }

                IGCPropertyTransformer transformer = CreateTransformerForType(sfFieldTypeInfo.SitefinityType, sfFieldTypeInfo.ClrType, sfMap.Transformer);

                // Without a transformer, the field is skipped and no resolved event is raised for
                // it.
                if (transformer == null)
                {
                    return; //return from lembda expression
                }

                object[] convertedValue = null;

                // A handler can cancel this event to skip setting the field. The resolved event
                // below still fires, with a null value.
                var resolvingArgs = EventHubManager.RaisePropertyResolvingEvent(this, transformer, sfFieldTypeInfo.Identifier);

                if (resolvingArgs.Cancel == false)
                {

                    try
                    {
                        // The result is dispatched below by exact transformer type, not by
                        // assignability, so a subclass of any listed transformer matches no branch
                        // and its value is never written to the item.
                        convertedValue = transformer.Transform(this.GatherContentItem, sfMap.GatherContentFieldId, sfFieldTypeInfo);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex, ConfigurationPolicy.ErrorLog);

                        throw new Exception(String.Format("Error importing field '{0}' to '{1}'. Please check that the field exists in GatherContent and Sitefinity. Error message was: {2}.", sfMap.GatherContentFieldFriendlyName, sfMap.SitefinityFieldName, ex.Message), ex);
                    }

                    //Prepare custom transformation for techical fields.
                    if (typeof(LongTextTransformer) == transformer.GetType() || typeof(ShortTextTransformer) == transformer.GetType())
                    {
                        SetTextProperty(sitefinityDynamicItem, textFields, sfMap, sfFieldTypeInfo, convertedValue);
                    }

                    else if (typeof(NumberTransformer) == transformer.GetType() || typeof(BooleanTransformer) == transformer.GetType() || typeof(DateTimeTransformer) == transformer.GetType())
                    {
                        // An empty result sets the field to null, which clears it.
                        sitefinityDynamicItem.SetValue(sfMap.SitefinityFieldName, convertedValue.Length > 0 ? convertedValue[0] : null);
                    }
                    else if (typeof(RelatedMediaTransformer) == transformer.GetType())
                    {
                        this.AddOrUpdateRelatedMedia(sfFieldTypeInfo, convertedValue);
                    }
                    else if (typeof(ClassificationTransformer) == transformer.GetType())
                    {
                        this.SetClassificationProperty(sfMap.GatherContentFieldId, sfFieldTypeInfo, convertedValue);
                    }
                    else if (typeof(ChoicesTransformer) == transformer.GetType())
                    {
                        // An empty choice result leaves the field unchanged, unlike the number,
                        // boolean and date branch above.
                        if (convertedValue.Length > 0)
                        {

                            SetChoiceField(sitefinityDynamicItem, sfMap.SitefinityFieldName, sfFieldTypeInfo, convertedValue);
                        }
                    }
                }

                //Use this method always so it cleans processing counts, not only when there are event subscribers
                EventHubManager.RaisePropertyResolvedEvent(this, transformer, sfFieldTypeInfo.Identifier, convertedValue);
            });

            //This is necessary since `Content` field is mapped to `UrlName` field
            if (sitefinityDynamicItem is IHasTitle)
            {
                // The URL name is the lowercased title with every run of disallowed characters
                // replaced by one hyphen. For example, "Hello World & More" becomes
                // "hello-world-more".
                var title = ((IHasTitle)sitefinityDynamicItem).GetTitle();
                if (sitefinityDynamicItem is ILocatable)
                    sitefinityDynamicItem.SetValue("UrlName", new Lstring(Regex.Replace(title.ToLower(), @"[^\w\-\!\$\'\(\)\=\@\d_]+", "-")));
            }

            this.alreadySetTextFields = textFields;
        }

        /// <summary>
        /// Sets choices field.
        /// </summary>
        /// <param name="sitefinityDynamicItem"></param>
        /// <param name="sitefinityFieldName"></param>
        /// <param name="sfFieldTypeInfo"></param>
        /// <param name="value"></param>
        protected virtual void SetChoiceField(IDynamicFieldsContainer sitefinityDynamicItem, string sitefinityFieldName, ContentTypeField sfFieldTypeInfo, object[] value)
        {
            // Transfer single choice.
            if (sfFieldTypeInfo.ClrType == typeof(string).FullName)
            {
                // A single-choice field takes only the first value. Fields whose CLR type is
                // neither string nor string[] are left unset.
                sitefinityDynamicItem.SetValue(sitefinityFieldName, value[0]);
            }
            // Transfer milti-choice.
            else if (sfFieldTypeInfo.ClrType == typeof(string[]).FullName)
            {
                sitefinityDynamicItem.SetValue(sitefinityFieldName, value.Select(v => v.ToString()).ToArray());
            }
        }

        /// <summary>
        /// Sets classification of the imported item.
        /// </summary>
        /// <param name="gatherContentFieldId"></param>
        /// <param name="sfFieldTypeInfo"></param>
        /// <param name="value"></param>
        protected virtual void SetClassificationProperty(string gatherContentFieldId, ContentTypeField sfFieldTypeInfo, object[] value)
        {
            // The item must implement IOrganizable, otherwise this cast throws.
            var sfItemAsOrganizable = (IOrganizable)this.SitefinityItem;

            // check existing - compare with stored values from the last import!
            if (this.ExistingItemId != Guid.Empty)
            {
                // Taxa logged by an earlier import of this same GatherContent field are removed
                // and archived first, so a re-import replaces the field's taxa instead of
                // accumulating them. New items have no such logs.
                var existingTaxa = this.LogManager.GetImportLogs()
                    .Where(il => il.SitefinityType == sfFieldTypeInfo.SitefinityType &&
                                 il.SitefinityParentId == this.CurrentImportLog.SitefinityId &&
                                 il.GatherContentFieldName == gatherContentFieldId &&
                                 !il.IsArchived)
                    .ToList();

                existingTaxa.ForEach(importLog =>
                {
                    if (sfItemAsOrganizable.Organizer.TaxonExists(sfFieldTypeInfo.Identifier, importLog.SitefinityId))
                    {
                        sfItemAsOrganizable.Organizer.RemoveTaxa(sfFieldTypeInfo.Identifier, importLog.SitefinityId);
                    }

                    // The log is archived even when the taxon was already gone from the item, so
                    // it is never processed again.
                    importLog.IsArchived = true;
                });
            }

            value.ToList().ForEach(val =>
            {
                var taxon = (Taxon)val;

                // Taxa already on the item, such as ones added by hand, are neither added again
                // nor logged, so a later re-import will not remove them.
                if (!sfItemAsOrganizable.Organizer.TaxonExists(sfFieldTypeInfo.Identifier, taxon.Id))
                {
                    sfItemAsOrganizable.Organizer.AddTaxa(sfFieldTypeInfo.Identifier, taxon.Id);

                    // create log only for imported taxa.
                    this.LogManager.CreateLogForClassificationsImport(
                                                this.CurrentImportLog,
                                                sfFieldTypeInfo,
                                                taxon.Title,
                                                gatherContentFieldId,
                                                taxon.Id,
                                                this.CurrentImportLog.SitefinityId
                                           );
                }
            });
        }

        /// <summary>
        /// Special processing method to correctly sets technical text fields.
        /// </summary>
        /// <param name="sitefinityDynamicItem">The Sitefinity item which is currently imported.</param>
        /// <param name="textFields">List of all previously processed fields which setted the same technical text fields.</param>
        /// <param name="sfMap">Mapping for the current field.</param>
        /// <param name="sfFieldTypeInfo">The information for the Sitefinity field, which this field is mapped to.</param>
        /// <param name="value">Value from the fields transfomration.</param>
        protected virtual void SetTextProperty(IDynamicFieldsContainer sitefinityDynamicItem, List<string> textFields, GatherContentMappingElement sfMap, ContentTypeField sfFieldTypeInfo, object[] value)
        {
            // Only the first transformed value is used.
            object resultedValue = value[0];

            // A second mapping that targets the same Sitefinity text field appends rather than
            // overwrites. For example, "Intro" followed by "Body" becomes "Intro", a newline, then
            // "Body".
            if (textFields.Contains(sfMap.SitefinityFieldName))
            {
                resultedValue = $"{sitefinityDynamicItem.GetValue(sfMap.SitefinityFieldName).ToString()}{Environment.NewLine}{resultedValue.ToString()}";

                // Only an appended value is rewrapped in Lstring for localizable fields; a first
                // value is set exactly as the transformer returned it.
                if (sfFieldTypeInfo.ClrType == typeof(Lstring).FullName || sfFieldTypeInfo.IsLocalizable)
                {
                    resultedValue = new Lstring(resultedValue.ToString());
                }
            }

            sitefinityDynamicItem.SetValue(sfMap.SitefinityFieldName, resultedValue);

            // Recording the field here makes later mappings append to it, and makes
            // ApplyEmptyStringToEmptyFields leave it alone.
            textFields.Add(sfMap.SitefinityFieldName);
        }

        /// <summary>
        /// Method which is called before item is saved, inside the <see cref="ImportItem"/>. It calls the method which forces Sitefinity to set all of the localizable fields which has not been provided a localized value from the GatherContent item - this is mostly done since search field importer forces all of the fields to be of type Lstring. 
        /// </summary>
        protected virtual void PrepareItemForSave()
        {
            // These run in this order before the save. Empty fields and the Draft status are set
            // while the item is still checked out, so the check-in includes them.
            this.InitEmptyTextFields();
            this.ApplyDefaultWorkflowStatus();
            this.CheckInEditedItem();
        }

        /// <summary>
        /// If the item review state is set to checked-out, checks it in for the imported item. The check-in has to take place before the workflow is set, because the 
        /// workflow method must be applied to the live version.
        /// </summary>
        protected virtual void CheckInEditedItem()
        {
            if (this.ExistingItemId != Guid.Empty && this.Manager is ILifecycleManager && this.SitefinityItem is ILifecycleDataItem)
            {
                var lifecycleMngr = (ILifecycleManager)this.Manager;
                // The checked-in result replaces SitefinityItem, so every following step works on
                // the checked-in version instead of the checked-out copy.
                this.SitefinityItem = lifecycleMngr.Lifecycle.CheckIn(this.SitefinityItem as ILifecycleDataItem, null, true);
            }
        }

        /// <summary>
        /// The method which applies the default workflow status, to the items of the type that has workflow, so by default items remain in the
        /// "Draft" workflow state.
        /// </summary>
        protected virtual void ApplyDefaultWorkflowStatus()
        {
            if (this.SitefinityItem is IApprovalWorkflowItem)
            {
                bool isNewLangAdded = this.IsAddedNewLanguageVersion(this.SitefinityItem, langsBeforeEdit);
                // Only new items or new language versions are forced to Draft. A plain re-import
                // keeps its status until ApplyWorkflowStatus runs.
                if (this.ExistingItemId == Guid.Empty || isNewLangAdded)
                {
                    var sfWFItem = (IApprovalWorkflowItem)this.SitefinityItem;
                    string appName = this.Manager.Provider.ApplicationName;
                    sfWFItem.SetWorkflowStatus(appName, "Draft");
                }
            }
        }

        /// <summary>
        /// Initializes all of the text fields, which have no assigned localized values from the GatherContent item. That is done since Sitefinity forces all fields to be initialized in case of translations going on.
        /// </summary>
        protected virtual void InitEmptyTextFields()
        {
            // Call the method which handles non-existing proeprties if the linguistic version is added.
            bool isNewLangAdded = this.IsAddedNewLanguageVersion(this.SitefinityItem, langsBeforeEdit);
            if (isNewLangAdded)
            {
                this.ApplyEmptyStringToEmptyFields((IDynamicFieldsContainer)this.SitefinityItem, this.alreadySetTextFields, this.SitefinityTypeInfo);
            }
        }

        /// <summary>
        /// Method that adds or updates relations for a given Sitefinity item and mapped element.
        /// </summary>
        /// <param name="sfFieldTypeInfo"></param>
        /// <param name="value"></param>
        protected virtual void AddOrUpdateRelatedMedia(ContentTypeField sfFieldTypeInfo, object[] value)
        {
            // If several mappings target the same Sitefinity field, the first one's GatherContent
            // field id is used for every relation log of that field.
            var gatherContentFieldId = this.Mapping.Mappings.Values.FirstOrDefault(v => v.SitefinityFieldName == sfFieldTypeInfo.Identifier).GatherContentFieldId;

            // Old relations must be removed before the new ones are created, so the field ends up
            // holding only the media from this import.
            this.DeleteExistingRelations(sfFieldTypeInfo, gatherContentFieldId, sfFieldTypeInfo.Identifier);
            this.CreateRelations(value, sfFieldTypeInfo, gatherContentFieldId, sfFieldTypeInfo.Identifier);
        }

        /// <summary>
        /// Create new relations.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="sfFieldTypeInfo"></param>
        /// <param name="gatherContentFieldName"></param>
        /// <param name="sitefinityFieldName"></param>
        protected virtual void CreateRelations(object[] value, ContentTypeField sfFieldTypeInfo, string gatherContentFieldName, string sitefinityFieldName)
        {
            var sfItem = this.SitefinityItem;

            value.ToList().ForEach(val =>
            {
                var media = (KeyValuePair<File, object>)val;
                
                sfItem.CreateRelation((IDataItem)media.Value, sitefinityFieldName);
                // Each relation is saved before its log is written.
                this.Manager.SaveChanges();

                this.LogManager.CreateLogForMediaImport(
                                                this.CurrentImportLog,
                                                sfFieldTypeInfo,
                                                media.Key,
                                                gatherContentFieldName,
                                                ((IDataItem)media.Value).Id,
                                                this.CurrentImportLog.SitefinityId);
            });
        }

        /// <summary>
        /// Deletes existing relations.
        /// </summary>
        /// <param name="sfFieldTypeInfo"></param>
        /// <param name="gatherContentFieldName"></param>
        /// <param name="sitefinityFieldName"></param>
        protected virtual void DeleteExistingRelations(ContentTypeField sfFieldTypeInfo, string gatherContentFieldName, string sitefinityFieldName)
        {
            var sfItem = this.SitefinityItem;
            // The libraries provider name is what identifies the related media when a relation is
            // deleted.
            var libMngr = LibrariesManager.GetManager(Utilities.CheckSourceProvider(sfFieldTypeInfo.Provider));

            if (ExistingItemId != Guid.Empty)
            {
                this.LogManager.GetImportLogs()
                    .Where(il => il.SitefinityType == sfFieldTypeInfo.SitefinityType &&
                                 il.SitefinityParentId == this.CurrentImportLog.SitefinityId &&
                                 il.GatherContentFieldName == gatherContentFieldName &&
                                 !il.IsArchived)
                    .ToList()
                    .ForEach(importLog =>
                    {
                        sfItem.DeleteRelation(importLog.SitefinityId, libMngr.Provider.Name, sfFieldTypeInfo.ClrType, sitefinityFieldName);
                        this.Manager.SaveChanges();
                        // Archived logs are excluded by the filter above, so the next re-import
                        // does not try to delete this relation again.
                        importLog.IsArchived = true;
                    });
            }
        }

        /// <summary>
        /// The method which dynamically creates type of IGCPropertyTransformer according to the field type. The types are configured in the Telerik Dynamic web.config
        /// <see cref="GatherContentPropertyTransformerMapping"/> and <seealso cref="GatherContentConfig.PropertyTransformerMappings"/>
        /// </summary>
        /// <param name="fieldTypeName">The type name of the ContentTypeField <see cref="ContentTypeField.SitefinityType"/></param>
        /// <param name="clrType">The CLR type name of the ContentTypeField <see cref="ContentTypeField.ClrType"/></param>
        /// <param name="explicitTransformerType">An explicet IGCPropertyTransformer type name that should be used for resolving instead of the one found in a lookup with the <param ref="clrType">The CLT type of the Sitefinity field</param> </param>
        /// <returns></returns>
        public virtual IGCPropertyTransformer CreateTransformerForType(string fieldTypeName, string clrType, string explicitTransformerType = null)
        {
            string transType = null;

            // If specific transformer type name is defined explicetly this will be used instead of the one in standard configuration.
            if (explicitTransformerType != null)
            {
                // An explicit transformer from the mapping overrides the configuration.
                transType = explicitTransformerType;
            }
            else
            {
                var config = Config.Get<GatherContentConfig>();

                // First try find mapping by type name for exmaple "field_rate:Friendly_bevr", if not found by clr type name.
                var propTransMap = config.PropertyTransformerMappings[fieldTypeName] ?? config.PropertyTransformerMappings[clrType];

                transType = propTransMap?.PropertyTypeName;
            }

            if (transType != null)
            {
                Type fieldTransformerType = TypeResolutionService.ResolveType(transType);
                // A new instance is created for every field, so the transformer type needs a
                // public parameterless constructor.
                return (IGCPropertyTransformer)Activator.CreateInstance(fieldTransformerType);
            }

            // A null result makes SetItemFields skip the field.
            return null;
        }

        /// <summary>
        /// Applies empty localized string in case default fields with Lstring type has not been used during the mapping,
        /// and so, some of the fields has remained empty.
        /// </summary>
        /// <param name="sfItem">The Sitefinity item that is being imported.</param>
        /// <param name="alreadySetFields">The fields that have been set in the current saving process.</param>
        /// <param name="typeInfo">The information about the type that is being imported <see cref="ContentTypeProxy"/>.</param>
        protected virtual void ApplyEmptyStringToEmptyFields(IDynamicFieldsContainer sfItem, List<string> alreadySetFields, ContentTypeProxy typeInfo)
        {
            // Only localizable fields that were not set during this import are considered.
            var localizableFieldsToSet = typeInfo.Fields.Where(f => (f.ClrType == typeof(Lstring).FullName || f.IsLocalizable) && !alreadySetFields.Contains(f.Identifier)).ToList();
            localizableFieldsToSet.ForEach(f =>
            {

                // Fields that already have a value are left unchanged.
                if (sfItem.GetString(f.Identifier, false).ToString() == string.Empty)
                {
                    sfItem.SetString(f.Identifier, new Lstring(String.Empty));
                }
            });
        }

        /// <summary>
        /// Applied the Workflow Status (after the item has been checked in) based on the GatherContent mapping.
        /// </summary>
        protected virtual void ApplyWorkflowStatus()
        {
            //Apply only when item type is workflow type
            if (!(this.SitefinityItem is IApprovalWorkflowItem)) return;

            // if is new import
            bool isNewImport = this.ExistingItemId == Guid.Empty;
            //if new lang is added
            bool isNewLangAdded = !isNewImport && this.IsAddedNewLanguageVersion(this.SitefinityItem, langsBeforeEdit);

            IDynamicFieldsContainer item = (IDynamicFieldsContainer)this.SitefinityItem;
            // Status mappings are keyed by the GatherContent status id as a string; an unmapped
            // status yields null.
            var statusMapping = this.Mapping.StatusesMappings[this.GatherContentItem.Status.Id.ToString()];

            //Always have in mind that the default workflow status which has been applied after each import of item was `Draft`
            var lifecycleMngr = (ILifecycleManager)this.Manager;

            // Without a status mapping, only a re-imported item whose workflow status is already
            // Published is published again, so the changes go live. Every other item keeps its
            // current status.
            if (statusMapping != null)
            {
                switch (statusMapping.SitefinityStatus)
                {
                    case "Published":
                        //Enforces item to be in `Live` version as drafted or in any other workflow state
                        lifecycleMngr.Lifecycle.Publish((ILifecycleDataItem)item);
                        //If the workflow status applied `Unpublish` again to `Published` this will guaranty that locks it in drafted mode
                        ((IApprovalWorkflowItem)item).SetWorkflowStatus(lifecycleMngr.Provider.ApplicationName, "Published");
                        break;
                    case "Unpublished":
                        //To get item in `Live` version in order to call unpublish
                        var liveItem = lifecycleMngr.Lifecycle.GetLive((ILifecycleDataItem)item);

                        // Unpublishing requires a live version. The exception is caught by Import,
                        // which rolls back the item.
                        if (liveItem == null)
                        {
                            throw new SystemException("Cannot unpublish the item that is not published");
                        }

                        lifecycleMngr.Lifecycle.Unpublish(liveItem);
                        ((IApprovalWorkflowItem)item).SetWorkflowStatus(lifecycleMngr.Provider.ApplicationName, "Unpublished");
                        break;
                    case "Draft":
                        // New items and new language versions already received Draft in
                        // ApplyDefaultWorkflowStatus.
                        if (!isNewImport && !isNewLangAdded) //a new item or language version is already drafted
                        {
                            //After reimport always set to drafted. This will also lock unpublished item.
                            ((IApprovalWorkflowItem)item).SetWorkflowStatus(lifecycleMngr.Provider.ApplicationName, "Draft");
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (
                this.SitefinityItem is ILifecycleDataItem
                && item is IApprovalWorkflowItem
                && !isNewImport
                && !isNewLangAdded
                && ((IApprovalWorkflowItem)item).GetWorkflowItemStatus() == "Published" //publish again if previous was published
            )
            {
                //Enforces item to be in `Live` version as drafted or in any other workflow state
                lifecycleMngr.Lifecycle.Publish((ILifecycleDataItem)item);
            }
        }

        /// <summary>
        /// Determines whether new lang has been added - used to determine whether to remove item in case of an error.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="langsBeforeEdit"></param>
        /// <returns></returns>
        protected virtual bool IsAddedNewLanguageVersion(object item, string[] langsBeforeEdit)
        {
            // Null means no languages were captured for this item, and this case is treated as "no
            // new language".
            if (langsBeforeEdit == null) return false;

            if (item is ILocalizable)
            {
                var localizableItem = (ILocalizable)item;

                foreach (var langItem in localizableItem.AvailableLanguages)
                {
                    // Any language that is present now but was absent before counts as added. For
                    // example, before {"en"} and now {"en", "de"} gives true. A removed language
                    // does not count.
                    if (Array.Exists(langsBeforeEdit, elem => elem == langItem) == false)
                        return true;
                }
            }
            else
                throw new ArgumentException("Item type is not localizable");
            return false;
        }

        /// <summary>
        /// The fields of the content type of the importer that is of the given Sitefinity type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual ContentTypeField[] GetFields(Type type)
        {
            // This throws InvalidOperationException when no content type has this full type name.
            return this.GetContentTypes().First(t => t.FullTypeName == type.FullName).Fields.ToArray();
        }

    }
}
