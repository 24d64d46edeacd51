using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;

namespace DeepSound.Networking
{
    /// <summary>
    /// Holds a call's reply until it is parsed: 200 and the MessageObject when "api_status" is
    /// "200", else 400 and the ErrorObject. A body that is not JSON throws.
    /// </summary>
    internal class ResponseHolder
    {
        internal HttpResponseMessage Response { get; set; }

        internal Task<(int, object)> ParseResponse() => DeepSoundApi.ParseReply<MessageObject>(Response);
    }
}
