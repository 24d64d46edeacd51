using System.Collections.Generic;
using DeepSoundClient;
using DeepSoundClient.Classes.Global;

namespace DeepSound.Helpers.Utils
{
    /// <summary>
    /// Fills the lists that the app keeps from the replies that carry them.
    /// </summary>
    internal static class BriteRioTools
    {
        internal static void InitializeLatestMusicList(List<SoundDataObject> data) => ListUtils.LatestMusicList = data;
    }
}
