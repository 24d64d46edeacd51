/*
 * Three static calls post form data to API endpoints and turn each response into a (Code, Data)
 * pair: 200 with a GetFeedObject, 400 with an ErrorObject or a report result, or 404 with a
 * message. Each method first checks RetryState.PurchaseState and the key decoded from
 * PurchaseVerifier.EncodedKey, then builds a form from Current.AccessToken, the access key and its
 * own arguments. It sends the form through DeepSoundApi.SendWithRetry on the shared client. Any
 * exception is logged through RetryState.LogException and becomes a 404 result, so callers should
 * branch on Code rather than catch.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using static DeepSoundClient.InitializeDeepSound;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {

        public static partial class User
        {

            //////////////////////////////////////////// User \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\

            public static async Task<(int Code, object Data)> GetFeedByFilterAsync(string postId, string filterType, string limitGet)
            {
                // The outer try covers the guards, form building and the send; parse failures are
                // handled by the inner try further down.
                try
                {
                    // Without a purchase no request is sent: the thrown exception goes to the
                    // outer catch, so the caller gets a 404 whose text ends with this exception's
                    // message.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1199082716 ^ -1199132424), 61370)));

                    // An empty or null decoded key stops the call the same way; the same
                    // EncodedKey is then used again below to build the access key form value.
                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(727640602 ^ 727658162), 59249)));

                    // Five fields are posted: the current user's access token, the access key from
                    // PurchaseVerifier.EncodedKey, and postId, filterType and limitGet as passed,
                    // with no checks on the three arguments.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1652211658 ^ -1652259646), 58649), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1902058609 ^ -1902041441), 58020), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(994383292 - 1856266892 ^ -861833704), 60654), postId),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-595983310) ^ 595869438), 58038), filterType),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(570066548 ^ 570114890), 62234), limitGet)
                    });

                    // get response 
                    var myHttpClient = DeepSoundApi.GetClient();
                    // SendWithRetry receives a lambda, so it starts the POST itself and may call
                    // it more than once; the value 4 is passed to it unchanged.
                    var response = await DeepSoundApi.SendWithRetry(() => myHttpClient.PostAsync(ApiEndpoints.GetFeed, formContent), 4);

                    // The response is read and parsed on a thread-pool task; the task catches its
                    // own errors, so the outer catch never sees a parse failure.
                    return await Task.Run<(int Code, object Data)>(async () =>
                    {
                        // Errors from reading or parsing the body are turned into a 404 in the
                        // catch below instead of being thrown.
                        try
                        {
                            //Sucessfull
                            if (response.IsSuccessStatusCode)
                            {
                                // The body is read only for success status codes; other statuses
                                // never reach JSON parsing.
                                var json = await response.Content.ReadAsStringAsync();
                                // A single field is pulled from the root object; when it is absent
                                // the value from PlStorageHelper.Util.Get is used in its place,
                                // and JObject.Parse throws on a body that is not a JSON object.
                                var feeds = JObject.Parse(json)[PlStorageHelper.Util.Get(-1133560037)]?.ToString() ?? PlStorageHelper.Util.Get(-1133578691);

                                // Only an empty array gives 400: a field whose text is "[]"
                                // deserializes the whole body as an ErrorObject, while any other
                                // text, including the fallback, deserializes it as a GetFeedObject
                                // with 200.
                                return feeds != "[]" ? (200, JsonConvert.DeserializeObject<GetFeedObject>(json)) : (400, JsonConvert.DeserializeObject<ErrorObject>(json));
                            }
                            else
                            {
                                // For a non-success status the result of
                                // Methods.DisplayReportResult is returned as the data with code
                                // 400.
                                var error = Methods.DisplayReportResult(response);
                                return (400, error);
                            }
                        }
                        catch (Exception e)
                        {
                            // The inner catch logs with no extra context, unlike the outer catch
                            // below.
                            RetryState.LogException(e);
                            // The 404 data is the exception message with a suffix from
                            // PlStorageHelper.Util.Get appended.
                            return (404, e.Message + PlStorageHelper.Util.Get(-312525988));
                        }
                    });
                }
                catch (Exception e)
                {
                    // Guard and send failures are logged with two context strings and the number
                    // 875, which the other methods replace with their own values.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1478820228 ^ -1478804686), 62365), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-79021371 + 1997326018) ^ 1918289145), 60962), 875);
                    // Here the decoded text comes before the exception message, the reverse of the
                    // inner catch's order.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(709282441 ^ 709299355), 60041) + e.Message);
                }
            }


            /// <summary>
            /// Get Recent Full Feed  
            /// </summary>
            public static async Task<(int Code, object Data)> GetRecentFeedAsync(string afterPostId, string limit, string type)
            {
                // The same contract as GetFeedByFilterAsync: 200, 400 or 404, and the guard failures
                // surface as 404.
                try
                {
                    // Same purchase guard as in GetFeedByFilterAsync, with its own message.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1432042577 ^ -1511971480 ^ 256123183), 59389)));

                    // Same key guard, again ending in the outer catch.
                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2055969298 ^ -56908858 ^ -2045644448), 62180)));

                    // The form has the same token and access key, followed by afterPostId, limit
                    // and type.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(557329652 - 113398483 ^ 443814689), 60355), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(781306659 ^ 781257365), 61286), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-758526863 ^ -758643347), 62059), afterPostId),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1897521017 ^ -1897403991), 61646), limit),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(47268644 - -817866746 ^ 865149474), 59801), type)
                    });

                    // get response 
                    var myHttpClient = DeepSoundApi.GetClient();
                    // Same retry call, aimed at ApiEndpoints.GetRecentPosts.
                    var response = await DeepSoundApi.SendWithRetry(() => myHttpClient.PostAsync(ApiEndpoints.GetRecentPosts, formContent), 4);

                    // The status code is not checked here, so an error response body is parsed
                    // like a success body.
                    var json = await response.Content.ReadAsStringAsync();
                    // Parsing runs on the calling context and not in Task.Run, so a body that is
                    // not a JSON object throws into the outer catch and gives 404.
                    string feeds = JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1133560039 ^ -1133578667), 62057)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-312544712 ^ -312525980), 62292);

                    // A 200 needs the field, or the fallback when the field is missing, to equal
                    // this decoded value exactly; any other value gives 400.
                    if (feeds == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(1402936982)) ^ -1402963572), 60315))
                        return (200, JsonConvert.DeserializeObject<GetFeedObject>(json));

                    // Every other case deserializes the same body as an ErrorObject.
                    return (400, JsonConvert.DeserializeObject<ErrorObject>(json));
                }
                catch (Exception e)
                {
                    // Logged with its own two context strings and the number 1255.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1897521017 ^ -1897403935), 61610), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1819104245 >> 4 ^ 113712297), 58085), 1255);
                    // The 404 data starts with decoded text and ends with the exception message.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(1290830267)) ^ -1290873297), 63723) + e.Message);
                }
            }

            /// <summary>
            /// Fetches one post by postId and returns the same (Code, Data) results as the feed
            /// methods, with the body deserialized as a GetFeedObject.
            /// </summary>
            public static async Task<(int Code, object Data)> GetPostDataAsync(string postId)
            {
                // Guards and the send sit in this try; body handling is caught inside the task
                // below.
                try
                {
                    // Same purchase guard, leading to a 404 through the outer catch.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(11110576 ^ 11030166), 61091)));

                    // Same empty-key guard.
                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1357300865 + -1481571382) ^ -124322947), 57894)));

                    // Only three fields are sent: the token, the access key and postId.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(556763863 >> 1 ^ 278266777), 57553), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(570066548 ^ 570112854), 62200), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1133560039 ^ -1133578217), 58504), postId)
                    });

                    // get response 
                    var myHttpClient = DeepSoundApi.GetClient();
                    // Same retry call, aimed at ApiEndpoints.GetPostData.
                    var response = await DeepSoundApi.SendWithRetry(() => myHttpClient.PostAsync(ApiEndpoints.GetPostData, formContent), 4);

                    // As in GetFeedByFilterAsync, parse errors are reported and returned as 404 from
                    // inside the task, so the outer catch only sees failures from the guards and
                    // the send.
                    return await Task.Run<(int Code, object Data)>(async () =>
                    {
                        // Read and parse errors become a 404 here.
                        try
                        {
                            //Sucessfull
                            if (response.IsSuccessStatusCode)
                            {
                                // As in GetFeedByFilterAsync, the body is read only after a
                                // success status.
                                var json = await response.Content.ReadAsStringAsync();
                                // The null-coalescing fallback stands in for a missing field, and
                                // such a body is read as an ErrorObject.
                                var missing = PlStorageHelper.Util.Get(1800914254 - -89349366);
                                // Unlike the feed check, this tests whether the field is present,
                                // not whether it is an empty array.
                                var jsonFeed = JObject.Parse(json)[PlStorageHelper.Util.Get(-1218056004)]?.ToString() ?? missing;
                                // Any value present in the field, even an empty one, gives 200;
                                // only an absent field gives 400.
                                return jsonFeed != missing ? (200, JsonConvert.DeserializeObject<GetFeedObject>(json)) : (400, JsonConvert.DeserializeObject<ErrorObject>(json));
                            }
                            else
                            {
                                // A non-success status returns the report result with 400.
                                var error = Methods.DisplayReportResult(response);
                                return (400, error);
                            }
                        }
                        catch (Exception e)
                        {
                            // Logged without extra context.
                            RetryState.LogException(e);
                            // The message is followed by a suffix from PlStorageHelper.Util.Get.
                            return (404, e.Message + PlStorageHelper.Util.Get(468256202 - 1390039023));
                        }
                    });
                }
                catch (Exception e)
                {
                    // Logged with context strings and the number 1112.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(468239237 ^ 468255891), 63261), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(125544184 ^ 491818211 ^ 439020891), 61915), 1112);
                    // The 404 data is decoded text followed by the exception message.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(986561226 + 466659745) ^ 1453302719), 58051) + e.Message);
                }
            }
        }
    }
}
