using System.Collections.Generic;
using DeepSoundClient.Classes.Common;
using DeepSoundClient.Classes.Global;

namespace DeepSoundClient
{
    /// <summary>
    /// What the app keeps while it runs: the site's settings, which the app sets once it has them,
    /// and the latest music, which the latest-music call fills.
    /// </summary>
    public static class ListUtils
    {
        public static SettingsSiteObject SettingsSiteList { get; set; }

        public static List<SoundDataObject> LatestMusicList { get; set; }
    }
}
