using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Auth
{
    /// <summary>
    /// The reply of a sign-in with a password or a social account's token.
    /// </summary>
    public class AccessTokenObject
    {
        [JsonProperty("api_status")] public string Status { get; set; }

        [JsonProperty("access_token")] public string AccessToken { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
