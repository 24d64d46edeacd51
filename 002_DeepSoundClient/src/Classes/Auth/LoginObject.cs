using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Auth
{
    /// <summary>
    /// The reply of a finished sign-in: its access token and data.
    /// </summary>
    public class LoginObject
    {
        [JsonProperty("api_status")] public string Status { get; set; }

        [JsonProperty("access_token")] public string AccessToken { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
