namespace DeepSoundClient.Classes.BriteRio
{
    /// <summary>
    /// A page of the social site that a user liked.
    /// </summary>
    public class PageClass
    {
    }
}
