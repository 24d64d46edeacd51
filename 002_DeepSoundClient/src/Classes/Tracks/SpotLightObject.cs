using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Tracks
{
    /// <summary>
    /// The reply of the spotlight call: the tracks in the spotlight.
    /// </summary>
    public class SpotLightObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
