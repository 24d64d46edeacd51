using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Common
{
    /// <summary>
    /// The site's settings, as the calls that depend on them read them.
    /// </summary>
    public class SettingsSiteObject
    {
        [JsonProperty("active_selling_song")] public bool ActiveSellingSong { get; set; }
    }
}
