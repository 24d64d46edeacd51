using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Payment
{
    /// <summary>
    /// The reply of a SecurionPay charge's initialization: its status and the data the server gives back.
    /// </summary>
    public class InitializeSecurionPayObject
    {
        [JsonProperty("status")] public int Status { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
