using System.Collections.Generic;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.User
{
    /// <summary>
    /// A flat track array under "data", unlike LikedObject, which nests a count and list.
    /// </summary>
    public class GetSoundDataObject
    {
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public List<SoundDataObject> Data { get; set; }
    }
}
