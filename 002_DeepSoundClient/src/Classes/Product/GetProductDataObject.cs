using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Product
{
    /// <summary>
    /// The reply of a call that gives one product.
    /// </summary>
    public class GetProductDataObject
    {
        [JsonProperty("data")] public ProductDataObject Data { get; set; }
    }
}
