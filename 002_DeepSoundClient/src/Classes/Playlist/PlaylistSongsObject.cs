using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Playlist
{
    /// <summary>
    /// The reply of the create-playlist call that takes a name: the new playlist.
    /// </summary>
    public class PlaylistSongsObject
    {
        [JsonProperty("data")] public PlaylistDataObject Data { get; set; }
    }
}
