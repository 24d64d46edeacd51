using System.Collections.Generic;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.User
{
    /// <summary>
    /// The reply of the latest-music call: the newest tracks.
    /// </summary>
    public class LatestMusicObject
    {
        [JsonProperty("data")] public List<SoundDataObject> Data { get; set; }
    }
}
