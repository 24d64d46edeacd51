using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Advertise
{
    /// <summary>
    /// The reply of a call that creates or edits an ad: the ad as the server keeps it.
    /// </summary>
    public class CreateAdvertiseObject
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
