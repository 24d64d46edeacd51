using System.Collections.Generic;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Playlist
{
    /// <summary>
    /// The reply of the get-playlist-songs call: the playlist's tracks.
    /// </summary>
    public class GetPlaylistSongObject
    {
        [JsonProperty("data")] public List<SoundDataObject> Data { get; set; }
    }
}
