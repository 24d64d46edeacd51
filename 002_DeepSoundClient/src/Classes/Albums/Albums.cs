/*
 * Defines the JSON shapes that the album create and update calls read on success. Each holds the
 * api_status string, plus either the new album's id or the updated album's data.
 */
using Newtonsoft.Json;
using DeepSoundClient.Classes.Songs;

namespace DeepSoundClient.Classes.Albums
{
    #region Submit Album

    public class SubmitAlbumObject
    {
        [JsonProperty("api_status")]
        public string ApiStatus { get; set; }

        [JsonProperty("album_id")]
        public string AlbumId { get; set; }
    }

    #endregion

    #region Update Album

    public class UpdateAlbumObject
    {
        [JsonProperty("api_status")]
        public string ApiStatus { get; set; }

        /// <summary>
        /// Filled from the reply's album_data field.
        /// </summary>
        [JsonProperty("album_data")]
        public AlbumDataObject AlbumData { get; set; }
    }

    #endregion

}
