using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Blog
{
    /// <summary>
    /// The reply of the articles call: a page of articles.
    /// </summary>
    public class GetArticlesObject
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
