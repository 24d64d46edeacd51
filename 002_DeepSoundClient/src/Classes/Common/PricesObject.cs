/*
 * Maps a price list response: a status plus a list of entries, each pairing an id with a price
 * kept as text.
 */
namespace DeepSoundClient.Classes.Common
{
    public class PricesObject
    {
        [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Status { get; set; }

        [Newtonsoft.Json.JsonProperty("data", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <DataPrice> Data { get; set; }

        public class DataPrice
        {
            [Newtonsoft.Json.JsonProperty("id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public int Id { get; set; }

            [Newtonsoft.Json.JsonProperty("price", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Price { get; set; }


            /// <summary>
            /// Has no JsonProperty attribute, so Json.NET binds it by its own name; when no such
            /// key arrives it stays false.
            /// </summary>
            public bool Checked { get; set; }
        }
    }
}
