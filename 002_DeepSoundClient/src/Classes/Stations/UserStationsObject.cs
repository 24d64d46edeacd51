using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the user-stations call: the user's stations.
    /// </summary>
    public class UserStationsObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
