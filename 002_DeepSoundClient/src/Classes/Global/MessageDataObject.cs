using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Global
{
    /// <summary>
    /// The reply of a call whose success carries data: the object it acted on, a text, or for a
    /// login the access token.
    /// </summary>
    public class MessageDataObject
    {
        [JsonProperty("api_status")] public string Status { get; set; }

        [JsonProperty("access_token")] public string AccessToken { get; set; }

        [JsonProperty("data")] public JToken Data { get; set; }
    }
}
