/*
 * Deserializes a status, a message and a list of DataAddressObject records; a class of the same
 * name lives in the Address namespace, so the using directives choose between them.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Addresses
{
    /// <summary>
    /// This variant also maps "address_limit".
    /// </summary>
    public class DataAddressList
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("message")] public string Message { get; set; }

        /// <summary>
        /// Stays 0 when the key is absent.
        /// </summary>
        [JsonProperty("address_limit")] public int AddressLimit { get; set; }

        [JsonProperty("data")] public ObservableCollection<DataAddressObject> Data { get; set; }
    }
}
