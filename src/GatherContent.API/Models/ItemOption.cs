/*
 * JSON model of one choice in an Element's Options array, with its label, its name and whether it
 * is selected.
 */
using Newtonsoft.Json;

namespace GatherContent.API.Models
{
    public class ItemOption : Base
    {
        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("selected")]
        public bool Selected { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
