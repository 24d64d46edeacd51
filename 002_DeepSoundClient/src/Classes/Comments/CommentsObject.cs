/*
 * Wraps a comments list response: a status and code at the top, then a data object carrying a
 * count and the list of CommentsDataObject items.
 */
namespace DeepSoundClient.Classes.Comments
{
    public class CommentsObject
    {
        [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Status { get; set; }

        [Newtonsoft.Json.JsonProperty("code", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Code { get; set; }

        [Newtonsoft.Json.JsonProperty("data", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DataComments DataComments { get; set; }
    }

    public class DataComments
    {
        /// <summary>
        /// Filled from the JSON count key on its own, so nothing here ties it to the number of
        /// items in Data.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("count", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Count { get; set; }

        [Newtonsoft.Json.JsonProperty("data", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <CommentsDataObject> Data { get; set; }
    }
}
