/*
 * Maps an item's JSON keys onto properties for Newtonsoft. The status is unwrapped by
 * StatusConverter, and files and due dates are kept out of JSON, so code must fill them
 * separately.
 */
using GatherContent.API.Models.Converters;
using Newtonsoft.Json;
using System;

namespace GatherContent.API.Models
{
    public class Item : Base
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("project_id")]
        public int ProjectId { get; set; }

        /// <summary>
        /// When serializing, a null parent is left out of the JSON instead of written as null; the
        /// template id below behaves the same way.
        /// </summary>
        [JsonProperty("parent_id", NullValueHandling = NullValueHandling.Ignore)]
        public int? ParentId { get; set; }

        [JsonProperty("template_id", NullValueHandling = NullValueHandling.Ignore)]
        public int? TemplateId { get; set; }

        [JsonProperty("position")]
        public string Position { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("config")]
        public ItemConfig[] Config { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("overdue")]
        public bool Overdue { get; set; }

        [JsonProperty("created_at")]
        public DateType CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateType UpdatedAt { get; set; }

        /// <summary>
        /// The status arrives as an object with a data member, and the converter returns its
        /// contents.
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(StatusConverter))]
        public Status Status { get; set; }

        /// <summary>
        /// JsonIgnore overrides the JsonProperty name here, so due dates are never read from or
        /// written to JSON.
        /// </summary>
        [JsonProperty("due_dates")]
        [JsonIgnore]
        public DueDate DueDates { get; set; }

        /// <summary>
        /// REST.GetItemByIdAsync fills this from a separate files request when loadFiles is true.
        /// </summary>
        [JsonIgnore]
        public File[] Files { get; set; }
    }
}
