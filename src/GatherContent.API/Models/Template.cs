/*
 * JSON model of a template in a project. It holds the ids of its creator and last editor, its
 * name, description and usage data, and an array of ItemConfig groups.
 */
using Newtonsoft.Json;
using System;

namespace GatherContent.API.Models
{
    public class Template : Base
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("project_id")]
        public int ProjectId { get; set; }

        [JsonProperty("created_by")]
        public int CreatedBy { get; set; }

        [JsonProperty("updated_by")]
        public int UpdatedBy { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("used_at")]
        public string UsedAt { get; set; }

        /// <summary>
        /// CreatedAt is read as an int, and UsedAt as a string, rather than as DateTime.
        /// </summary>
        [JsonProperty("created_at")]
        public int CreatedAt { get; set; }

        /// <summary>
        /// Usage is typed Object, so Newtonsoft.Json fills it with whatever token the JSON holds,
        /// and callers must cast or inspect it.
        /// </summary>
        [JsonProperty("usage")]
        public Object Usage { get; set; }

        /// <summary>
        /// Project and Account are skipped by JSON, so they stay null after deserialization until
        /// code sets them, and ToString leaves them out.
        /// </summary>
        [JsonIgnore]
        public Project Project { get; set; }

        [JsonIgnore]
        public Account Account { get; set; }

        [JsonProperty("config")]
        public ItemConfig[] Config { get; set; }
    }
}
