// Stand-in for Sitefinity CMS (the host program): small shared pieces (item-not-found exception, UI time, versioning attribute).
using System;

namespace Telerik.Sitefinity
{
    /// <summary>
    /// Date and time helpers.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Converts a UTC time to the time shown in the backend (the server's time zone).
        /// </summary>
        public static DateTime ToSitefinityUITime(this DateTime utcTime)
        {
            return DateTime.SpecifyKind(utcTime, DateTimeKind.Utc).ToLocalTime();
        }
    }
}

namespace Telerik.Sitefinity.SitefinityExceptions
{
    /// <summary>
    /// Thrown when a requested item does not exist.
    /// </summary>
    public class ItemNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemNotFoundException"/> class.
        /// </summary>
        public ItemNotFoundException(string message)
            : base(message)
        {
        }
    }
}

namespace Telerik.Sitefinity.Versioning.Serialization.Attributes
{
    /// <summary>
    /// Marks a property that is not part of an item's versioned (and importable) data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NonSerializableProperty : Attribute
    {
    }
}
