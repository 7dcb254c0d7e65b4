/*
 * Imports GatherContent items as Sitefinity blog posts on top of GeneralContentGCImporter.
 * GetContentTypes advertises one blog post content type, built from GetFieldsForBlogPosts, which
 * merges the BlogPost CLR properties with its meta fields into one sorted list. At save time
 * PrepareItemForSave runs the base preparation steps and SetParent in a fixed order, attaching the
 * post to the blog whose id is held in Mapping.ParentId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Blogs.Model;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Modules.Blogs;
using Telerik.Sitefinity.SitefinityExceptions;
using Telerik.Sitefinity.Taxonomies.Model;
using Telerik.Sitefinity.Utilities.TypeConverters;
using Telerik.Sitefinity.Workflow;

namespace GatherContentConnector.Impl.Importers
{
    public class BlogPostImporter : GeneralContentGCImporter
    {
        /// <summary>
        /// The Sitefinity fields available for the importer
        /// </summary>
        /// <returns>The Sitefinity fields available for the importer</returns>
        public override Web.Services.Model.ContentTypeProxy[] GetContentTypes()
        {
            // With the blogs module absent an empty array is returned, so no blog post type is
            // offered.
            if (!Utilities.IsModuleInstalled(typeof(BlogsModule).FullName))
            {
                return new Web.Services.Model.ContentTypeProxy[0];
            }
            var fields = GetFieldsForBlogPosts();
            var fullTypeName = typeof(BlogPost).FullName;
            return new List<Web.Services.Model.ContentTypeProxy>()
            {
                new Web.Services.Model.ContentTypeProxy
                {
                    // HasParent is true here, so a mapping for this type carries a ParentId that
                    // SetParent later reads as the blog id.
                    FriendlyName =  "Blog Posts",
                    FullTypeName = fullTypeName,
                    ImporterName = typeof(BlogPostImporter).FullName,
                    Category = "Static Content",
                    Fields = fields,
                    HasParent = true
                }
            }.ToArray();
        }


        /// <summary>
        /// Gets fields for the Blog posts
        /// </summary>
        /// <returns>List of blog posts fields</returns>
        public List<Web.Services.Model.ContentTypeField> GetFieldsForBlogPosts()
        {
            var fieldsToReturn = new List<Web.Services.Model.ContentTypeField>();

            // Each visible CLR property becomes a field; friendly name, category and info message
            // are then computed from the new field object rather than from the PropertyInfo.
            Utilities.GetClrProperties(typeof(BlogPost))
              .ToList()
              .ForEach(
                property =>
                {
                    if (!Utilities.ShouldHideProperty(property.Name, this.GetType()))
                    {
                        var field = new Web.Services.Model.ContentTypeField
                        {
                            ClrType = Utilities.GetPropertyType(property),
                            SitefinityType = Utilities.GetFriendlyType(property),
                            Index = Utilities.TryGetIndexForProperty(property),
                            Identifier = property.Name
                        };
                        field.FriendlyName = Utilities.PropertyFriendlyNameOrDefault(field, this.GetType());
                        field.Category = Utilities.PropertyCategoryOrDefault(field, this.GetType());
                        field.FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(field, this.GetType());
                        fieldsToReturn.Add(field);
                    }
                });

            // Meta fields come second and are skipped when a CLR property already used the same
            // Identifier, so the CLR version of a duplicate wins; kept meta field objects are
            // updated in place.
            Utilities.GetMetaFields(typeof(BlogPost))
                .ToList()
                .ForEach(field =>
                {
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

            // Sorted by Index, with FriendlyName breaking ties; for example fields with indexes 2,
            // 1, 1 named B, Z, A come out as A, Z, B.
            return fieldsToReturn.OrderBy(r => r.Index).ThenBy(r => r.FriendlyName).ToList();
        }

        /// <summary>
        /// Prepares item for save
        /// </summary>
        protected override void PrepareItemForSave()
        {
            // SetParent runs before CheckInEditedItem, so a missing or invalid blog throws before
            // the check-in step is reached.
            InitEmptyTextFields();
            ApplyDefaultWorkflowStatus();
            this.SetParent();
            this.CheckInEditedItem();
        }

        /// <summary>
        /// Sets the parent for the blog post
        /// </summary>
        /// <exception cref="ArgumentException">You should have at least one created blog then select it in the mapping.</exception>
        /// <exception cref="System.Exception"></exception>
        protected virtual void SetParent()
        {
            try
            {
                // The Guid constructor throws on a null or malformed ParentId, and that exception
                // is caught below and rewrapped.
                var blogId = new Guid(this.Mapping.ParentId);
                if (blogId == Guid.Empty)
                {
                    throw new ArgumentException("You should have at least one created blog then select it in the mapping.");
                }
                var blog = (this.Manager as BlogsManager).GetBlog(blogId);
                (this.SitefinityItem as BlogPost).Parent = blog;
            }
            catch (Exception ex)
            {
                // A missing blog is logged and rethrown as ItemNotFoundException carrying the id;
                // every other exception, including the ArgumentException thrown above for an empty
                // id, takes the generic path.
                if (ex is ItemNotFoundException)
                {
                    Log.Write(string.Format("Blog with id '{0}' not found", this.Mapping.ParentId), ConfigurationPolicy.ErrorLog);
                    throw new ItemNotFoundException(string.Format("Blog with id '{0}' not found", this.Mapping.ParentId));
                }

                // Other failures are logged and rethrown as a plain Exception whose message embeds
                // the original message, stack trace and inner exception.
                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                throw new Exception(string.Format("There was error while setting Blog Parent. Error message was: {0}, StackTrace: {1}, Inner Exception: {2}.", ex.Message, ex.StackTrace, ex.InnerException));
            }
        }
    }
}
