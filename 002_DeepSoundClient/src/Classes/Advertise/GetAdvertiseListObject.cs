using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Advertise
{
    /// <summary>
    /// The reply of the ad list: one page of the user's ads.
    /// </summary>
    public class GetAdvertiseListObject
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
