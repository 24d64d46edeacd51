using System;
using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Product;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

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

        /// <summary>
        /// The reply of the carts call: 200 and the cart items when api_status is "200", else 400
        /// and the ErrorObject. A body that is not JSON throws.
        /// </summary>
        internal static Task<(int Code, object Data)> ParseCartsResponse(HttpResponseMessage response) => ParseReply<GetCartsObject>(response);

        /// <summary>
        /// The reply of a products page, read like the carts reply.
        /// </summary>
        internal static Task<(int Code, object Data)> ParseProductResponse(HttpResponseMessage response) => ParseReply<GetProductsObject>(response);

        private static async Task<(int Code, object Data)> ParseReply<T>(HttpResponseMessage response)
        {
            var json = await response.Content.ReadAsStringAsync();
            if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200")
                return (200, JsonConvert.DeserializeObject<T>(json));
            return (400, JsonConvert.DeserializeObject<ErrorObject>(json));
        }
    }
}
