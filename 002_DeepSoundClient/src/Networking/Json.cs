using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSound.Networking
{
    /// <summary>
    /// Tells a reply's body that is JSON from one that is not (an HTML page, an empty body).
    /// </summary>
    internal static class Json
    {
        internal static bool IsJson(string text)
        {
            try
            {
                JToken.Parse(text);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }
    }
}
