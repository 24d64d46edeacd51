namespace DeepSoundClient.Classes.Playlist
{
    /// <summary>
    /// A playlist as the replies carry it.
    /// </summary>
    public class PlaylistDataObject
    {
    }
}
