using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the user-store call: the items of the user's store.
    /// </summary>
    public class UserStoreObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
