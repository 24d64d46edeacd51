using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Comments
{
    /// <summary>
    /// The reply of deleting a comment: its code and what the server sent with it.
    /// </summary>
    public class DeleteCommentObject
    {
        [JsonProperty("code")] public string Code { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
