using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Event
{
    /// <summary>
    /// The reply of the event lists (all events, or one user's): the events.
    /// </summary>
    public class TheEventsObject
    {
        [JsonProperty("data")] public List<EventDataObject> Data { get; set; }
    }
}
