/*
 * Models one feed activity entry as read from JSON with Newtonsoft.Json: the acting user under
 * USER_DATA, a flat set of s_-prefixed track fields, activity metadata, and optional nested album,
 * event and product objects. The TRACK_DATA key may hold either a track object or a bare boolean,
 * so the property's attribute routes it through TrackDataConverter into the TrackDataUnion struct.
 * JsonSettingsHolder bundles serializer settings that register the same converter along with an
 * ISO date converter, for callers that choose to deserialize with them.
 */
using System;
using System.Globalization;
using DeepSoundClient.Classes.Albums;
using DeepSoundClient.Classes.Event;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Product;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DeepSoundClient.Classes.User
{
    public class ActivityDataObject
    {
        /// <summary>
        /// Every mapped property ignores nulls, so a JSON null leaves the property at its default;
        /// value-type fields such as SId, SPrice and IsSongOwner then read as 0 or false rather
        /// than failing.
        /// </summary>
        [JsonProperty("USER_DATA", NullValueHandling = NullValueHandling.Ignore)]
        public UserDataObject UserData { get; set; }

        [JsonProperty("s_time", NullValueHandling = NullValueHandling.Ignore)]
        public string STime { get; set; }
        [JsonProperty("s_name", NullValueHandling = NullValueHandling.Ignore)]
        public string SName { get; set; }
        [JsonProperty("s_duration", NullValueHandling = NullValueHandling.Ignore)]
        public string SDuration { get; set; }
        [JsonProperty("s_thumbnail", NullValueHandling = NullValueHandling.Ignore)]
        public string SThumbnail { get; set; }
        [JsonProperty("s_id", NullValueHandling = NullValueHandling.Ignore)]
        public int SId { get; set; }
        [JsonProperty("s_url", NullValueHandling = NullValueHandling.Ignore)]
        public string SUrl { get; set; }
        [JsonProperty("s_audio_id", NullValueHandling = NullValueHandling.Ignore)]
        public string SAudioId { get; set; }
        [JsonProperty("s_price", NullValueHandling = NullValueHandling.Ignore)]
        public double SPrice { get; set; }
        [JsonProperty("s_category", NullValueHandling = NullValueHandling.Ignore)]
        public string SCategory { get; set; }
        
        [JsonProperty("a_id", NullValueHandling = NullValueHandling.Ignore)]
        public int AId { get; set; }
        [JsonProperty("a_type", NullValueHandling = NullValueHandling.Ignore)]
        public string AType { get; set; }
        /// <summary>
        /// Nullable, unlike IsSongOwner, so an absent or null value stays distinct from false.
        /// </summary>
        [JsonProperty("a_owner", NullValueHandling = NullValueHandling.Ignore)]
        public bool? AOwner { get; set; }
        /// <summary>
        /// Read as a DateTime; under JsonSettingsHolder's settings, an ISO string without an offset
        /// is taken as UTC.
        /// </summary>
        [JsonProperty("activity_time", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime ActivityTime { get; set; }
        [JsonProperty("activity_time_formatted", NullValueHandling = NullValueHandling.Ignore)]
        public string ActivityTimeFormatted { get; set; }
        [JsonProperty("activity_text", NullValueHandling = NullValueHandling.Ignore)]
        public string ActivityText { get; set; }
        [JsonProperty("album_text", NullValueHandling = NullValueHandling.Ignore)]
        public string AlbumText { get; set; }
        [JsonProperty("album", NullValueHandling = NullValueHandling.Ignore)]
        public DataAlbumsObject Album { get; set; }
        [JsonProperty("isSongOwner", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsSongOwner { get; set; }

        /// <summary>
        /// The converter attribute applies even when the caller's settings do not register
        /// TrackDataConverter; the property stays null when the key is absent.
        /// </summary>
        [JsonProperty("TRACK_DATA", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(TrackDataConverter))]
        public TrackDataUnion? TrackData { get; set; }
        [JsonProperty("event_data", NullValueHandling = NullValueHandling.Ignore)]
        public EventDataObject EventData { get; set; }
        [JsonProperty("product_data", NullValueHandling = NullValueHandling.Ignore)]
        public ProductDataObject ProductData { get; set; }

        /// <summary>
        /// Holds one of two shapes from TRACK_DATA, a track object in TrackDataClass or a boolean
        /// in Bool, and the field that was not read stays null. The implicit conversions let code
        /// assign a bool or a SoundDataObject directly, e.g. TrackData = false.
        /// </summary>
        public struct TrackDataUnion
        {
            public SoundDataObject TrackDataClass;
            public bool? Bool;

            public static implicit operator TrackDataUnion(bool Bool) => new TrackDataUnion { Bool = Bool };
            public static implicit operator TrackDataUnion(SoundDataObject trackDataClass) => new TrackDataUnion { TrackDataClass = trackDataClass };
        }

        internal static class JsonSettingsHolder
        {
            /// <summary>
            /// DateParseHandling.None keeps date-like strings as strings until a DateTime target
            /// asks for them, and MetadataPropertyHandling.Ignore stops keys such as $type or $id
            /// from being treated as serializer metadata.
            /// </summary>
            public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
            {
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
                Converters =
                {
                    TrackDataConverter.Instance,
                    new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
                },
            };
        }

        internal class TrackDataConverter : JsonConverter
        {
            /// <summary>
            /// Stateless, so this single shared instance can be used for every read and write,
            /// including the one in JsonSettingsHolder.
            /// </summary>
            public static readonly TrackDataConverter Instance = new TrackDataConverter();

            /// <summary>
            /// Accepts both the struct and its nullable form because the property is declared as
            /// TrackDataUnion?.
            /// </summary>
            public override bool CanConvert(Type objectType) => objectType == typeof(TrackDataUnion) || objectType == typeof(TrackDataUnion?);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Dispatches on the current token: an object is deserialized as a SoundDataObject,
                // and a true or false literal as a bool.
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        var objectValue = serializer.Deserialize<SoundDataObject>(reader);
                        return new TrackDataUnion { TrackDataClass = objectValue };
                    case JsonToken.Boolean:
                        var boolValue = serializer.Deserialize<bool>(reader);
                        return new TrackDataUnion { Bool = boolValue };
                }
                // Any other token, such as a number, string or array, ends reading with an
                // exception.
                throw new Exception(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~-1787274504 ^ 1787188503), 60418));
            }

            public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
            {
                var value = (TrackDataUnion)untypedValue;
                // Bool is checked first, so if both fields are set only the boolean is written;
                // e.g. { Bool = true, TrackDataClass = x } serializes as true.
                if (value.Bool.HasValue)
                {
                    serializer.Serialize(writer, value.Bool.Value);
                    return;
                }
                if (value.TrackDataClass != null)
                {
                    serializer.Serialize(writer, value.TrackDataClass);
                    return;
                }
                // A union with neither field set cannot be written and throws.
                throw new Exception(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1724625017 ^ -1724530725), 63318));
            }
        }
    }
}
