/*
 * Three payment calls each post a form to the server and return a tuple of a numeric status and a
 * response object. Every call first checks the shared purchase flag in RetryState.PurchaseState
 * and that a key can be read from PurchaseVerifier.EncodedKey, then builds its form, posts it
 * through DeepSoundApi.SendWithRetry and reads the body as a string. A recognised success value
 * yields 200 with a typed object, another reply yields 400, and any exception, including a failed
 * check, is logged and turned into 404 with a message. Callers must branch on the integer before
 * casting the object, since its type differs per outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Payment;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Payments
        {
            public static async Task<(int apiStatus, object respond)> GetPrice(string type, Dictionary<string, string> data)
            {
                try
                {
                    // A failed check throws into the catch below, so the caller sees 404 with the
                    // exception text appended, not a separate code.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(71088), 63015)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(78646), 57959)));

                    // The fixed fields come first and the caller's pairs are appended; a key
                    // repeated in data is sent twice, and a null data throws inside Concat and
                    // ends as 404.
                    var formContent = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("license_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(78774), 59052), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(78786), 58152)),
                        new KeyValuePair<string, string>("type", type),
                    }.Concat(data));

                    // The lambda calls PostAsync again each time it is invoked; 4 is passed
                    // through to SendWithRetry unchanged.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.PostUrl, formContent), 4);
                    var content = await response.Content.ReadAsStringAsync();
                    // An empty body deserializes to null, which the null-conditional below treats
                    // as failure instead of throwing.
                    var respondObject = JsonConvert.DeserializeObject<MessageObject>(content);
                    // Status is compared as the string "200", not as a number.
                    if (respondObject?.Status == "200")
                    {
                        // The purchase flag is read again after the awaits, so a success reply
                        // still becomes 404 if the flag changed meanwhile.
                        if (!RetryState.PurchaseState.IsPurchased)
                            throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(71088), 63015)));

                        return (200, respondObject);
                    }
                    else
                    {
                        // The same body is parsed a second time as ErrorObject; its fields may be
                        // empty if the reply matches neither shape.
                        var errorObject = JsonConvert.DeserializeObject<ErrorObject>(content);
                        return (400, errorObject);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // The returned object here is a plain string, unlike the 200 and 400 branches.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79000), 60177) + e.Message);
                }
            }

            public static async Task<(int apiStatus, object respond)> PayPalGetStatus(string paypalId, string type, string id, string token)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(66496), 57717)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79670), 61557)));

                    // This form carries the access token and the key from PurchaseVerifier, plus
                    // all four parameters in the order given.
                    var formContent = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79746), 58066), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79774), 59519), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79798), 58677), paypalId),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79814), 59849), type),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79826), 60232), id),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79840), 58152), token),
                    });

                    // Unlike GetPrice, this call posts to SubmitUrl.
                    string url = InitializeDeepSound.ApiEndpoints.SubmitUrl;

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(url, formContent), 4);
                    var content = await response.Content.ReadAsStringAsync();
                    // JObject.Parse throws on a body that is not a JSON object, giving 404; a
                    // missing field is replaced by a fallback string so the comparison fails and
                    // the 400 branch runs.
                    if ((JObject.Parse(content)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79854), 59114)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79870), 59587)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(718), 58215))
                    {
                        // The success check reads the raw JSON, and only then is the body mapped
                        // to MessageObject.
                        var respondObject = JsonConvert.DeserializeObject<MessageObject>(content);
                        return (200, respondObject);
                    }
                    else
                    {
                        var errorObject = JsonConvert.DeserializeObject<ErrorObject>(content);
                        return (400, errorObject);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(80072), 62255) + e.Message);
                }
            }

            public static async Task<(int apiStatus, object respond)> CashFreeGetStatus(string orderId, string type, string id, string mode)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79020), 60796)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79224), 62303)));

                    // This form carries only the three caller values, with no access token or key.
                    var formContent = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("order_id", orderId),
                        new KeyValuePair<string, string>("type", type),
                        new KeyValuePair<string, string>("id", id),
                    });

                    // mode is compared with a single decoded value; a match picks SandboxBaseUrl,
                    // any other value, including null, picks BaseUrl, and the same path is
                    // appended in both cases.
                    var url = mode == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79372), 61075)
                        ? InitializeDeepSound.ApiEndpoints.SandboxBaseUrl + StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79384), 59142)
                        : InitializeDeepSound.ApiEndpoints.BaseUrl + StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79384), 59142);

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(url, formContent), 4);
                    var content = await response.Content.ReadAsStringAsync();
                    // The reply is mapped to CashFreeGetStatusObject, and success is the exact
                    // string "Success", case-sensitive.
                    var respondObject = JsonConvert.DeserializeObject<CashFreeGetStatusObject>(content);
                    if (respondObject?.Status == "Success")
                    {
                        // As in GetPrice, the purchase flag is read again after the awaits, so a
                        // changed flag turns success into 404.
                        if (!RetryState.PurchaseState.IsPurchased)
                            throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79020), 60796)));

                        return (200, respondObject);
                    }
                    else
                    {
                        // On failure the raw response text is returned as the object, not a parsed
                        // error type.
                        return (400, content);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // Any exception, including a failed purchase or key check, ends here as 404
                    // with its message appended.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(79650), 59639) + e.Message);
                }
            }

        }

    }
}
