using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.User
{
    /// <summary>
    /// The reply of a sessions call: the sessions of the signed-in user.
    /// </summary>
    public class SessionsObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
