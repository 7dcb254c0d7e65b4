/*
 * JSON model of one labelled, possibly hidden group of Element fields. Template holds an array of
 * these as its config.
 */
using Newtonsoft.Json;

namespace GatherContent.API.Models
{
    public class ItemConfig : Base
    {
        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        [JsonProperty("elements")]
        public Element[] Elements { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
