/*
 * Maps a genre-list response: a status and a data array of DataGenres entries, each holding an id,
 * a name, a track count, a colour and a background thumbnail.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.User
{
    public class GenresObject
    {
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public List<DataGenres> Data { get; set; }
        public class DataGenres
        {
            [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
            public int Id { get; set; }
            /// <summary>
            /// The key keeps the spelling cateogry_name, and the attribute must match the spelling
            /// used in the JSON for this value to be filled.
            /// </summary>
            [JsonProperty("cateogry_name", NullValueHandling = NullValueHandling.Ignore)]
            public string CateogryName { get; set; }
            [JsonProperty("tracks", NullValueHandling = NullValueHandling.Ignore)]
            public int Tracks { get; set; }
            [JsonProperty("color", NullValueHandling = NullValueHandling.Ignore)]
            public string Color { get; set; }
            [JsonProperty("background_thumb", NullValueHandling = NullValueHandling.Ignore)]
            public string BackgroundThumb { get; set; }
            [JsonProperty("time", NullValueHandling = NullValueHandling.Ignore)]
            public int Time { get; set; }
            /// <summary>
            /// Has no JsonProperty attribute, so it reads only from a JSON key matching its own
            /// name and otherwise stays false.
            /// </summary>
            public bool Checked { get; set; }
        }
    }
}
