namespace DeepSoundClient.Classes.Event
{
    /// <summary>
    /// An event as the replies carry it.
    /// </summary>
    public class EventDataObject
    {
    }
}
