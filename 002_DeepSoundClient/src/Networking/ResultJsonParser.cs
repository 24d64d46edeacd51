using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace DeepSound.Networking
{
    /// <summary>
    /// Reads a reply's status and its data. A body that is not JSON throws.
    /// </summary>
    internal static class ResultJsonParser
    {
        internal static Task<(int apiStatus, JToken data)> ParseDataJson(string json)
        {
            var reply = JObject.Parse(json);
            int.TryParse(reply["status"]?.ToString(), out var status);
            return Task.FromResult((status, reply["data"]));
        }
    }
}
