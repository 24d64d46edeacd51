/*
 * Maps one address record to and from JSON through Newtonsoft.Json, with each property bound to
 * the key named in its attribute.
 */
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Address
{
    public class AddressDataObject
    {
        [JsonProperty("id")] public string Id { get; set; }

        [JsonProperty("name")] public string Name { get; set; }

        [JsonProperty("phone")] public string Phone { get; set; }

        [JsonProperty("address")] public string Address { get; set; }

        [JsonProperty("country")] public string Country { get; set; }

        [JsonProperty("city")] public string City { get; set; }

        /// <summary>
        /// A missing key leaves this property null.
        /// </summary>
        [JsonProperty("zip")] public string Zip { get; set; }
    }
}
