using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Product
{
    /// <summary>
    /// The reply of a call that gives a page of products.
    /// </summary>
    public class GetProductsObject
    {
        [JsonProperty("data")] public List<ProductDataObject> Data { get; set; }
    }
}
