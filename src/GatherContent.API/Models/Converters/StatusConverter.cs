/*
 * Reads a single Status from an object's data member, so {"data": {...}} becomes the inner status.
 * Writing serializes the value directly, without re-adding the wrapper.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace GatherContent.API.Models.Converters
{
    public class StatusConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(Status));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken jsonObj = JToken.Load(reader);

            // Any non-object token, JSON null included, yields a null Status.
            if (jsonObj.Type == JTokenType.Object)
            {
                return jsonObj.SelectToken("data").ToObject<Status>();
            }
            else
            {
                return null;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
