using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSound.Networking
{
    /// <summary>
    /// Holds a call's reply until it is parsed: 200 and the MessageObject when "api_status" is
    /// "200", else 400 and the ErrorObject. A body that is not JSON throws.
    /// </summary>
    internal class ResponseHolder
    {
        internal HttpResponseMessage Response { get; set; }

        internal async Task<(int, object)> ParseResponse()
        {
            var respond = await Response.Content.ReadAsStringAsync();
            if ((JObject.Parse(respond)["api_status"]?.ToString() ?? "400") == "200")
                return (200, JsonConvert.DeserializeObject<MessageObject>(respond));
            return (400, JsonConvert.DeserializeObject<ErrorObject>(respond));
        }
    }
}
