/*
 * JSON model of a user profile with email, first and last name, timezone, language, gender, avatar
 * and a list of announcements.
 */
using Newtonsoft.Json;

namespace GatherContent.API.Models
{
    public class User : Base
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("timezone")]
        public string Timezone { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("avatar")]
        public string Avatar { get; set; }

        /// <summary>
        /// Unlike every other key here, "Announcements" starts with a capital letter.
        /// Newtonsoft.Json still matches a lower-case key on read because it falls back to a
        /// case-insensitive match, but ToString writes the capital form.
        /// </summary>
        [JsonProperty("Announcements")]
        public Announcement[] Announcements { get; set; }
    }
}
