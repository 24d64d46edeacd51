using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.BriteRio
{
    /// <summary>
    /// A page of the social site that a user liked.
    /// </summary>
    public class PageClass
    {
        /// <summary>
        /// Every field that the server sent, kept as it came.
        /// </summary>
        [JsonExtensionData] public IDictionary<string, JToken> Fields { get; set; }
    }
}
