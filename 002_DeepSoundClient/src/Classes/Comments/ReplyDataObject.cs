/*
 * Deserialization target for a single reply to a comment, holding its ids, text, times, owner
 * flag, audio id and the replying user. Numeric and boolean fields are nullable, so a missing
 * value stays null rather than becoming 0 or false.
 */
using Newtonsoft.Json;
using DeepSoundClient.Classes.Global;

namespace DeepSoundClient.Classes.Comments
{
    public class ReplyDataObject
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }

        [JsonProperty("comment_id", NullValueHandling = NullValueHandling.Ignore)]
        public long? CommentId { get; set; }

        [JsonProperty("user_id", NullValueHandling = NullValueHandling.Ignore)]
        public long? UserId { get; set; }

        [JsonProperty("value", NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }

        [JsonProperty("time", NullValueHandling = NullValueHandling.Ignore)]
        public long? Time { get; set; }

        /// <summary>
        /// org_posted is read as a number while posted is read as a string, so the two stay
        /// separate properties.
        /// </summary>
        [JsonProperty("org_posted", NullValueHandling = NullValueHandling.Ignore)]
        public long? OrgPosted { get; set; }

        [JsonProperty("posted", NullValueHandling = NullValueHandling.Ignore)]
        public string Posted { get; set; }

        [JsonProperty("owner", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Owner { get; set; }

        [JsonProperty("audio_id", NullValueHandling = NullValueHandling.Ignore)]
        public string AudioId { get; set; }

        /// <summary>
        /// Mapped from the camelCase key commentUser, unlike the snake_case keys above.
        /// </summary>
        [JsonProperty("commentUser", NullValueHandling = NullValueHandling.Ignore)]
        public UserDataObject CommentUser { get; set; }
    }
}
