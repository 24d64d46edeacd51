using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Event
{
    /// <summary>
    /// The reply of the buy-ticket call: the ticket bought.
    /// </summary>
    public class BuyTicketEventObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
