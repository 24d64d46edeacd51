using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.User
{
    /// <summary>
    /// The reply of the change-password call: the data the server gives back.
    /// </summary>
    public class PasswordObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
