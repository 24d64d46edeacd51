using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Articles
{
    /// <summary>
    /// The reply of the articles call: a page of articles.
    /// </summary>
    public class GetArticles
    {
        [JsonProperty("data")] public List<JObject> Data { get; set; }
    }
}
