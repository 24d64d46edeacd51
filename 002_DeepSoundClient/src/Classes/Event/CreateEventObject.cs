using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Event
{
    /// <summary>
    /// The reply of the create-event call: the new event.
    /// </summary>
    public class CreateEventObject
    {
        [JsonProperty("data")] public EventDataObject Data { get; set; }
    }
}
