/*
 * Maps a search response whose data groups results by kind: songs, albums, artists, playlists,
 * events and products. Songs can arrive either as a JSON array or as a JSON object keyed by
 * string. They are read into SearchSongsDataUnion through SearchSongsDataUnionConverter, which
 * looks at the first token and fills one of the union's two fields. SerializerSettingsHolder keeps
 * a settings object that registers the same converter next to an ISO date converter.
 */
namespace DeepSoundClient.Classes.Common
{
    public class SearchObject
    {
        [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Status { get; set; }

        [Newtonsoft.Json.JsonProperty("data", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Data Data { get; set; }
    }

    public class Data
    {
        /// <summary>
        /// The attribute hands this property to the union converter, so reading yields a union with
        /// either AnythingArray or NewReleasesDataList set.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("songs", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(SearchSongsDataUnionConverter))]
        public SearchSongsDataUnion? Songs { get; set; }

        [Newtonsoft.Json.JsonProperty("albums", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <DeepSoundClient.Classes.Albums.DataAlbumsObject> Albums { get; set; }

        [Newtonsoft.Json.JsonProperty("artist", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <DeepSoundClient.Classes.Global.UserDataObject> Artist { get; set; }

        [Newtonsoft.Json.JsonProperty("playlist", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <DeepSoundClient.Classes.Playlist.PlaylistDataObject> Playlist { get; set; }

        [Newtonsoft.Json.JsonProperty("events", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <DeepSoundClient.Classes.Event.EventDataObject> Events { get; set; }

        [Newtonsoft.Json.JsonProperty("products", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List <DeepSoundClient.Classes.Product.ProductDataObject> Products { get; set; }

        /// <summary>
        /// Consumers tell the shapes apart by which field is non-null. For example, "songs":[{...}]
        /// gives AnythingArray with one item and leaves NewReleasesDataList null, while
        /// "songs":{"7":{...}} gives NewReleasesDataList with key "7".
        /// </summary>
        public struct SearchSongsDataUnion
        {
            public System.Collections.Generic.List <DeepSoundClient.Classes.Global.SoundDataObject> AnythingArray;
            public System.Collections.Generic.Dictionary <string, DeepSoundClient.Classes.Global.SoundDataObject> NewReleasesDataList;

            /// <summary>
            /// Lets a list be assigned straight to a union value, leaving the dictionary field
            /// null; the operator below does the same for a dictionary.
            /// </summary>
            public static implicit operator SearchSongsDataUnion(System.Collections.Generic.List <DeepSoundClient.Classes.Global.SoundDataObject> anythingArray) => new SearchSongsDataUnion { AnythingArray = anythingArray };

            public static implicit operator SearchSongsDataUnion(System.Collections.Generic.Dictionary <string, DeepSoundClient.Classes.Global.SoundDataObject> songsById) => new SearchSongsDataUnion { NewReleasesDataList = songsById };
        }

        internal class SearchSongsDataUnionConverter : Newtonsoft.Json.JsonConverter
        {
            /// <summary>
            /// Matches both the struct and its nullable form, so the converter also applies when
            /// listed in a settings Converters collection.
            /// </summary>
            public override bool CanConvert(System.Type t) => t == typeof(SearchSongsDataUnion) || t == typeof(SearchSongsDataUnion?);

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, System.Type t, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        var objectValue = serializer.Deserialize <System.Collections.Generic.Dictionary <string, DeepSoundClient.Classes.Global.SoundDataObject>>(reader);

                        return new SearchSongsDataUnion { NewReleasesDataList = objectValue };

                    case Newtonsoft.Json.JsonToken.StartArray:
                        var arrayValue = serializer.Deserialize <System.Collections.Generic.List <DeepSoundClient.Classes.Global.SoundDataObject>>(reader);

                        return new SearchSongsDataUnion { AnythingArray = arrayValue };
                }

                // Any other token, such as a string or number in place of songs, ends here and
                // makes deserialization fail with an exception.
                throw new System.Exception(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~502910346 ^ -502806571), 60886));
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object untypedValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                var value = (SearchSongsDataUnion)untypedValue;
                // The list is checked first, so if both fields were set only the list would be
                // written; a union with neither field set falls through to the exception below.
                if (value.AnythingArray != null)
                {
                    serializer.Serialize(writer, value.AnythingArray);

                    return;
                }

                if (value.NewReleasesDataList != null)
                {
                    serializer.Serialize(writer, value.NewReleasesDataList);

                    return;
                }

                throw new System.Exception(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(727640602 ^ 727654370), 57705));
            }

            /// <summary>
            /// The shared instance that SerializerSettingsHolder registers.
            /// </summary>
            public static readonly SearchSongsDataUnionConverter Instance = new SearchSongsDataUnionConverter();
        }

        internal static class SerializerSettingsHolder
        {
            /// <summary>
            /// Metadata keys such as $type are not given special handling, date-like strings stay
            /// strings while tokens are read, and the ISO converter treats a date with no offset as
            /// UTC.
            /// </summary>
            public static readonly Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
            {
                MetadataPropertyHandling = Newtonsoft.Json.MetadataPropertyHandling.Ignore,
                DateParseHandling = Newtonsoft.Json.DateParseHandling.None,
                Converters =
        {
            SearchSongsDataUnionConverter.Instance,
            new Newtonsoft.Json.Converters.IsoDateTimeConverter
            {
                DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal
            },
        }
            };
        }
    }
}
