/*
 * JSON model of a file record that links a user and an item, with its field, type, URL, filename,
 * size and creation and update times.
 */
using Newtonsoft.Json;
using System;

namespace GatherContent.API.Models
{
    public class File : Base
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("user_id")]
        public int UserId { get; set; }

        [JsonProperty("item_id")]
        public int ItemId { get; set; }

        [JsonProperty("field")]
        public string Field { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("size")]
        public int Size { get; set; }

        /// <summary>
        /// Both timestamps deserialize into DateTime, so the service's text must be a date
        /// Newtonsoft.Json can parse. A missing key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }
    }
}
