/*
 * JSON model of a date as the service sends it: the date as raw text, a numeric timezone type and
 * a timezone string.
 */
using Newtonsoft.Json;

namespace GatherContent.API.Models
{
    public class DateType : Base
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("timezone_type")]
        public int TimezoneType { get; set; }

        [JsonProperty("timezone")]
        public string Timezone { get; set; }
    }
}
