using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the station search: the stations found.
    /// </summary>
    public class SearchStationsObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
