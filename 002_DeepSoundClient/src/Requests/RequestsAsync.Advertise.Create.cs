/*
 * Posts advertisement requests to the server and turns each JSON reply into a result tuple. Both
 * methods follow the same steps: two local guards, a form body that starts with the current access
 * token and an access key taken from PurchaseVerifier.EncodedKey, a POST through
 * DeepSoundApi.SendWithRetry, and then a check of one field of the reply. The first tuple item is
 * a local label, not the HTTP status. A value of 200 means the field matched and the typed object
 * is returned, 400 means it did not and an ErrorObject is returned, and 404 means an exception was
 * caught and logged.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes;
using DeepSoundClient.Classes.Advertise;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Advertise
        {
            /// <summary>
            /// Sends the seven caller strings as form fields, unchanged and unchecked, after the
            /// token and access key. On a matching status field the reply is read as
            /// CreateAdvertiseObject.
            /// </summary>
            public static async System.Threading.Tasks.Task<(int apiStatus, dynamic respond)> CreateAdvertiseAsync(string name, string link, string headline, string placement, string country, string budget, string duration)
            {
                try
                {
                    // Both guards throw instead of returning. A failed check therefore sends no
                    // request and reaches the catch block below, which returns a 404 tuple
                    // carrying the exception message.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1184109655 ^ 1184150041), 63102)));
                    
                    // Checks GetKey on EncodedKey, while the body below sends GetAccessKey of the
                    // same value. An empty GetKey result stops the call before any network use.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-427859458 ^ -427833628), 61076)));

                    // The field order is fixed: token, access key, then the seven parameters in
                    // declaration order. The content is built once and reused by each attempt of
                    // the lambda below.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-274605625 << 5 ^ -197419130), 63542), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1118223127 + -1466412324 ^ -348149135), 63047), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1934221242 << 3 ^ 1706141098), 60774), name),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(1290830267) ^ -1290806809), 58719), link),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2072464435 ^ 2072505245), 62987), headline),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-244677343 ^ -244702563), 59552), placement),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(1290830267) ^ -1290806901), 62201), country),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(333362000 ^ -1799881491 ^ -2023102361), 58553), budget),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(1290830267) ^ -1290806879), 61266), duration),
                    });

                    // SendWithRetry receives a factory rather than a started task, so each attempt
                    // calls GetClient and PostAsync again, and 4 is passed as its second argument.
                    // The HTTP status of the response is not read here; only the body decides the
                    // result.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CreateAdvertise, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    // If the field is missing, ?? substitutes a decoded fallback so the comparison
                    // still runs on a string. A body that is not a JSON object makes JObject.Parse
                    // throw, which leads to the 404 path.
                    if ((JObject.Parse(respond)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2006158681 ^ -2006133411), 63525)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-478281569 ^ -478238571), 57795)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1018461195 ^ 1018483743), 59736))
                    {
                        var respondObject = JsonConvert.DeserializeObject<CreateAdvertiseObject>(respond);
                        return (200, respondObject);
                    }

                    // Any reply whose field does not match, including one that uses the fallback,
                    // is read as ErrorObject.
                    var dataJson = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, dataJson);
                }
                catch (Exception e)
                {
                    // Logs the exception with two decoded labels and the number 188, then builds a
                    // decoded prefix plus the exception message. The exception is not rethrown, so
                    // the caller gets a tuple instead.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-44280629) ^ 44237611), 59770), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1437135637 ^ -1437096787), 59207), 188);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(987034980 ^ 986996096), 58480) + e.Message);
                }
            }

            /// <summary>
            /// Follows the same flow as CreateAdvertiseAsync but sends only title and subtitle
            /// after the token and access key. A match yields GetAdvertiseListObject, and the log
            /// call passes 60 where the other method passes 188.
            /// </summary>
            public static async System.Threading.Tasks.Task<(int apiStatus, dynamic respond)> GetAdvertiseAsync(string title, string subtitle)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-477112677 + -157459425 ^ -634545598), 59114)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1401318576 << 5 ^ -1892498492), 57372)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(286524704 << 1 ^ 573087824), 62272), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(506264255 ^ 506220691), 59075), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1260757665) ^ 1260718309), 59466), title),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(11110576 ^ 11084514), 58076), subtitle)
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetAdvertise, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(respond)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(286524704 << 1 ^ 573087778), 59102)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-74026306 ^ 1810983861 ^ -1872252039), 59319)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-741030652 ^ -741052552), 58731))
                    {
                        var respondObject = JsonConvert.DeserializeObject<GetAdvertiseListObject>(respond);
                        return (200, respondObject);
                    }

                    var dataJson = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, dataJson);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-136868680 ^ -136894914), 59648), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-846366141 ^ -846343945), 58233), 60);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(647059625 ^ 527558131 ^ 970987016), 61266) + e.Message);
                }
            }
        }
    }
}
