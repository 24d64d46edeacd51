/*
 * Requests one page of the user's withdrawals list and returns a status code with either the list
 * or an error. The purchase state and verifier key are checked first. A four-field form is then
 * sent through the retrying sender, and a status field in the JSON reply decides how the body is
 * deserialized. Any exception is logged and reported as a 404 whose text ends with the exception
 * message.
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
            // Get Withdrawals List
            public static async Task<(int Code, object Object)> WithdrawalsListAsync(string page, string limit)
            {
                // Exceptions from the gate checks, the post, reading the body and deserializing
                // are all caught below, so the result always comes back as a tuple.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(201983573 ^ 202050929), 58103)));
                    // GetKey and the GetAccessKey call in the form both take the same EncodedKey.
                    // The request goes ahead only when GetKey returns a non-empty value.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-315448066 ^ -315379954), 61777)));

                    // page and limit stay strings and are placed in the form unchanged; this
                    // method never parses or range-checks them.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1184109655 ^ 1184176235), 62496), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1208058752 << 4 ^ 2145829976), 62309), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(77406459 ^ 77343883), 59945), page),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-846366141 ^ -846432707), 63276), limit),
                    });

                    // Up to 4 retries are passed to SendWithRetry, the same count the other Common
                    // requests use.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.WithdrawalsList, formContent), 4);

                    var stringResponse = await response.Content.ReadAsStringAsync();
                    // The reply is read as GetWithdrawalsList with 200 only when the body's status
                    // field, or a fallback if it is missing, equals the expected value. Any other
                    // value returns 400 with an ErrorObject parsed from the same text.
                    return (JObject.Parse(stringResponse)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-247262705 ^ 247325054), 63510)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-477112677 + -157459425) ^ -634634716), 63679)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1432042577 ^ -1511971480 ^ 256174703), 59954)
                        ? (200, JsonConvert.DeserializeObject<GetWithdrawalsList>(stringResponse))
                        : (400, JsonConvert.DeserializeObject<ErrorObject>(stringResponse));
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1919645842 ^ 1919579168), 62625), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1846069188 ^ -1846135584), 60491), 960);
                    // The 404 text is a fixed prefix plus e.Message, so callers get a string here
                    // instead of one of the response types.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-279479040 ^ -279547788), 59529) + e.Message);
                }
            }
        }
    }
}
