using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the recommended-stations call: the stations recommended to the user.
    /// </summary>
    public class RecommendedStationsObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
