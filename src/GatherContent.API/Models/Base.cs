/*
 * Gives every model a ToString that serializes the runtime object to JSON, following its
 * JsonProperty and JsonIgnore attributes.
 */
using Newtonsoft.Json;

namespace GatherContent.API.Models
{
    public class Base
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
