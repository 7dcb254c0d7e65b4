/*
 * Imports GatherContent items as Sitefinity shared content blocks (ContentItem) on top of
 * GeneralContentGCImporter. GetContentTypes offers a single parentless content type when the
 * content module is installed, with fields built by GetFieldsForContentBlocks from the ContentItem
 * CLR properties followed by its meta fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Modules.GenericContent;

namespace GatherContentConnector.Impl.Importers
{
    public class SharedContentBlockImporter : GeneralContentGCImporter
    {
        /// <summary>
        /// The Sitefinity fields available for the importer
        /// </summary>
        /// <returns>The Sitefinity fields available for the importer</returns>
        public override Web.Services.Model.ContentTypeProxy[] GetContentTypes()
        {
            // Without the content module an empty array is returned, so no content block type is
            // offered.
            if (!Utilities.IsModuleInstalled(typeof(ContentModule).FullName))
            {
                return new Web.Services.Model.ContentTypeProxy[0];
            }
            var fields = GetFieldsForContentBlocks();
            return new[]
            {
                new Web.Services.Model.ContentTypeProxy
                {
                    // HasParent is false, so mappings for this type need no parent id.
                    FriendlyName =  "Content Blocks",
                    FullTypeName = typeof(ContentItem).FullName,
                    HasParent = false,
                    Category = "Static Content",
                    Fields = fields,
                    ImporterName = typeof(SharedContentBlockImporter).FullName
                }
            };
        }

        /// <summary>
        /// Gets the fields for content blocks
        /// </summary>
        /// <returns>A collection with properties for content blocks</returns>
        private List<Web.Services.Model.ContentTypeField> GetFieldsForContentBlocks()
        {
            var fieldsToReturn = new List<Web.Services.Model.ContentTypeField>();
            Utilities.GetClrProperties(typeof(ContentItem))
            .ToList()
            .ForEach(
            property =>
            {
                if (!Utilities.ShouldHideProperty(property.Name, this.GetType()))
                {
                    // Friendly name, ordinal, category and info message are looked up from the
                    // PropertyInfo itself, before a field object exists.
                    var friendlyName = Utilities.PropertyFriendlyNameOrDefault(property, this.GetType());
                    var index = Utilities.PropertyOrdinalOrDefault(property, this.GetType());
                    fieldsToReturn.Add(new Web.Services.Model.ContentTypeField
                    {
                        ClrType = Utilities.GetPropertyType(property),
                        FriendlyName = friendlyName,
                        SitefinityType = Utilities.GetFriendlyType(property),
                        Category = Utilities.PropertyCategoryOrDefault(property, this.GetType()),
                        Index = index,
                        Identifier = property.Name,
                        FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(property, this.GetType())
                    });
                }
            });

            Utilities.GetMetaFields(typeof(ContentItem))
            .ToList()
            .ForEach(field =>
            {
                // A meta field whose Identifier matches an already added CLR property is skipped,
                // as is a hidden one; a kept meta field object gets its labels and ordinal set in
                // place.
                if (!fieldsToReturn.Any(f => f.Identifier == field.Identifier) && !Utilities.ShouldHideProperty(field.Identifier, this.GetType()))
                {
                    var category = Utilities.PropertyCategoryOrDefault(field, this.GetType());
                    var friendlyName = Utilities.PropertyFriendlyNameOrDefault(field, this.GetType());
                    var index = Utilities.PropertyOrdinalOrDefault(field, this.GetType());
                    field.FriendlyName = friendlyName;
                    field.Category = category;
                    field.Index = index;
                    field.FieldAdditionalInfoMessage =
                        Utilities.PropertyAdditionalInfoMessageOrDefault(field,
                        this.GetType());
                    fieldsToReturn.Add(field);
                }
            });
            // No sorting happens here: the list keeps discovery order, CLR properties first and
            // meta fields after, whatever their Index values.
            return fieldsToReturn;
        }
    }
}
