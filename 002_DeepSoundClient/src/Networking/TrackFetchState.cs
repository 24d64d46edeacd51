using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSound.Networking
{
    /// <summary>
    /// Holds the reply of a tracks request until it is parsed.
    /// </summary>
    internal class TrackFetchState
    {
        internal HttpResponseMessage Response { get; set; }

        /// <summary>
        /// A "message" of "success" gives 200 and the reply's data; any other gives 400 and the
        /// server's error. A body that is not JSON throws.
        /// </summary>
        internal async Task<(int apiStatus, object respond)> ParseResponseAsync()
        {
            var json = await Response.Content.ReadAsStringAsync();
            if (JObject.Parse(json)["message"]?.ToString() == "success")
                return (200, JsonConvert.DeserializeObject<MessageDataObject>(json));

            return (400, JsonConvert.DeserializeObject<ErrorObject>(json));
        }
    }
}
