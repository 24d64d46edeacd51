using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Blog
{
    /// <summary>
    /// The reply of the create call: what was posted.
    /// </summary>
    public class CreateCommentsArticlesObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
