using System;
using System.Collections.Generic;
using System.Linq;
using GatherContentConnector.Web.Services.Model;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.DynamicModules.Builder;
using Telerik.Sitefinity.DynamicModules.Model;
using Telerik.Sitefinity.Utilities.TypeConverters;

namespace GatherContentConnector.Impl.Importers
{
    /// <summary>
    /// Imports GatherContent items as items of the dynamic-module types that the module builder holds.
    /// </summary>
    public class DynamicContentImporter : GeneralContentGCImporter
    {
        #region Overrides

        /// <summary>
        /// One content type per dynamic-module type, with the fields of its metadata.
        /// </summary>
        /// <returns>The Sitefinity types available for the importer</returns>
        public override ContentTypeProxy[] GetContentTypes()
        {
            // One type is offered for every type the module builder holds, with no check that its
            // module is installed. ContentTypeManager filters these.
            return ModuleBuilderManager.GetManager().Provider.GetDynamicModuleTypes().ToList()
                .Select(moduleType =>
                {
                    // The full name is the namespace and the type name joined by a dot. For
                    // example "N.S" and "Item" give "N.S.Item", which must resolve through
                    // TypeResolutionService.
                    var fullTypeName = string.Format("{0}.{1}", moduleType.TypeNamespace, moduleType.TypeName);

                    // HasParent is true only for child types, meaning those with a
                    // ParentModuleTypeId.
                    return new ContentTypeProxy
                    {
                        FriendlyName = moduleType.DisplayName,
                        FullTypeName = fullTypeName,
                        ImporterName = typeof(DynamicContentImporter).FullName,
                        Category = "Dynamic Content",
                        Fields = this.GetFieldsForType(TypeResolutionService.ResolveType(fullTypeName)),
                        HasParent = moduleType.ParentModuleTypeId != Guid.Empty
                    };
                })
                .ToArray();
        }

        /// <summary>
        /// Prepares item for save
        /// </summary>
        protected override void PrepareItemForSave()
        {
            this.InitEmptyTextFields();
            this.ApplyDefaultWorkflowStatus();
            this.SetParent();
            this.CheckInEditedItem();
        }

        /// <summary>
        /// Sets the parent of an item of a child type: the item selected in the mapping, or the imported parent in a hierarchy import.
        /// </summary>
        /// <exception cref="ArgumentException">You should have at least one created parent item then select it in the mapping.</exception>
        protected virtual void SetParent()
        {
            var moduleType = Utilities.GetDynamicModuleType(this.ItemSitefinityType);
            // Top-level types, and types with no module-builder record, have no parent to set.
            if (moduleType == null || moduleType.ParentModuleTypeId == Guid.Empty)
            {
                return;
            }

            try
            {
                var parentId = new Guid(this.Mapping.ParentId);

                // In a hierarchical import the id from the parent's import log overrides the
                // mapping. The mapping's ParentId is still parsed first, so a malformed value
                // throws even then.
                if (this.IsHierarchicalImport && this.ParentImportLog != null)
                {
                    parentId = this.ParentImportLog.SitefinityId;
                }

                if (parentId == Guid.Empty)
                {
                    throw new ArgumentException("You should have at least one created parent item then select it in the mapping.");
                }

                // First throws if the parent type is not among the module-builder types. That
                // error is wrapped below like the others.
                var parentType = ModuleBuilderManager.GetManager().Provider.GetDynamicModuleTypes().First(t => t.Id == moduleType.ParentModuleTypeId);
                var item = (DynamicContent)this.SitefinityItem;
                item.SystemParentId = parentId;
                // SystemParentType takes the same namespace-dot-name form that GetContentTypes
                // uses.
                item.SystemParentType = string.Format("{0}.{1}", parentType.TypeNamespace, parentType.TypeName);
            }
            catch (Exception ex)
            {
                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                throw new Exception(string.Format("There was error while setting the parent item. Error message was: {0}, StackTrace: {1}, Inner Exception: {2}.", ex.Message, ex.StackTrace, ex.InnerException));
            }
        }

        //Fields methods
        private List<ContentTypeField> GetFieldsForType(Type dynamicType)
        {
            var fieldsToReturn = new List<ContentTypeField>();

            // Only meta fields are listed, with no CLR properties and no sorting, so the
            // meta-field order is kept.
            Utilities.GetMetaFields(dynamicType).ForEach(field =>
            {
                if (Utilities.ShouldHideProperty(field.Identifier, this.GetType()))
                    return;

                field.FriendlyName = Utilities.PropertyFriendlyNameOrDefault(field, this.GetType());
                field.Category = Utilities.PropertyCategoryOrDefault(field, this.GetType());
                field.Index = Utilities.PropertyOrdinalOrDefault(field, this.GetType());
                field.FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(field, this.GetType());

                fieldsToReturn.Add(field);
            });

            return fieldsToReturn;
        }
        #endregion
    }
}
