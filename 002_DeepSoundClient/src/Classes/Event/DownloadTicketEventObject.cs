using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Event
{
    /// <summary>
    /// The reply of the download-ticket calls: the ticket.
    /// </summary>
    public class DownloadTicketEventObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
