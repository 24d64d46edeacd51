namespace DeepSoundClient.Classes.Global
{
    /// <summary>
    /// A track as the replies carry it.
    /// </summary>
    public class SoundDataObject
    {
    }
}
