using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Payment
{
    /// <summary>
    /// The reply of the CashFree status call: the order's status and the data the server gives back.
    /// </summary>
    public class CashFreeGetStatusObject
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
