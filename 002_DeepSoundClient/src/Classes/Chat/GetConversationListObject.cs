/*
 * Maps a conversation-list response into objects, where each conversation carries a user, a seen
 * count, a chat time and a last message whose JSON form is either a boolean or a message object.
 * GetLastMessageUnion holds whichever form arrived. LastMessageJsonConverter is attached to the
 * property by attribute; it picks the field from the current token when reading and writes back
 * the field that is set. JsonSettingsHolder puts that converter, together with two others, into
 * one shared settings instance for callers that serialize or deserialize with explicit settings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DeepSoundClient.Classes.Global;

namespace DeepSoundClient.Classes.Chat
{
    public class GetConversationListObject
    {
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public long Status { get; set; }

        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public List<DataConversation> Data { get; set; }
    }

    public class DataConversation
    {
        [JsonProperty("user", NullValueHandling = NullValueHandling.Ignore)]
        public UserDataObject User { get; set; }

        [JsonProperty("get_count_seen", NullValueHandling = NullValueHandling.Ignore)]
        public long GetCountSeen { get; set; }

        [JsonProperty("get_last_message", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(LastMessageJsonConverter))]
        public GetLastMessageUnion? GetLastMessage { get; set; }

        [JsonProperty("chat_time", NullValueHandling = NullValueHandling.Ignore)]
        public long ChatTime { get; set; }

        /// <summary>
        /// Only one of the two fields is meant to be set; a default instance has both null, which
        /// WriteJson rejects.
        /// </summary>
        public struct GetLastMessageUnion
        {
            public bool? Bool;
            public ChatMessagesDataObject GetLastMessageClass;

            /// <summary>
            /// Implicit conversions let code assign a bool or a message object straight to
            /// GetLastMessage, e.g. GetLastMessage = false gives Bool = false and
            /// GetLastMessageClass = null.
            /// </summary>
            public static implicit operator GetLastMessageUnion(bool Bool) => new GetLastMessageUnion { Bool = Bool };
            public static implicit operator GetLastMessageUnion(ChatMessagesDataObject GetLastMessageClass) => new GetLastMessageUnion { GetLastMessageClass = GetLastMessageClass };
        }

        internal static class JsonSettingsHolder
        {
            /// <summary>
            /// Metadata properties such as $type are read as ordinary data, date-like strings stay
            /// strings instead of becoming DateTime, and the ISO converter treats dates without an
            /// offset as UTC.
            /// </summary>
            public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
            {
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
                Converters =
                {
                    LastMessageJsonConverter.Instance,
                    ChatJsonConverters.SubmitionConverter.Instance,
                    new IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
                },
            };
        }

        internal class LastMessageJsonConverter : JsonConverter
        {
            /// <summary>
            /// Accepts both the struct and its nullable form, since the property is declared as
            /// GetLastMessageUnion?.
            /// </summary>
            public override bool CanConvert(Type t) => t == typeof(GetLastMessageUnion) || t == typeof(GetLastMessageUnion?);

            public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
            {
                // The token type picks the branch: true or false fills Bool, and an opening brace
                // is deserialized as a message object; any other token reaching here, such as a
                // number or string, throws with the Res.WrongGetLast message.
                switch (reader.TokenType)
                {
                    case JsonToken.Boolean:
                        var boolValue = serializer.Deserialize<bool>(reader);
                        return new GetLastMessageUnion { Bool = boolValue };
                    case JsonToken.StartObject:
                        var getLastMessageClass = serializer.Deserialize<ChatMessagesDataObject>(reader);
                        return new GetLastMessageUnion { GetLastMessageClass = getLastMessageClass };
                }
                throw new Exception(Res.WrongGetLast);
            }

            public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
            {
                var value = (GetLastMessageUnion)untypedValue;
                // Bool is checked first, so if both fields were set only the boolean is written; a
                // value with neither set throws.
                if (value.Bool != null)
                {
                    serializer.Serialize(writer, value.Bool.Value);
                    return;
                }
                if (value.GetLastMessageClass != null)
                {
                    serializer.Serialize(writer, value.GetLastMessageClass);
                    return;
                }
                throw new Exception(Res.WrongGetLast);
            }
            /// <summary>
            /// One shared stateless instance, which JsonSettingsHolder also registers.
            /// </summary>
            public static readonly LastMessageJsonConverter Instance = new LastMessageJsonConverter();
        }
    }
}
