using System.Collections.Generic;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.User
{
    /// <summary>
    /// The reply of the recently played call: the tracks.
    /// </summary>
    public class RecentlyPlayedObject
    {
        [JsonProperty("data")] public List<SoundDataObject> Data { get; set; }
    }
}
