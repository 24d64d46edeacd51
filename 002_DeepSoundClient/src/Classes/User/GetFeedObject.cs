/*
 * Maps a feed response: a status code and a flat list of ActivityDataObject entries, each of which
 * may carry a track, album, event or product.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.User
{
    public class GetFeedObject
    {
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public List<ActivityDataObject> Data { get; set; }
    }
}
