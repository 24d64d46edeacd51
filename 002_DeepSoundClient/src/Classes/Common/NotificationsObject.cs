using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Common
{
    /// <summary>
    /// The reply of the notifications call: the notifications of the signed-in user.
    /// </summary>
    public class NotificationsObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
