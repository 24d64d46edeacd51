using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSound.Networking
{
    /// <summary>
    /// Holds a call's response until it is read: 200 and the MessageDataObject when api_status is
    /// "200", else 400 and the ErrorObject. A body that is not JSON throws.
    /// </summary>
    internal class ParseResponseHolder
    {
        internal HttpResponseMessage Response { get; set; }

        internal async Task<(int, object)> ParseResponse()
        {
            var json = await Response.Content.ReadAsStringAsync();
            if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200")
                return (200, JsonConvert.DeserializeObject<MessageDataObject>(json));
            return (400, JsonConvert.DeserializeObject<ErrorObject>(json));
        }
    }
}
