using System.Collections.Generic;
using DeepSoundClient.Classes.Albums;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the user-albums call: the user's albums.
    /// </summary>
    public class UserAlbumsStationObject
    {
        [JsonProperty("data")] public List<DataAlbumsObject> Data { get; set; }
    }
}
