/*
 * JSON model of a project within an account, with its text direction, its active and overdue
 * flags, and the statuses it lists.
 */
using GatherContent.API.Models.Converters;
using Newtonsoft.Json;

namespace GatherContent.API.Models
{
    public class Project : Base
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("account_id")]
        public int AccountId { get; set; }

        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("text_direction")]
        public string TextDirection { get; set; }

        [JsonProperty("overdue")]
        public bool Overdue { get; set; }

        /// <summary>
        /// The "statuses" value is read and written through StatusArrayConverter instead of the
        /// default array handling, so that converter decides the shape it accepts in JSON.
        /// </summary>
        [JsonProperty("statuses")]
        [JsonConverter(typeof(StatusArrayConverter))]
        public Status[] Statuses { get; set; }
    }
}
