namespace DeepSoundClient.Classes.Songs
{
    /// <summary>
    /// The album data that the update-album reply carries.
    /// </summary>
    public class AlbumDataObject
    {
    }
}
