using DeepSoundClient.Classes.Common;

namespace DeepSoundClient
{
    /// <summary>
    /// What the app keeps while it runs: the site's settings, which the app sets once it has them.
    /// </summary>
    public static class ListUtils
    {
        public static SettingsSiteObject SettingsSiteList { get; set; }
    }
}
