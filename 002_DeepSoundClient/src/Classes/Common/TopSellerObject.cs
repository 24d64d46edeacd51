/*
 * Maps a top sellers response: a status with lists of albums and songs.
 */
namespace DeepSoundClient.Classes.Common
{
    public class TopSellerObject
    {
        [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Status { get; set; }

        [Newtonsoft.Json.JsonProperty("albums", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <DeepSoundClient.Classes.Albums.DataAlbumsObject> Albums { get; set; }

        /// <summary>
        /// A plain list with no union converter, unlike the search songs field, so a songs value
        /// shaped as an object fails to deserialize here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("songs", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <DeepSoundClient.Classes.Global.SoundDataObject> Songs { get; set; }
    }
}
