/*
 * Maps a response whose data wraps a count and a user list, so callers reach users through
 * Data.UserList rather than a top-level array. A null status or count reads as 0, and a null list
 * stays null.
 */
using System.Collections.Generic;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.User
{
    public class FollowersObject
    {
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public DataUser Data { get; set; }

        public class DataUser
        {
            [JsonProperty("count", NullValueHandling = NullValueHandling.Ignore)]
            public int Count { get; set; }
            [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
            public List<UserDataObject> UserList { get; set; }
        }
    }
}
