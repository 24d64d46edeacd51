/*
 * Deserializes a status and a message together with a nested UserDataObject, a notification count,
 * an upload URL and an hmac string.
 */
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Auth
{
    public class StartUpObject
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("message")] public string Message { get; set; }

        /// <summary>
        /// This is kept as a string, as noti_count is, so callers must parse it before doing
        /// arithmetic.
        /// </summary>
        [JsonProperty("limitDisslikes")] public string LimitDisslikes { get; set; }

        [JsonProperty("user_data")] public UserDataObject UserData { get; set; }

        [JsonProperty("noti_count")] public string NotiCount { get; set; }

        [JsonProperty("uploadUrl")] public string UploadUrl { get; set; }

        [JsonProperty("hmac")] public string HMAC { get; set; }
    }
}
