using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Common
{
    /// <summary>
    /// The reply of the notifications count call: the counts of the type asked for.
    /// </summary>
    public class NotificationsCountObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
