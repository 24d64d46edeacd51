using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Global
{
    /// <summary>
    /// The reply of a call whose success carries only a message.
    /// </summary>
    public class MessageObject
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("message")] public string Message { get; set; }
    }
}
