using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Global
{
    /// <summary>
    /// The reply of a call whose success carries the object it acted on.
    /// </summary>
    public class MessageDataObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
