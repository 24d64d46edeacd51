using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.BriteRio
{
    /// <summary>
    /// A user of the social site that signs users in.
    /// </summary>
    public class UserDataObject
    {
        /// <summary>
        /// Every field that the server sent, kept as it came.
        /// </summary>
        [JsonExtensionData] public IDictionary<string, JToken> Fields { get; set; }
    }
}
