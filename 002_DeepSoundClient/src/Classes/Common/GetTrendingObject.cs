using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Common
{
    /// <summary>
    /// The reply of the trending call: what is trending now.
    /// </summary>
    public class GetTrendingObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
