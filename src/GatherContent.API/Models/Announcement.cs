/*
 * JSON model of an announcement. The JsonProperty names map the lower-case wire keys, and ToString
 * from Base turns it back into JSON.
 */
using Newtonsoft.Json;

namespace GatherContent.API.Models
{
    public class Announcement : Base
    {
        [JsonProperty("acknowledged")]
        public bool Acknowledged { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
