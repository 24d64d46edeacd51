/*
 * Maps the user-data response; GetUserData returns it with code 200 only when Status is 200, and
 * otherwise reparses the body as BriteRioErrorObject.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.BriteRio
{
    public class BriteRioUserDataObject
    {
        /// <summary>
        /// A null or absent api_status leaves 0, taking the error path.
        /// </summary>
        [JsonProperty("api_status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }

        [JsonProperty("user_data", NullValueHandling = NullValueHandling.Ignore)]
        public UserDataObject UserData { get; set; }

        /// <summary>
        /// These lists stay null, not empty, when their keys are absent or null; check before
        /// iterating.
        /// </summary>
        [JsonProperty("followers", NullValueHandling = NullValueHandling.Ignore)]
        public List<UserDataObject> Followers { get; set; }

        [JsonProperty("following", NullValueHandling = NullValueHandling.Ignore)]
        public List<UserDataObject> Following { get; set; }

        [JsonProperty("liked_pages", NullValueHandling = NullValueHandling.Ignore)]
        public List<PageClass> LikedPages { get; set; }

        [JsonProperty("joined_groups", NullValueHandling = NullValueHandling.Ignore)]
        public List<GroupClass> JoinedGroups { get; set; }

        [JsonProperty("family", NullValueHandling = NullValueHandling.Ignore)]
        public List<FamilyObject> Family { get; set; }
    }
}
