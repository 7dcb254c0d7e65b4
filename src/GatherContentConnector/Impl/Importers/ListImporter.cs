namespace GatherContentConnector.Impl.Importers
{
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.Sitefinity.Lists.Model;
    using Telerik.Sitefinity.Modules.Lists;
    using Web.Services.Model;

    /// <summary>
    /// Imports GatherContent items as Sitefinity lists, the parents of list items.
    /// </summary>
    public class ListImporter : GeneralContentGCImporter
    {
        #region Overrides

        /// <summary>
        /// The Sitefinity fields available for the importer
        /// </summary>
        /// <returns>The Sitefinity fields available for the importer</returns>
        public override ContentTypeProxy[] GetContentTypes()
        {
            // Without the Lists module no content type is offered, so lists cannot be mapped.
            if (!Utilities.IsModuleInstalled(typeof(ListsModule).FullName))
            {
                return new ContentTypeProxy[] { };
            }

            // HasParent keeps its default here. ListItemImporter uses lists as the parents of list
            // items.
            return new[]
            {
                new ContentTypeProxy
                {
                    FriendlyName = "Lists",
                    FullTypeName = typeof(List).FullName,
                    ImporterName = typeof(ListImporter).FullName,
                    Category = "Static Content",
                    Fields = this.GetFieldsForLists()
                }
            };
        }

        //Fields methods
        private List<ContentTypeField> GetFieldsForLists()
        {
            var fieldsToReturn = new List<ContentTypeField>();

            // CLR properties are added first, then meta fields. A meta field whose identifier is
            // already present is skipped, so the CLR version wins.
            Utilities.GetClrProperties(typeof(List)).ToList().ForEach(property =>
            {
                if (Utilities.ShouldHideProperty(property.Name, this.GetType()))
                    return;

                fieldsToReturn.Add(new ContentTypeField
                {
                    ClrType = Utilities.GetPropertyType(property),
                    FriendlyName = Utilities.PropertyFriendlyNameOrDefault(property, this.GetType()),
                    SitefinityType = Utilities.GetFriendlyType(property),
                    Category = Utilities.PropertyCategoryOrDefault(property, this.GetType()),
                    Index = Utilities.PropertyOrdinalOrDefault(property, this.GetType()),
                    Identifier = property.Name,
                    FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(property, this.GetType())
                });
            });

            Utilities.GetMetaFields(typeof(List)).ToList().ForEach(field =>
            {
                if (fieldsToReturn.Any(f => f.Identifier == field.Identifier) ||
                    Utilities.ShouldHideProperty(field.Identifier, this.GetType()))
                    return;

                field.FriendlyName = Utilities.PropertyFriendlyNameOrDefault(field, this.GetType());
                field.Category = Utilities.PropertyCategoryOrDefault(field, this.GetType());
                field.Index = Utilities.PropertyOrdinalOrDefault(field, this.GetType());
                field.FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(field, this.GetType());

                fieldsToReturn.Add(field);
            });

            // Unlike the blog post and event fields, these are not sorted, so the order stays CLR
            // properties first, then meta fields.
            return fieldsToReturn;
        }
        #endregion
    }
}
