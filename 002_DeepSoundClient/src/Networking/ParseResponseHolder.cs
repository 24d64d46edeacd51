using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;

namespace DeepSound.Networking
{
    /// <summary>
    /// Holds a call's response until it is read: 200 and the MessageDataObject when api_status is
    /// "200", else 400 and the ErrorObject. A body that is not JSON throws.
    /// </summary>
    internal class ParseResponseHolder
    {
        internal HttpResponseMessage Response { get; set; }

        internal Task<(int, object)> ParseResponse() => DeepSoundApi.ParseReply<MessageDataObject>(Response);
    }
}
