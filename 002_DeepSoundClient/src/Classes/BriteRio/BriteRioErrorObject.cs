/*
 * Maps an API failure body, parsed from the same response once Status isn't 200; GetUserData
 * returns it with code 400, Authentication with 404.
 */
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.BriteRio
{
    public class BriteRioErrorObject
    {
        [JsonProperty("api_status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }

        /// <summary>
        /// Null when the body has no errors object.
        /// </summary>
        [JsonProperty("errors", NullValueHandling = NullValueHandling.Ignore)]
        public Errors Error { get; set; }

        public class Errors
        {
            [JsonProperty("error_id", NullValueHandling = NullValueHandling.Ignore)]
            public string ErrorId { get; set; }

            [JsonProperty("error_text", NullValueHandling = NullValueHandling.Ignore)]
            public string ErrorText { get; set; }
        }
    }
}
