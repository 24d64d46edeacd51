using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Global
{
    /// <summary>
    /// The reply of a user's action on an item, such as a like or a report: its code and its data.
    /// </summary>
    public class UserResponseObject
    {
        [JsonProperty("code")] public string Code { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
