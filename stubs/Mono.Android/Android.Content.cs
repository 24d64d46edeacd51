// Stand-in for the Android platform's Android.Content namespace: the context with its package name,
// its shared preferences (kept in memory) and its texts by resource id.
using System.Collections.Generic;
using System.Reflection;
using Android.Content.Res;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
    }

    public class Context
    {
        private readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();

        /// <summary>
        /// The application's package: the name of the program that runs.
        /// </summary>
        public string PackageName => Assembly.GetEntryAssembly()?.GetName().Name;

        public Resources Resources { get; } = new Resources();

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out var shared))
                    preferences[name] = shared = new SharedPreferences();
                return shared;
            }
        }

        public string GetText(int resId) => Resources.GetString(resId);

        private class SharedPreferences : ISharedPreferences
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public string GetString(string key, string defValue) => values.TryGetValue(key, out var value) ? value : defValue;
        }
    }
}
