using System.Collections.Generic;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.User
{
    /// <summary>
    /// The reply of the top artists and pro users calls: the users.
    /// </summary>
    public class TopArtistsObject
    {
        [JsonProperty("data")] public List<UserDataObject> Data { get; set; }
    }
}
