// Stand-in for Sitefinity CMS (the host program): the Events module, its calendars, events and manager.
using System;
using System.Linq;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Events.Model;

namespace Telerik.Sitefinity.Events.Model
{
    /// <summary>
    /// A calendar: the parent of events.
    /// </summary>
    public partial class Calendar : Content
    {
    }

    /// <summary>
    /// An event.
    /// </summary>
    public partial class Event : Content, ILocatable
    {
        /// <summary>
        /// Gets or sets the HTML content.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.LongText)]
        public Lstring Content
        {
            get { return this.GetLstring("Content"); }
            set { this.SetLstring("Content", value); }
        }

        /// <summary>
        /// Gets or sets the summary.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.LongText)]
        public Lstring Summary
        {
            get { return this.GetLstring("Summary"); }
            set { this.SetLstring("Summary", value); }
        }

        /// <summary>
        /// Gets or sets the time zone id.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string TimeZoneId { get; set; }

        /// <summary>
        /// Gets or sets whether the event lasts all day.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.YesNo)]
        public bool AllDayEvent { get; set; }

        /// <summary>
        /// Gets or sets the recurrence rule.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.LongText)]
        public string RecurrenceExpression { get; set; }

        /// <summary>
        /// Gets or sets the start.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.DateTime)]
        public DateTime EventStart { get; set; }

        /// <summary>
        /// Gets or sets the end.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.DateTime)]
        public DateTime? EventEnd { get; set; }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring City
        {
            get { return this.GetLstring("City"); }
            set { this.SetLstring("City", value); }
        }

        /// <summary>
        /// Gets or sets the street.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring Street
        {
            get { return this.GetLstring("Street"); }
            set { this.SetLstring("Street", value); }
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring Location
        {
            get { return this.GetLstring("Location"); }
            set { this.SetLstring("Location", value); }
        }

        /// <summary>
        /// Gets or sets the contact e-mail.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string ContactEmail { get; set; }

        /// <summary>
        /// Gets or sets the contact website.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string ContactWeb { get; set; }

        /// <summary>
        /// Gets or sets the contact name.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring ContactName
        {
            get { return this.GetLstring("ContactName"); }
            set { this.SetLstring("ContactName", value); }
        }

        /// <summary>
        /// Gets or sets the contact cell phone.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string ContactCell { get; set; }

        /// <summary>
        /// Gets or sets the contact phone.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string ContactPhone { get; set; }

        /// <summary>
        /// Gets or sets the default URL of the item.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring ItemDefaultUrl
        {
            get { return this.GetLstring("ItemDefaultUrl"); }
            set { this.SetLstring("ItemDefaultUrl", value); }
        }

        /// <summary>
        /// Gets or sets the calendar.
        /// </summary>
        public Calendar Parent { get; set; }
    }
}

namespace Telerik.Sitefinity.Modules.Events
{
    /// <summary>
    /// The provider of calendars and events.
    /// </summary>
    public class EventsDataProvider : DataProviderBase
    {
    }

    /// <summary>
    /// The built-in module of calendars and events.
    /// </summary>
    public class EventsModule : ModuleBase
    {
    }

    /// <summary>
    /// Manages calendars and events.
    /// </summary>
    public partial class EventsManager : ContentManagerBase<EventsDataProvider>
    {
        /// <summary>
        /// Creates the manager with the named provider in a named transaction.
        /// </summary>
        public EventsManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "Events"; }
        }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static EventsManager GetManager()
        {
            return GetManager<EventsManager>();
        }

        /// <summary>
        /// Gets the manager with the named provider.
        /// </summary>
        public static EventsManager GetManager(string providerName)
        {
            return GetManager<EventsManager>(providerName);
        }

        /// <summary>
        /// Queries the calendars (all lifecycle versions).
        /// </summary>
        public IQueryable<Calendar> GetCalendars()
        {
            return this.GetItems<Calendar>();
        }

        /// <summary>
        /// Gets one of the calendars; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public Calendar GetCalendar(Guid id)
        {
            return (Calendar)this.GetItem(typeof(Calendar), id);
        }

        /// <summary>
        /// Creates one of the calendars.
        /// </summary>
        public Calendar CreateCalendar()
        {
            return (Calendar)this.CreateItem(typeof(Calendar));
        }

        /// <summary>
        /// Gets one of the events; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public Event GetEvent(Guid id)
        {
            return (Event)this.GetItem(typeof(Event), id);
        }
    }
}
