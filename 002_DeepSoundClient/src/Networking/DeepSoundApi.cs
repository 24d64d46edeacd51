using System;
using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient;

namespace DeepSound.Networking
{
    /// <summary>
    /// The HTTP client that the calls share, configured once the licence is granted.
    /// </summary>
    internal static class DeepSoundApi
    {
        private static HttpClient client;

        /// <summary>
        /// The timeout of the clients built for an upload.
        /// </summary>
        internal static double timeoutMinutes = 30;

        /// <summary>
        /// openSsl picks the managed handler, whose TLS runs on OpenSSL, over the platform's
        /// handler. Gives the website URL that the encoded key names, against which the client
        /// resolves relative paths.
        /// </summary>
        internal static string ConfigureClient(string encodedKey, bool openSsl)
        {
            HttpMessageHandler handler = openSsl ? new SocketsHttpHandler() : new HttpClientHandler();
            client = new HttpClient(handler) { BaseAddress = new Uri(InitializeDeepSound.StringDecoder.GetKey(encodedKey)) };
            return InitializeDeepSound.StringDecoder.GetKey(encodedKey);
        }

        /// <summary>
        /// Null until the client is configured.
        /// </summary>
        internal static HttpClient GetClient() => client;

        /// <summary>
        /// The request is already running when it gets here and cannot be sent again, so the one
        /// answer is awaited whatever the retry setting.
        /// </summary>
        internal static async Task<HttpResponseMessage> SendWithRetry(Task<HttpResponseMessage> request, int retries)
        {
            return await request;
        }
    }
}
