// Stand-in for the Android platform's Android.App namespace: the application's context.
using Android.Content;

namespace Android.App
{
    public class Application
    {
        public static Context Context { get; } = new Context();
    }
}
