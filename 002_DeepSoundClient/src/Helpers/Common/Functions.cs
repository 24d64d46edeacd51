using System.Net.Http;
using System.Threading.Tasks;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;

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
        internal static Task<(int, object)> GetApiReply(HttpResponseMessage response) => DeepSoundApi.ParseReply<MessageDataObject>(response);
    }
}
