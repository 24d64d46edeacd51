using System;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Chat
{
    internal static class ChatJsonConverters
    {
        /// <summary>
        /// Listed among the conversation list's converters; no type of the chat replies is its own,
        /// so it takes part in no conversion.
        /// </summary>
        internal class SubmitionConverter : JsonConverter
        {
            public static readonly SubmitionConverter Instance = new SubmitionConverter();

            public override bool CanConvert(Type objectType) => false;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => throw new NotSupportedException();

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
