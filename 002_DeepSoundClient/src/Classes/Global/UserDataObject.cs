namespace DeepSoundClient.Classes.Global
{
    /// <summary>
    /// A user of the service as the replies carry it.
    /// </summary>
    public class UserDataObject
    {
    }
}
