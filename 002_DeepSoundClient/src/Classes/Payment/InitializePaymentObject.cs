using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Payment
{
    /// <summary>
    /// The reply of a payment's initialization: its status and the data the server gives back.
    /// </summary>
    public class InitializePaymentObject
    {
        [JsonProperty("status")] public int Status { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
