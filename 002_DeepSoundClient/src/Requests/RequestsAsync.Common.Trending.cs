/*
 * Fetches the trending listing for the signed-in user and returns a status code with a typed
 * result. It follows the same path as the other Common requests: purchase and key checks first,
 * then a two-field form posted through the retrying sender, then a status field in the JSON body
 * picks the result type. Failures of any kind are logged and turned into a 404 tuple.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Common;
using DeepSoundClient.Classes.Global;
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
            //Get Trending
            public static async Task<(int Code, object Object)> GetTrendingObjectAsync()
            {
                // The try covers the gate checks as well as the network and parsing steps, so a
                // failed purchase check also returns as 404 instead of being thrown to the caller.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1479800755 ^ 279011811 ^ 1217530086), 63174)));
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(994383292 - 1856266892) ^ -861816192), 63151)));

                    // No parameters besides the token and access key are sent, so every call asks
                    // for the same listing for the current user.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2023330784 ^ -2023266852), 57547), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(1657915100)) ^ -1657851076), 62159), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                    });

                    // The lambda captures the same formContent, so each retry attempt posts that
                    // one content object.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetTrending, formContent), 4);

                    var stringResponse = await response.Content.ReadAsStringAsync();
                    // Success depends on the body alone: the status field, or a fallback when it
                    // is absent, must equal the expected string to yield GetTrendingObject with
                    // 200. Otherwise the body is read as ErrorObject with 400. A body that
                    // JObject.Parse rejects throws and goes to the catch.
                    return (JObject.Parse(stringResponse)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-453639600 ^ -453572512), 62948)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1563292682 ^ 1563229770), 62941)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(436697574 ^ -8158726 ^ -444206506), 61287)
                        ? (200, JsonConvert.DeserializeObject<GetTrendingObject>(stringResponse))
                        : (400, JsonConvert.DeserializeObject<ErrorObject>(stringResponse));
                }
                catch (Exception e)
                {
                    // The third log argument, 428, differs from the one passed by the other
                    // requests here.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(125544184 ^ 491818211 ^ 438968399), 61938), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1986015456 + 2137316348) ^ 151363940), 59509), 428);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-581177128 ^ -581239864), 60202) + e.Message);
                }
            }
        }
    }
}
