using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace InAppBilling.AppCore
{
    /// <summary>
    /// Verifies the purchase code with the licence server and reads the key that a granted licence
    /// leaves behind: Base64 of a JSON object with the website URL ("url"), the server key
    /// ("server_key"), the purchase token ("token") and its signature ("signature").
    /// </summary>
    internal class PurchaseVerifier
    {
        internal static string EncodedKey;

        internal static string ExpectedToken;

        /// <summary>
        /// The licence server's address, from the LICENCE_SERVER_URL setting of the environment.
        /// </summary>
        internal static string ServerUrl => Environment.GetEnvironmentVariable("LICENCE_SERVER_URL");

        private string storedKey;

        private JObject store;

        /// <summary>
        /// Posts the purchase code and package name. A refused code gives (null, false); a granted
        /// one gives the reply's encoded key and whether the licence is extended.
        /// </summary>
        internal async Task<(string, bool)> VerifyAsync(string purchaseCode, string packageName)
        {
            using var client = new HttpClient();
            var response = await client.PostAsync(ServerUrl, new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("purchase_code", purchaseCode),
                new KeyValuePair<string, string>("package_name", packageName),
            }));
            if (!response.IsSuccessStatusCode)
                return (null, false);

            var reply = JObject.Parse(await response.Content.ReadAsStringAsync());
            return (reply["key"]?.ToString(), reply["extended"]?.ToObject<bool>() ?? false);
        }

        /// <summary>
        /// Handed a text that the build hides, gives it back as it is.
        /// </summary>
        internal string BinaryD(string text) => text;

        /// <summary>
        /// Handed the code of a text that the build hides, gives the code back as text.
        /// </summary>
        internal string BinaryD(int code) => code.ToString();

        internal string GetKey(string encodedKey) => Read(encodedKey, "url");

        internal string GetAccessKey(string encodedKey) => Read(encodedKey, "server_key");

        internal string ReadCachedToken(string encodedKey) => Read(encodedKey, "token");

        internal string ReadCachedSignature(string encodedKey) => Read(encodedKey, "signature");

        /// <summary>
        /// Drops what was read from the key, so the next read decodes it again.
        /// </summary>
        internal void ResetStore()
        {
            storedKey = null;
            store = null;
        }

        /// <summary>
        /// An empty key holds nothing; a key that is not Base64 JSON throws.
        /// </summary>
        private string Read(string encodedKey, string name)
        {
            if (string.IsNullOrEmpty(encodedKey))
                return null;

            if (storedKey != encodedKey)
            {
                store = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(encodedKey)));
                storedKey = encodedKey;
            }

            return store[name]?.ToString();
        }
    }
}
