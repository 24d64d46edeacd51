using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Event
{
    /// <summary>
    /// The reply of the get-event call: the event.
    /// </summary>
    public class GetEventObject
    {
        [JsonProperty("data")] public EventDataObject Data { get; set; }
    }
}
