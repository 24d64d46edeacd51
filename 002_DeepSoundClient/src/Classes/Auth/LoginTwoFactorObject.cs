using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Auth
{
    /// <summary>
    /// The reply of a sign-in that waits for its two-factor code (access token VERIFY_CODE).
    /// </summary>
    public class LoginTwoFactorObject
    {
        [JsonProperty("api_status")] public string Status { get; set; }

        [JsonProperty("access_token")] public string AccessToken { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
