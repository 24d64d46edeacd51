/*
 * Maps one address record to and from JSON with the same keys as AddressDataObject;
 * CreateAddressObject and the Addresses list use this class instead.
 */
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Addresses
{
    public class DataAddressObject
    {
        [JsonProperty("id")] public string Id { get; set; }

        [JsonProperty("name")] public string Name { get; set; }

        [JsonProperty("phone")] public string Phone { get; set; }

        [JsonProperty("address")] public string Address { get; set; }

        [JsonProperty("country")] public string Country { get; set; }

        [JsonProperty("city")] public string City { get; set; }

        [JsonProperty("zip")] public string Zip { get; set; }
    }
}
