/*
 * Pairs a status string with one address record, typed as DataAddressObject from the Addresses
 * namespace.
 */
using DeepSoundClient.Classes.Addresses;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Address
{
    public class CreateAddressObject
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("data")] public DataAddressObject Data { get; set; }
    }
}
