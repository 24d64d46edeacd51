using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Product
{
    /// <summary>
    /// The reply of the product reviews call: the reviews.
    /// </summary>
    public class GetProductReviewsObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
