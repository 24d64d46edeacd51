using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Global
{
    /// <summary>
    /// A user of the service as the replies carry it.
    /// </summary>
    public class UserDataObject
    {
        /// <summary>
        /// Every field that the server sent, kept as it came.
        /// </summary>
        [JsonExtensionData] public IDictionary<string, JToken> Fields { get; set; }
    }
}
