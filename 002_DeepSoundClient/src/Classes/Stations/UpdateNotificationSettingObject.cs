using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Stations
{
    /// <summary>
    /// The reply of the notification-settings update: the settings as saved.
    /// </summary>
    public class UpdateNotificationSettingObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
