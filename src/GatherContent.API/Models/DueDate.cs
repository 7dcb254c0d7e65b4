/*
 * JSON model of a due date tied to a status id, with an overdue flag and a nested DateType read
 * from "due_date".
 */
using Newtonsoft.Json;

namespace GatherContent.API.Models
{
    public class DueDate : Base
    {
        [JsonProperty("status_id")]
        public int StatusId { get; set; }

        [JsonProperty("overdue")]
        public bool Overdue { get; set; }

        [JsonProperty("due_date")]
        public DateType Date { get; set; }
    }
}
