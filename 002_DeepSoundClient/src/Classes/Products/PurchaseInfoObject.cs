using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Products
{
    /// <summary>
    /// The reply of a product purchase: what the purchase holds.
    /// </summary>
    public class PurchaseInfoObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
