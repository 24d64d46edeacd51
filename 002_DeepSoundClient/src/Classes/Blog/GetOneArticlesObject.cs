using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Blog
{
    /// <summary>
    /// The reply of the article info call: the one article asked for.
    /// </summary>
    public class GetOneArticlesObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
