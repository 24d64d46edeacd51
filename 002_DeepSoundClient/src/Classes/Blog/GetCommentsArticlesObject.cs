using System.Collections.Generic;
using DeepSoundClient.Classes.Comments;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Blog
{
    /// <summary>
    /// The reply of the article comments call: the comments of the article.
    /// </summary>
    public class GetCommentsArticlesObject
    {
        [JsonProperty("data")] public List<CommentsDataObject> Data { get; set; }
    }
}
