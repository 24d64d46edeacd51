using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Blog
{
    /// <summary>
    /// The reply of the article call: the article with the id asked for.
    /// </summary>
    public class GetArticleByIdObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
