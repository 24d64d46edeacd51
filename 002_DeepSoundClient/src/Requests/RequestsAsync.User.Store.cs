/*
 * Sends three authenticated form POSTs to the API: a store lookup, a top-song lookup and a
 * password update. Each method first checks the shared purchase state and that a key can be
 * derived from PurchaseVerifier.EncodedKey. It then builds a URL-encoded form holding the caller's
 * values together with Current.AccessToken and an access key taken from that same encoded key. The
 * form is posted through DeepSoundApi.SendWithRetry and the reply is parsed by a ResponseHolder.
 * No exception leaves these methods: every failure, a failed guard included, is logged through
 * RetryState.LogException and returned as status 404 with the exception message appended to a
 * fixed prefix.
 */
using App.Support;
using DeepSound.Networking;
using InAppBilling.AppCore;
using SecureResources;
using StringDecoding;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class User
        {
            /// <summary>
            /// Passes firstValue, requestedType and requestedValue unchanged as the last three form
            /// fields. The tuple's first item is the status and the second is whatever
            /// ParseResponse yields, or an error string on failure.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetUserStore(string firstValue, string requestedType, string requestedValue)
            {
                try
                {
                    // The holder exists before the guards but is only filled after the send,
                    // because ParseResponse reads holder.Response and can only run once the send
                    // has completed.
                    var holder = new ResponseHolder();

                    // Throwing here instead of returning sends a missing purchase into the catch
                    // below, so callers get it back as a 404 tuple carrying the message rather
                    // than as an exception.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1343892258 + 987598824) ^ -1963562000), 62719)));

                    // GetKey here and GetAccessKey in the form both read
                    // PurchaseVerifier.EncodedKey. A null or empty result stops the request before
                    // any form or network call is made.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2019116728 ^ 2019071870), 61467)));

                    var formUrlEncodedContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1260757665) ^ 1260741435), 62375), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(1296711571) ^ -1296821633), 60400), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-427432272 ^ -427543398), 61429), firstValue),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(11110576 ^ 11033228), 58670), requestedType),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1250805455 + -133293416 ^ 1117401901), 61116), requestedValue)
                    });

                    // The retry wrapper calls PostAsync, with the count 4. The same pattern is used
                    // in all three methods.
                    holder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UserStoreUrl, formUrlEncodedContent), 4);

                    // ParseResponse runs on the thread pool through Task.Run, and its (status,
                    // object) pair becomes this method's result unchanged.
                    return await Task.Run<(int, object)>(holder.ParseResponse);
                }
                catch (Exception e)
                {
                    // Logs the exception with two fixed labels and a number that differs per
                    // method: 1513 here, 1409 and 503 in the other two.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(556763863 >> 1 ^ 278271793), 61917), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2114608991 >> 3 ^ 264280427), 61247), 1513);
                    // Every caught failure, whether from a guard, the send or the parse, gets
                    // status 404, so a 404 here is not only an HTTP not-found. The appended
                    // e.Message is what tells the cases apart.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-638752886 - 581550856) ^ -1220380778), 61976) + e.Message);
                }
            }

            /// <summary>
            /// Same flow as GetUserStore: the guards, then the form, the send and the parse. It
            /// differs only in its field names and endpoint.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetUserTopSong(string firstValue, string secondValue, string thirdValue)
            {
                try
                {
                    var holder = new ResponseHolder();

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1652211658 ^ -1652255970), 59135)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1813046771 ^ 1813067271), 61638)));

                    // Field order follows GetUserStore: token, access key, then the three caller
                    // values in parameter order.
                    var formUrlEncodedContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1260757665) ^ 1260680929), 60638), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(125544184 ^ 491818211 ^ 439025223), 62091), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1213471800 ^ 1213581388), 57581), firstValue),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(781306659 ^ 781197221), 61053), secondValue),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~2058206323 ^ -2058119400), 58171), thirdValue)
                    });

                    // Posts to UserTopSongUrl. Because PostAsync sits inside a lambda,
                    // SendWithRetry can start a fresh call for each attempt instead of awaiting
                    // one finished task.
                    holder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UserTopSongUrl, formUrlEncodedContent), 4);

                    return await Task.Run<(int, object)>(holder.ParseResponse);
                }
                catch (Exception e)
                {
                    // Same logging as the other methods, with this method's own labels and the
                    // number 1409.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-581177128 ^ -581294980), 61803), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1707318027 - 363348251) ^ -2070546668), 57947), 1409);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1020027525 + -736886522) ^ 283227881), 63614) + e.Message);
                }
            }

            /// <summary>
            /// Unlike the two lookups, the caller's two values come first in the form, and the
            /// token and access key come last. The guards, retry count, parsing and 404 failure
            /// path are unchanged.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> UpdatePassword(string firstValue, string secondValue)
            {
                try
                {
                    var holder = new ResponseHolder();

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(570066548 ^ 570138550), 59333)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(697035070 >> 6 ^ 11008722), 57408)));

                    // The pairs are encoded in array order, so the two caller values precede the
                    // token and access key in the request body.
                    var formUrlEncodedContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-44280629) ^ 44203767), 61129), firstValue),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2019116728 ^ 2019070828), 61254), secondValue),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~502910346 ^ -502798441), 61817), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~502910346 ^ -502798453), 57559), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });

                    // Posts to UpdatePasswordUrl with the same retry wrapper. A rejected update
                    // still comes back through ParseResponse and not through the catch, unless
                    // parsing throws.
                    holder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpdatePasswordUrl, formUrlEncodedContent), 4);

                    return await Task.Run<(int, object)>(holder.ParseResponse);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-119421332 >> 2 ^ -29775987), 58891), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-326747685 + 1082633353) ^ 755773526), 60071), 503);
                    // As in the other methods, the 404 status and the message prefix are fixed,
                    // and only e.Message varies with the cause of the failure.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(201983573 ^ 202100883), 60300) + e.Message);
                }
            }
        }
    }
}
