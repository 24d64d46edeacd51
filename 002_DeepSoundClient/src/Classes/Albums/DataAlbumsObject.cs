using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Albums
{
    /// <summary>
    /// An album as the lists of albums carry it.
    /// </summary>
    public class DataAlbumsObject
    {
        /// <summary>
        /// Every field that the server sent, kept as it came.
        /// </summary>
        [JsonExtensionData] public IDictionary<string, JToken> Fields { get; set; }
    }
}
