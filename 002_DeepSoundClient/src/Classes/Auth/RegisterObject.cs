using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Auth
{
    /// <summary>
    /// The reply of a registration.
    /// </summary>
    public class RegisterObject
    {
        [JsonProperty("api_status")] public string Status { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
