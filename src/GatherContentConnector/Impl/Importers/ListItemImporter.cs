/*
 * Describes Sitefinity list items to the importer and attaches each imported item to its parent
 * list before it is saved. GetContentTypes offers one "List Items" type, and only when the Lists
 * module is installed. Its field list is built from the ListItem CLR properties, followed by any
 * meta fields not already listed. At save time PrepareItemForSave runs four steps in a fixed
 * order, with SetParent third. SetParent takes the list id from the mapping, or from the parent
 * import log in a hierarchical import.
 */
namespace GatherContentConnector.Impl.Importers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using Telerik.Sitefinity.Abstractions;
    using Telerik.Sitefinity.DynamicModules.Builder.Model;
    using Telerik.Sitefinity.DynamicModules.Model;
    using Telerik.Sitefinity.GenericContent.Model;
    using Telerik.Sitefinity.Lifecycle;
    using Telerik.Sitefinity.Localization;
    using Telerik.Sitefinity.Modules.Lists;
    using Telerik.Sitefinity.Modules.Taxonomies;
    using Telerik.Sitefinity.Taxonomies;
    using Telerik.Sitefinity.Taxonomies.Model;
    using Web.Services.Model;

    public class ListItemImporter : GeneralContentGCImporter
    {
        #region Overrides
        public override ContentTypeProxy[] GetContentTypes()
        {
            // When the Lists module is absent, callers get an empty array and so no list item type
            // to offer at all.
            bool isInstalled = Utilities.IsModuleInstalled(typeof(Telerik.Sitefinity.Modules.Lists.ListsModule).FullName);

            if (!isInstalled)
            {
                return new ContentTypeProxy[] { };
            }

            var typesCollection = new List<ContentTypeProxy>
            {
                new ContentTypeProxy
                {
                    FriendlyName = "List Items",
                    FullTypeName = typeof(Telerik.Sitefinity.Lists.Model.ListItem).FullName,
                    ImporterName = typeof(ListItemImporter).FullName,
                    Category = "Static Content",
                    Fields = GetFieldsForListItems(),
                    HasParent = true
                }
            };

            return typesCollection.ToArray();
        }

        protected override void PrepareItemForSave()
        {
            this.InitEmptyTextFields();
            this.ApplyDefaultWorkflowStatus();
            // The parent is assigned after the two earlier steps and before CheckInEditedItem, so
            // the item carries its list when it is checked in.
            this.SetParent();
            this.CheckInEditedItem();
        }

        protected virtual void SetParent()
        {
            try
            {
                // A null or malformed ParentId makes the Guid constructor throw; the catch below
                // logs it and rethrows it as a plain Exception.
                var parentId = new Guid(this.Mapping.ParentId);

                // In a hierarchical import the parent log's SitefinityId replaces the mapped id.
                // The mapped value is still parsed first, so a malformed mapping fails even here.
                if (this.IsHierarchicalImport && this.ParentImportLog != null)
                {
                    parentId = this.ParentImportLog.SitefinityId;
                }

                // An empty id means no list was chosen; the ArgumentException raised here is
                // wrapped by the catch below like any other failure.
                if (parentId == Guid.Empty)
                {
                    throw new ArgumentException("You should have at least one created List then select it in the mapping.");
                }

                // An ItemNotFoundException raised while looking up the list gets its own handling
                // below.
                var list = (this.Manager as ListsManager).GetList(parentId);
                (this.SitefinityItem as Telerik.Sitefinity.Lists.Model.ListItem).Parent = list;
            }
            catch (Exception ex)
            {
                // A missing list is logged and rethrown as a new ItemNotFoundException whose
                // message names the mapped ParentId, even when the id came from the parent import
                // log.
                if (ex is Telerik.Sitefinity.SitefinityExceptions.ItemNotFoundException)
                {
                    Log.Write(string.Format("List with Id '{0}' not found!", this.Mapping.ParentId), Telerik.Sitefinity.Abstractions.ConfigurationPolicy.ErrorLog);
                    throw new Telerik.Sitefinity.SitefinityExceptions.ItemNotFoundException(string.Format("List with Id '{0}' not found!", this.Mapping.ParentId));
                }

                // Every other failure is logged in full and rethrown as a plain Exception whose
                // message embeds the original message, stack trace and inner exception.
                Log.Write(ex, Telerik.Sitefinity.Abstractions.ConfigurationPolicy.ErrorLog);
                throw new Exception(string.Format("There was error while setting List Parent. Error message was: {0}, StackTrace: {1}, Inner Exception: {2}.", ex.Message, ex.StackTrace, ex.InnerException));
            }
        }

        //Fields methods
        private List<ContentTypeField> GetFieldsForListItems()
        {
            var fieldsToReturn = new List<ContentTypeField>();

            var properties = Utilities.GetClrProperties(typeof(Telerik.Sitefinity.Lists.Model.ListItem));

            properties.ToList().ForEach(property =>
            {
                // Settings are looked up by this.GetType(), so a subclass gets its own hide, name,
                // order, category and info settings.
                if (Utilities.ShouldHideProperty(property.Name, this.GetType()))
                    return;

                var friendlyName = Utilities.PropertyFriendlyNameOrDefault(property, this.GetType());

                var index = Utilities.PropertyOrdinalOrDefault(property, this.GetType());

                fieldsToReturn.Add
                    (
                    new ContentTypeField
                    {
                        ClrType = Utilities.GetPropertyType(property),
                        FriendlyName = friendlyName,
                        SitefinityType = Utilities.GetFriendlyType(property),
                        Category = Utilities.PropertyCategoryOrDefault(property, this.GetType()),
                        Index = index,
                        Identifier = property.Name,
                        FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(property, this.GetType())
                    }
                    );
            });

            // Meta fields are added after the CLR properties. One whose identifier matches an
            // entry already added, or that is hidden for this type, is skipped, so on a name clash
            // the CLR property entry wins.
            var metaFields = Utilities.GetMetaFields(typeof(Telerik.Sitefinity.Lists.Model.ListItem));

            metaFields.ToList().ForEach(field => {
                if (fieldsToReturn.Any(f => f.Identifier == field.Identifier) ||
                Utilities.ShouldHideProperty(field.Identifier, this.GetType()))
                    return;

                var category = Utilities.PropertyCategoryOrDefault(field, this.GetType());
                var friendly = Utilities.PropertyFriendlyNameOrDefault(field, this.GetType());
                var ordinal = Utilities.PropertyOrdinalOrDefault(field, this.GetType());

                // Meta field objects are changed in place, getting their name, category, index and
                // info message the same way CLR properties do.
                field.FriendlyName = friendly;
                field.Category = category;
                field.Index = ordinal;
                field.FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(field, this.GetType());

                fieldsToReturn.Add(field);
            });

            return fieldsToReturn;
        }
        #endregion
    }
}
