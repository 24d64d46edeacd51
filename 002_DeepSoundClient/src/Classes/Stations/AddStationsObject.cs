using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the add-station call: the station added.
    /// </summary>
    public class AddStationsObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
