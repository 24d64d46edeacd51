using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSound.Networking
{
    internal static class JsonHelpers
    {
        /// <summary>
        /// Whether the text is one JSON value.
        /// </summary>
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
