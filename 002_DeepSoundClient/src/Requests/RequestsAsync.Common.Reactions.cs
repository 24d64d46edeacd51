/*
 * Sends comment reactions, ad-display records and a pair of profile values to the server as
 * form-encoded POSTs, and turns each reply into a (Code, Respond) tuple. Each method first
 * requires RetryState.PurchaseState.IsPurchased and a non-empty key from
 * PurchaseVerifier.EncodedKey. It then builds a form holding the current access token and the
 * access key, posts it through DeepSoundApi.SendWithRetry, and reads the reply. Any exception from
 * the try block, a failed guard included, is logged through RetryState.LogException and returned
 * as code 404, with a decoded prefix and the exception message.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using DeepSoundClient.Helpers.Common;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        #region Public API

        public static partial class Common
        {
            /// <summary>
            /// Add comment_likes or comment_dislikes
            /// </summary>
            public static async Task<(int Code, object Respond)> AddReaction(string commentId, string likeDislikes)
            {
                // Both guards throw inside this try, so a failed check leaves through the catch
                // below as a 404 tuple rather than reaching the caller as an exception.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1401318576 << 5 ^ -1892509938), 57731)));

                    // The key must decode to a non-empty string before the form is built, because
                    // the app_package_name field comes from the same EncodedKey.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1478820228 ^ -1478884442), 61270)));

                    // The form carries four fields: the session token, the access key, the target
                    // comment and the reaction value, which is passed through unchanged.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_package_name", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("comment_id", commentId),
                        new KeyValuePair<string, string>("like_dislike", likeDislikes)
                    });

                    // SendWithRetry calls PostAsync, and calls it again, up to 4 more times, while
                    // the POST fails on the network.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.AddReaction, formContent), 4);

                    // Functions.GetApiReply runs on the thread pool and its tuple is returned as
                    // it is, so the code and body come from that helper, not from this method.
                    return await Task.Run(() => Functions.GetApiReply(response));
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, "AddReaction", "10001", 656);
                    // The 404 is this method's own error code, not an HTTP status. It covers
                    // failed guards, network errors left after the retries, and parsing errors
                    // alike.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1381637512 - -407662646) ^ 1789293310), 63123) + e.Message);
                }
            }

            /// <summary>
            /// Unlike the other two methods, this one parses the reply itself instead of handing it
            /// to Functions.GetApiReply.
            /// </summary>
            public static async Task<(int Code, object Respond)> AddShowAdsDataRequest()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^ -58467868), 62914)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(575431533 - -284326885) ^ 859823986), 58020)));

                    // Only the token and the access key are sent, so the request carries no
                    // parameters of its own.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_package_name", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.AddPlayAds, formContent), 4);
                    // The body is read whatever the HTTP status, so an error reply still reaches
                    // the status check below.
                    var json = await response.Content.ReadAsStringAsync();

                    // If the JSON has no such field, the decoded fallback takes its place, so
                    // status is never null and the comparison below always has a string. A body
                    // that is not a JSON object makes JObject.Parse throw, which ends in the 404
                    // path.
                    var status = JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(557329652 - 113398483) ^ 443865765), 58512)]?.ToString()
                                 ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1435431549 + 297271544) ^ -1138225425), 62031);

                    // Only an exact match with the decoded success value leads to the 200 branch.
                    // Any other status, including the fallback, leads to the 400 branch.
                    if (status == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(781306659 ^ 781241277), 61248))
                    {
                        var result = JsonConvert.DeserializeObject<LatestMusicObject>(json);
                        return (200, result);
                    }

                    // Every non-matching reply is read as ErrorObject, so Respond's runtime type
                    // tells the caller which branch was taken.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, "AddShowAdsDataRequest", "10017", 606);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(436697574 ^ -8158726 ^ -444204688), 59939) + e.Message);
                }
            }

            /// <summary>
            /// The two values are sent under field names that are decoded at run time, not written
            /// as literals.
            /// </summary>
            public static async Task<(int Code, object Respond)> SendProfileData(string firstValue, string secondValue)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^ -58579152), 60034)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1537639030 ^ 1537703994), 62776)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_package_name", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1592333262 ^ -1592267010), 59201), firstValue),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(-778613203)) ^ 778679049), 59397), secondValue)
                    });

                    // Same retry count as the other requests: one POST plus up to four repeats on
                    // network failure.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ProfileData, formContent), 4);

                    return await Task.Run(() => Functions.GetApiReply(response));
                }
                catch (Exception e)
                {
                    // The method name and code passed to the log are decoded here too, unlike the
                    // literal arguments used by the other two methods.
                    RetryState.LogException(e,
                        StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(4452803 ^ -1980212768 ^ -1984255287), 59343),
                        StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1489364090 ^ 223462813 ^ 1435837171), 63366),
                        475);
                    // Failures again come back as code 404 with a decoded prefix and the exception
                    // text.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-109831290 - -1463405798) ^ 1353509824), 57590) + e.Message);
                }
            }
        }
        #endregion
    }
}
