/*
 * JSON model of one field inside an ItemConfig, carrying its type, name, label, value, microcopy,
 * length limits, flags and an optional array of ItemOption choices.
 */
using Newtonsoft.Json;
using System;

namespace GatherContent.API.Models
{
    public class Element : Base
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("required")]
        public bool Required { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("microcopy")]
        public string Microcopy { get; set; }

        [JsonProperty("limit_type")]
        public string LimitType { get; set; }

        /// <summary>
        /// Limit is a plain int, so a missing "limit" key leaves it at 0.
        /// </summary>
        [JsonProperty("limit")]
        public int Limit { get; set; }

        [JsonProperty("plain_text")]
        public bool PlainText { get; set; }

        [JsonProperty("other_option")]
        public bool OtherOption { get; set; }

        /// <summary>
        /// Options stays null when the JSON has no "options" key, so callers should check it before
        /// iterating.
        /// </summary>
        [JsonProperty("options")]
        public ItemOption[] Options { get; set; }
    }
}
