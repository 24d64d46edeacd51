using System.Collections.Generic;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the user-top-songs call: the user's most played tracks.
    /// </summary>
    public class UserTopSongStationObject
    {
        [JsonProperty("data")] public List<SoundDataObject> Data { get; set; }
    }
}
