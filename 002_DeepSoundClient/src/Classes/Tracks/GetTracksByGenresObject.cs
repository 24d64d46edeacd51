using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Tracks
{
    /// <summary>
    /// The reply of the tracks by genre: the tracks of the genre.
    /// </summary>
    public class GetTracksByGenresObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
