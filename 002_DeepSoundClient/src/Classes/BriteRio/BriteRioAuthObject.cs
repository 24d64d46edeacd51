/*
 * Maps the login response body; Authentication returns it with code 200 only when Status is 200,
 * and otherwise reparses the same body as BriteRioErrorObject.
 */
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.BriteRio
{
    public class BriteRioAuthObject
    {
        /// <summary>
        /// A null or absent api_status leaves 0, which fails that check.
        /// </summary>
        [JsonProperty("api_status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }
      
        [JsonProperty("timezone", NullValueHandling = NullValueHandling.Ignore)]
        public string Timezone { get; set; }

        [JsonProperty("access_token", NullValueHandling = NullValueHandling.Ignore)]
        public string AccessToken { get; set; }

        [JsonProperty("user_id", NullValueHandling = NullValueHandling.Ignore)]
        public string UserId { get; set; }
    }
}
