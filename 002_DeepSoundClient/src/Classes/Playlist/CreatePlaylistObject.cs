using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Playlist
{
    /// <summary>
    /// The reply of the update-playlist call: the playlist as it now is.
    /// </summary>
    public class CreatePlaylistObject
    {
        [JsonProperty("data")] public PlaylistDataObject Data { get; set; }
    }
}
