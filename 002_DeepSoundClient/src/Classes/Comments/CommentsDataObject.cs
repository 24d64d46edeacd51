/*
 * Holds one comment as the server returns it in JSON, with its ids, text, playback position,
 * timing, like and report flags, nested replies and the author's user record. Every property is
 * bound to a JSON key by Newtonsoft.Json. NullValueHandling.Ignore makes a JSON null leave the
 * property at its default instead of being assigned, so non-nullable numbers such as Id stay 0
 * rather than failing. When writing, null properties are left out.
 */
namespace DeepSoundClient.Classes.Comments
{
    public class CommentsDataObject
    {
        [Newtonsoft.Json.JsonProperty("id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long Id { get; set; }

        /// <summary>
        /// Read as a string, while TrackId is a long, so code comparing the two ids cannot treat
        /// them as the same type.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("article_id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ArticleId { get; set; }

        [Newtonsoft.Json.JsonProperty("track_id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long TrackId { get; set; }

        [Newtonsoft.Json.JsonProperty("user_id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long UserId { get; set; }

        [Newtonsoft.Json.JsonProperty("value", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Value { get; set; }

        /// <summary>
        /// Nullable, so a comment with no playback position stays null rather than looking like one
        /// made at second 0; Songpercentage below works the same way.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("songseconds", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Songseconds { get; set; }

        [Newtonsoft.Json.JsonProperty("songpercentage", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Songpercentage { get; set; }

        [Newtonsoft.Json.JsonProperty("time", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long Time { get; set; }

        [Newtonsoft.Json.JsonProperty("org_posted", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long OrgPosted { get; set; }

        [Newtonsoft.Json.JsonProperty("posted", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Posted { get; set; }

        [Newtonsoft.Json.JsonProperty("secondsFormated", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SecondsFormated { get; set; }

        /// <summary>
        /// These nullable flags stay null when the key is missing, so readers must handle null
        /// apart from false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("owner", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Owner { get; set; }

        [Newtonsoft.Json.JsonProperty("IsLikedComment", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsLikedComment { get; set; }

        [Newtonsoft.Json.JsonProperty("countLiked", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long CountLiked { get; set; }

        [Newtonsoft.Json.JsonProperty("replies", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <ReplyDataObject> Replies { get; set; }

        [Newtonsoft.Json.JsonProperty("is_reported", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsReported { get; set; }

        [Newtonsoft.Json.JsonProperty("userData", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DeepSoundClient.Classes.Global.UserDataObject UserData { get; set; }

        /// <summary>
        /// Bound to the key user_data, while UserData above takes userData; both have the same type
        /// and are filled independently, so a response using only one key leaves the other null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("user_data", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DeepSoundClient.Classes.Global.UserDataObject UserDataBlog { get; set; }
    }
}
