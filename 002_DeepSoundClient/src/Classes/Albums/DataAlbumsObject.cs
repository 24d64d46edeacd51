namespace DeepSoundClient.Classes.Albums
{
    /// <summary>
    /// An album as the lists of albums carry it.
    /// </summary>
    public class DataAlbumsObject
    {
    }
}
