namespace DeepSoundClient.Classes.BriteRio
{
    /// <summary>
    /// A user of the social site that signs users in.
    /// </summary>
    public class UserDataObject
    {
    }
}
