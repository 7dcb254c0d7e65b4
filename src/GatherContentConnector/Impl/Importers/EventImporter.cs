using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Events.Model;
using Telerik.Sitefinity.Modules.Events;
using Telerik.Sitefinity.SitefinityExceptions;

namespace GatherContentConnector.Impl.Importers
{
    /// <summary>
    /// Imports GatherContent items as Sitefinity events.
    /// </summary>
    public class EventImporter : GeneralContentGCImporter
    {
        /// <summary>
        /// The Sitefinity fields available for the importer
        /// </summary>
        /// <returns>The Sitefinity fields available for the importer</returns>
        public override Web.Services.Model.ContentTypeProxy[] GetContentTypes()
        {
            // Without the Events module no content type is offered, so events cannot be mapped.
            if (!Utilities.IsModuleInstalled(typeof(EventsModule).FullName))
            {
                return new Web.Services.Model.ContentTypeProxy[0];
            }

            // HasParent is set because every event needs a calendar, taken from the mapping's
            // ParentId.
            return new[]
            {
                new Web.Services.Model.ContentTypeProxy
                {
                    FriendlyName = "Events",
                    FullTypeName = typeof(Event).FullName,
                    ImporterName = typeof(EventImporter).FullName,
                    Category = "Static Content",
                    Fields = this.GetFieldsForEvents(),
                    HasParent = true
                }
            };
        }

        /// <summary>
        /// Gets fields for the events
        /// </summary>
        /// <returns>List of event fields</returns>
        public List<Web.Services.Model.ContentTypeField> GetFieldsForEvents()
        {
            var fieldsToReturn = new List<Web.Services.Model.ContentTypeField>();

            // CLR properties are added first, then meta fields. A meta field whose identifier is
            // already present is skipped, so the CLR version wins.
            Utilities.GetClrProperties(typeof(Event))
              .ToList()
              .ForEach(
                property =>
                {
                    if (!Utilities.ShouldHideProperty(property.Name, this.GetType()))
                    {
                        fieldsToReturn.Add(new Web.Services.Model.ContentTypeField
                        {
                            ClrType = Utilities.GetPropertyType(property),
                            FriendlyName = Utilities.PropertyFriendlyNameOrDefault(property, this.GetType()),
                            SitefinityType = Utilities.GetFriendlyType(property),
                            Category = Utilities.PropertyCategoryOrDefault(property, this.GetType()),
                            Index = Utilities.PropertyOrdinalOrDefault(property, this.GetType()),
                            Identifier = property.Name,
                            FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(property, this.GetType())
                        });
                    }
                });

            Utilities.GetMetaFields(typeof(Event))
                .ToList()
                .ForEach(field =>
                {
                    if (!fieldsToReturn.Any(f => f.Identifier == field.Identifier) && !Utilities.ShouldHideProperty(field.Identifier, this.GetType()))
                    {
                        field.FriendlyName = Utilities.PropertyFriendlyNameOrDefault(field, this.GetType());
                        field.Category = Utilities.PropertyCategoryOrDefault(field, this.GetType());
                        field.Index = Utilities.PropertyOrdinalOrDefault(field, this.GetType());
                        field.FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(field, this.GetType());
                        fieldsToReturn.Add(field);
                    }
                });

            // Fields are sorted by Index, and ties are sorted by friendly name.
            return fieldsToReturn.OrderBy(r => r.Index).ThenBy(r => r.FriendlyName).ToList();
        }

        /// <summary>
        /// Prepares item for save
        /// </summary>
        protected override void PrepareItemForSave()
        {
            // The text fields, the workflow status and the calendar are all set before check-in,
            // which comes last.
            this.InitEmptyTextFields();
            this.ApplyDefaultWorkflowStatus();
            this.SetParent();
            this.CheckInEditedItem();
        }

        /// <summary>
        /// Sets the calendar of the event: the one selected in the mapping.
        /// </summary>
        /// <exception cref="ArgumentException">You should have at least one created calendar then select it in the mapping.</exception>
        /// <exception cref="System.Exception"></exception>
        protected virtual void SetParent()
        {
            try
            {
                // A null or malformed ParentId throws here. Like the empty-id ArgumentException,
                // it is wrapped in a general Exception below.
                var calendarId = new Guid(this.Mapping.ParentId);
                if (calendarId == Guid.Empty)
                {
                    throw new ArgumentException("You should have at least one created calendar then select it in the mapping.");
                }

                var calendar = (this.Manager as EventsManager).GetCalendar(calendarId);
                (this.SitefinityItem as Event).Parent = calendar;
            }
            catch (Exception ex)
            {
                // A missing calendar is rethrown as a new ItemNotFoundException that names the id,
                // so callers can still catch it by type. Any other error is wrapped in an
                // Exception whose message carries the original details.
                if (ex is ItemNotFoundException)
                {
                    Log.Write(string.Format("Calendar with id '{0}' not found", this.Mapping.ParentId), ConfigurationPolicy.ErrorLog);
                    throw new ItemNotFoundException(string.Format("Calendar with id '{0}' not found", this.Mapping.ParentId));
                }

                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                throw new Exception(string.Format("There was error while setting Calendar Parent. Error message was: {0}, StackTrace: {1}, Inner Exception: {2}.", ex.Message, ex.StackTrace, ex.InnerException));
            }
        }
    }
}
