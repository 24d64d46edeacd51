namespace DeepSoundClient.Classes.Global
{
    /// <summary>
    /// One chat message as the replies carry it.
    /// </summary>
    public class ChatMessagesDataObject
    {
    }
}
