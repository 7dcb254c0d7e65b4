/*
 * JSON model of one status listed by a Project, with its default flag, position, color, name,
 * description and an edit permission flag.
 */
using Newtonsoft.Json;

namespace GatherContent.API.Models
{
    public class Status : Base
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("is_default")]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Position is held as a string, so sorting statuses by it compares text. For example, "10"
        /// sorts before "2".
        /// </summary>
        [JsonProperty("position")]
        public string Position { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("can_edit")]
        public bool CanEdit { get; set; }
    }
}
