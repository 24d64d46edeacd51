/*
 * Deserialization target for the response to creating a comment: a status, a code string and the
 * created comment's data, with its author, text, posting times, seconds and percentage values and
 * song ids.
 */
using Newtonsoft.Json;
using DeepSoundClient.Classes.Global;

namespace DeepSoundClient.Classes.Comments
{
    public class CreateCommentObject
    {
        /// <summary>
        /// Declared int here, while the chat responses use long for the same key.
        /// </summary>
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }

        [JsonProperty("code", NullValueHandling = NullValueHandling.Ignore)]
        public string Code { get; set; }

        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public CommentsData Data { get; set; }

        /// <summary>
        /// Because every property uses NullValueHandling.Ignore, a JSON null for one of the int
        /// fields leaves it at 0 instead of failing deserialization.
        /// </summary>
        public class CommentsData
        {
            [JsonProperty("comment_id", NullValueHandling = NullValueHandling.Ignore)]
            public int CommentId { get; set; }

            [JsonProperty("comment_seconds", NullValueHandling = NullValueHandling.Ignore)]
            public int CommentSeconds { get; set; }

            [JsonProperty("comment_percentage", NullValueHandling = NullValueHandling.Ignore)]
            public int CommentPercentage { get; set; }

            /// <summary>
            /// Mapped from the upper-case key USER_DATA, unlike the snake_case keys around it.
            /// </summary>
            [JsonProperty("USER_DATA", NullValueHandling = NullValueHandling.Ignore)]
            public UserDataObject UserData { get; set; }

            [JsonProperty("comment_text", NullValueHandling = NullValueHandling.Ignore)]
            public string CommentText { get; set; }

            [JsonProperty("comment_posted_time", NullValueHandling = NullValueHandling.Ignore)]
            public string CommentPostedTime { get; set; }

            [JsonProperty("tcomment_posted_time", NullValueHandling = NullValueHandling.Ignore)]
            public string TcommentPostedTime { get; set; }

            [JsonProperty("comment_seconds_formatted", NullValueHandling = NullValueHandling.Ignore)]
            public string CommentSecondsFormatted { get; set; }

            /// <summary>
            /// The song id is kept as a string, while comment_song_track_id below is an int.
            /// </summary>
            [JsonProperty("comment_song_id", NullValueHandling = NullValueHandling.Ignore)]
            public string CommentSongId { get; set; }

            [JsonProperty("comment_song_track_id", NullValueHandling = NullValueHandling.Ignore)]
            public int CommentSongTrackId { get; set; }
        }
    }
}
