/*
 * Asks the server to import a track from a URL and turns the reply into a status code paired with
 * a result object. The method checks the purchase state and a key taken from the purchase
 * verifier, then posts a form with the current access token, an access key and the URL through the
 * retrying sender. It then reads one status field from the JSON body to choose between a success
 * type and an error type. Any exception, including the two gate checks, ends in the catch block,
 * which logs it and returns 404.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Tracks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Common
        {
            //Import Track
            public static async Task<(int Code, object Object)> ImportTrackAsync(string url)
            {
                // Every failure, from the purchase gate to a body that is not valid JSON, lands in
                // the catch below, so callers only ever see 200, 400 or 404.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(364184282 ^ 364121938), 59875)));
                    // A null or empty result from GetKey stops the request before any network call
                    // is made.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(-778613203)) ^ 778682247), 60203)));

                    // The form has three fields: the token from Current, an access key derived
                    // from the same EncodedKey checked above, and the caller's url as given.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-350863642 ^ -350801850), 62862), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(636132298 ^ 636196214), 61018), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-427432272 ^ -427497372), 63327), url),
                    });

                    // SendWithRetry creates the PostAsync task, and creates it again, up to 4
                    // more times, while it fails on the network.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ImportTrack, formContent), 4);

                    var stringResponse = await response.Content.ReadAsStringAsync();
                    // The HTTP status code is never checked. One field of the body is read, with a
                    // fallback string if it is missing, and compared with an expected value. A
                    // match deserializes the body as ImportTrackObject with code 200; anything
                    // else becomes an ErrorObject with code 400.
                    return (JObject.Parse(stringResponse)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-247262705 ^ 247325468), 63308)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1432042577 ^ -1511971480 ^ 256174139), 58160)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(286524704 << 1 ^ 573113670), 61753)
                        ? (200, JsonConvert.DeserializeObject<ImportTrackObject>(stringResponse))
                        : (400, JsonConvert.DeserializeObject<ErrorObject>(stringResponse));
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(47268644 - -817866746) ^ 865199118), 61610), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-741030652 ^ -740963794), 57620), 915);
                    // This 404 is produced locally, not by the server: a fixed prefix joined to
                    // the exception's message.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(697035070 >> 6 ^ 10952806), 63714) + e.Message);
                }
            }
        }
    }
}
