/*
 * Sends three account actions for a user to the DeepSound API (blocking or unblocking another
 * user, changing a password and deleting the account), each as a form-encoded POST. Every method
 * runs the same sequence: two gate checks on purchase state and a decoded key, building the form
 * with the caller's values plus Current.AccessToken and an access key, posting through
 * DeepSoundApi.SendWithRetry, then sorting the JSON reply into a MessageObject or ErrorObject.
 * Results come back as a (code, object) tuple in which 200, 400 and 404 are local codes chosen by
 * this code, not the HTTP status of the response.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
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
            /// <summary>
            /// Returns (200, MessageObject) when the reply's checked JSON property matches the
            /// expected value, (400, ErrorObject) otherwise, and (404, message string) when
            /// anything inside the try throws, including the gate checks below.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> BlockUnBlockUser(string userId, bool block)
            {
                try
                {
                    // Failing this gate throws straight into the local catch, so the caller gets a
                    // 404 tuple and no request is sent.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-4560434 ^ -4472400), 61115)));

                    // The same key is read again below through GetAccessKey, so this check stops a
                    // request from going out with an empty key.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(-1260757665)) ^ 1260653547), 61079)));

                    // The form holds three pairs: the target user id, the current session token
                    // and the access key derived from PurchaseVerifier.EncodedKey.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1018461195 ^ 1018549661), 63366), userId),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1484409078 ^ 1557545457 ^ -78487707), 62049), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1250805455 + -133293416) ^ 1117407453), 62032), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });
                    // Only the endpoint depends on block (BlockUser when true, UnBlockUser when
                    // false); both branches post the same form and pass 4 to SendWithRetry. The
                    // lambda lets SendWithRetry call PostAsync more than once, each call reusing
                    // this formContent.
                    var response = block ? await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.BlockUser, formContent), 4) : await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UnBlockUser, formContent), 4);
                    // The HTTP status code is never inspected; the outcome rests only on the body
                    // text.
                    var json = await response.Content.ReadAsStringAsync();
                    // Reads one top-level property of the reply; if that property is absent the
                    // null-coalescing fallback string stands in before the comparison.
                    // JObject.Parse throws on a body that is not a JSON object, which lands in the
                    // catch and yields 404.
                    if ((JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1437135637 ^ -1437162183), 60259)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1435431549 + 297271544) ^ -1138186343), 58193)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(986561226 + 466659745) ^ 1453313415), 59746))
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(json);
                        return (200, data);
                    }

                    // Any reply that fails the comparison, whatever its content, is deserialized
                    // as an ErrorObject and reported as 400.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (400, error);
                }
                catch (Exception exception)
                {
                    // Logs the exception before returning; the last argument differs per method
                    // (405 here, 110 and 61 in the others).
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1570358427 << 6 ^ 1718652726), 63111), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(742510712 ^ 742423132), 63518), 405);
                    // The respond value here is a string, a decoded prefix followed by
                    // exception.Message, so callers must check apiStatus before casting respond.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1819104245 >> 4 ^ 113737607), 61965) + exception.Message);
                }
            }

            /// <summary>
            /// Follows the same gate, post and classify sequence as BlockUnBlockUser, with the
            /// three password values sent unchanged; no check here compares newPassword with
            /// repeatPassword.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> ChangePassword(string userId, string currentPassword, string newPassword, string repeatPassword)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2072464435 ^ 2072438527), 61657)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(1402936982)) ^ -1402909966), 60738)));

                    // Six pairs in this form: user id, the three password values, the session
                    // token and the access key.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-119421332 >> 2 ^ -29762945), 59882), userId),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(742510712 ^ 742423438), 60369), currentPassword),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-1787274504 ^ 1787169025), 62996), newPassword),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(4452803 ^ -1980212768 ^ -1984297931), 59656), repeatPassword),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^ -58558682), 59173), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-427432272 ^ -427537768), 58060), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });
                    // Always posts to the ChangePassword endpoint with the argument 4 for
                    // SendWithRetry.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ChangePassword, formContent), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // Same classification as the block request: a missing property falls back to
                    // the default string, and only an exact match with the expected value returns
                    // 200.
                    if ((JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^ -58553616), 58073)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-835134354 ^ 835096513), 62368)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2114608991 >> 3 ^ 264300465), 60986))
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(json);
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (400, error);
                }
                catch (Exception exception)
                {
                    // Any failure from the gates, the post or parsing is logged with tag 110 and
                    // becomes a 404 tuple carrying the exception text.
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1401318576 << 5 ^ -1892432284), 63379), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-993613582 ^ -993590148), 63158), 110);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1749508568 >> 4 ^ 109350521), 61133) + exception.Message);
                }
            }

            /// <summary>
            /// Sends the user id and password with the session token and access key to
            /// DeleteAccount; it returns the same tuple shapes as the other two methods.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> DeleteAccount(string userId, string password)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(47268644 - -817866746) ^ 865158716), 62536)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(697035070 >> 6 ^ 10977866), 58690)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(59341402 >> 3 ^ 7373169), 61543), userId),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1743197610 ^ -1743174630), 62639), password),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1749508568 >> 4 ^ 109434945), 59249), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(781306659 ^ 781215067), 61806), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });
                    // Posts to the DeleteAccount endpoint with the argument 4 for SendWithRetry,
                    // the same as the other two methods.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteAccount, formContent), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // A 200 result depends only on this property comparison, not on the response's
                    // HTTP status.
                    if ((JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(1290830267)) ^ -1290874667), 62414)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1018461195 ^ 1018518643), 57846)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(636132298 ^ 636211086), 63218))
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(json);
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (400, error);
                }
                catch (Exception exception)
                {
                    // Logs with tag 61; the return below turns the failure into a 404 with the
                    // exception message appended.
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2031691191 ^ -1352197001 ^ 696281246), 59194), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-997854311 ^ -997958319), 63232), 61);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1919645842 ^ 1919604686), 61491) + exception.Message);
                }
            }
        }
    }
}
