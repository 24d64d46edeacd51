/*
 * Deserialization target for a response holding a numeric status and a list of chat message
 * objects, each mapped by the JSON key named in its attribute.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DeepSoundClient.Classes.Global;

namespace DeepSoundClient.Classes.Chat
{
    public class GetChatConversationsObject
    {
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public long Status { get; set; }

        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public List<ChatMessagesDataObject> Data { get; set; }
    }
}
