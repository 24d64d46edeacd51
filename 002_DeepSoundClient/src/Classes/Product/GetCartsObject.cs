using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Product
{
    /// <summary>
    /// The reply of the carts call: the items in the cart.
    /// </summary>
    public class GetCartsObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
