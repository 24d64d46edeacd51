/*
 * Deserializes a status, a message and a list of AddressDataObject records; the list is an
 * ObservableCollection, so data bindings see later additions and removals.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Address
{
    public class DataAddressList
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("message")] public string Message { get; set; }

        [JsonProperty("data")] public ObservableCollection<AddressDataObject> Data { get; set; }
    }
}
