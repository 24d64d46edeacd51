using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Playlist
{
    /// <summary>
    /// A playlist as the replies carry it.
    /// </summary>
    public class PlaylistDataObject
    {
        /// <summary>
        /// Every field that the server sent, kept as it came.
        /// </summary>
        [JsonExtensionData] public IDictionary<string, JToken> Fields { get; set; }
    }
}
