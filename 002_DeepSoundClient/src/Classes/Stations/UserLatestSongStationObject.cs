using System.Collections.Generic;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the user-latest-songs call: the user's newest tracks.
    /// </summary>
    public class UserLatestSongStationObject
    {
        [JsonProperty("data")] public List<SoundDataObject> Data { get; set; }
    }
}
