using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Chat
{
    /// <summary>
    /// The reply of a sent message: the message as the server keeps it.
    /// </summary>
    public class SendMessageObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
