using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Common
{
    /// <summary>
    /// The reply of the options call: the site's settings as the server sends them.
    /// </summary>
    public class OptionsObject
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
