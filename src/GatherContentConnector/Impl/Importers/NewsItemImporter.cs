/*
 * Describes Sitefinity news items to the importer. GetContentTypes offers one "News" type, and
 * only when the News module is installed. Its field list comes from GetFieldsForNews, which takes
 * the NewsItem CLR properties first and then any meta fields not already listed. Each field's
 * display name, category, order and info message are looked up against this importer's own type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using GatherContentConnector.Web.Services.Model;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.DynamicModules.Builder.Model;
using Telerik.Sitefinity.DynamicModules.Model;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Modules.News;
using Telerik.Sitefinity.Modules.Taxonomies;
using Telerik.Sitefinity.Taxonomies;
using Telerik.Sitefinity.Taxonomies.Model;
using Utilities = GatherContentConnector.Impl.Utilities;

namespace GatherContentConnector.Impl.Importers
{
    public class NewsItemImporter : GeneralContentGCImporter
    {
        #region Overrides

        public override ContentTypeProxy[] GetContentTypes()
        {
            // When the News module is not installed, the result is an empty array, so no news type
            // is offered.
            bool isInstalled = Utilities.IsModuleInstalled(typeof(Telerik.Sitefinity.Modules.News.NewsModule).FullName);

            if (!isInstalled)
            {
                return new ContentTypeProxy[] { };
            }

            var typesCollection = new List<ContentTypeProxy>
            {
                new ContentTypeProxy
                {
                    FriendlyName = "News",
                    FullTypeName = typeof(Telerik.Sitefinity.News.Model.NewsItem).FullName,
                    ImporterName = typeof(NewsItemImporter).FullName,
                    Category = "Static Content",
                    Fields = this.GetFieldsForNews()
                }
            };

            return typesCollection.ToArray();
        }

        //Fields methods
        public List<ContentTypeField> GetFieldsForNews()
        {
            var fieldsToReturn = new List<ContentTypeField>();

            var properties = Utilities.GetClrProperties(typeof(Telerik.Sitefinity.News.Model.NewsItem));

            properties.ToList().ForEach(property =>
            {
                // Hidden properties are skipped. Because this.GetType() is passed, a subclass can
                // hide or rename fields through its own settings.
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

            // Meta fields come after the CLR properties. Any whose identifier is already listed,
            // or that is hidden for this type, is skipped, so a CLR property keeps its entry on a
            // name clash.
            var metaFields = Utilities.GetMetaFields(typeof(Telerik.Sitefinity.News.Model.NewsItem));

            metaFields.ToList().ForEach(field => {
                if (fieldsToReturn.Any(f => f.Identifier == field.Identifier) ||
                    Utilities.ShouldHideProperty(field.Identifier, this.GetType()))
                    return;
                var category = Utilities.PropertyCategoryOrDefault(field, this.GetType());
                var friendly = Utilities.PropertyFriendlyNameOrDefault(field, this.GetType());
                var ordinal = Utilities.PropertyOrdinalOrDefault(field, this.GetType());

                // Meta field objects are updated in place with the same name, category, order and
                // info lookups used for CLR properties.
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
