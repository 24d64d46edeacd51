/*
 * Maps a JSON album page, a count plus a data array of DataAlbumsObject entries; nulls leave 0 and
 * a null list.
 */
using System.Collections.Generic;
using DeepSoundClient.Classes.Albums;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.User
{
    public class AlbumsObject
    {
        [JsonProperty("count", NullValueHandling = NullValueHandling.Ignore)]
        public int Count { get; set; }
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public List<DataAlbumsObject> Data { get; set; }
    }

}
