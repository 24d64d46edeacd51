using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.User
{
    /// <summary>
    /// The reply of a call that updates the signed-in user's profile, settings, cover or avatar:
    /// the data the server gives back.
    /// </summary>
    public class GeneralObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
