using Newtonsoft.Json;

namespace DeepSoundClient.Classes.BriteRio
{
    /// <summary>
    /// Unlike the other BriteRio objects, api_status is a string here, so success reads as "200".
    /// </summary>
    public class BriteRioAuthMessageObject
    {
        [JsonProperty("api_status", NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; }

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty("user_id", NullValueHandling = NullValueHandling.Ignore)]
        public string UserId { get; set; }
    }
}
