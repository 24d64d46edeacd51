using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Helpers.Common
{
    /// <summary>
    /// Reads the web API's replies into the calls' result pair.
    /// </summary>
    internal static class Functions
    {
        /// <summary>
        /// 200 and a MessageDataObject when api_status is "200", else 400 and the ErrorObject; a body
        /// that is not JSON throws.
        /// </summary>
        internal static async Task<(int, object)> GetApiReply(HttpResponseMessage response)
        {
            var json = await response.Content.ReadAsStringAsync();
            if (JObject.Parse(json)["api_status"]?.ToString() == "200")
                return (200, JsonConvert.DeserializeObject<MessageDataObject>(json));

            return (400, JsonConvert.DeserializeObject<ErrorObject>(json));
        }
    }
}
