/*
 * JSON model of an account as Newtonsoft.Json reads and writes it, with one extra web address
 * worked out from the slug.
 */
using Newtonsoft.Json;
using System;

namespace GatherContent.API.Models
{
    public class Account : Base
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("urlkey")]
        public string UrlKey { get; set; }

        [JsonProperty("timezone")]
        public string Timezone { get; set; }

        [JsonProperty("slug")]
        public string Slug { get; set; }

        [JsonIgnore]
        public System.Uri AccountUri
        {
            get { return new System.Uri(string.Format("http://{0}.gathercontent.com", this.Slug)); }
        }
    }
}
