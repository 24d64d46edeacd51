/*
 * Wraps four chat calls to the DeepSound API, each posting a URL-encoded form and returning a pair
 * of a status and a dynamic payload. Each method checks its local preconditions, builds a form
 * headed by the current access token and a hash from the string decoder, posts it, then parses the
 * body once as a JObject to read "api_status" and again into a typed object. A body status of
 * "200" yields (200, typed result), any other status yields (400, ErrorObject), and any thrown
 * exception is caught and turned into (404, message). The HTTP status code of the response is
 * never read; only the body decides.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DeepSoundClient.Classes;
using App.Support;
using DeepSoundClient.Classes.Chat;
using DeepSoundClient.Classes.Global;
using DeepSound.Networking;
using InAppBilling.AppCore;
using SecureResources;
using StringDecoding;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Chat
        {
            /// <summary>
            /// Sends text to recipient id; the form carries only access_token, hash, recipient_id
            /// and text. Callers must inspect apiStatus before casting resultApi, since its type
            /// differs per status.
            /// </summary>
            public static async Task<(int apiStatus, dynamic resultApi)> SendMessageAsync(string id, string text, string path, string hash)
            {
                try
                {
                    // Runs before anything else, so whatever it throws lands in the catch below
                    // and becomes a 404 result rather than a 400.
                    Methods.CheckConnectivity();

                    // A null or empty access key ends the call here with (400, the access-token
                    // exception object), without any network request. The same key is computed
                    // again for the "hash" field.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)))
                        return (400, Methods.GetException(ExceptionType.AccessToken));

                    // Form values that are null are passed as given to FormUrlEncodedContent.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("recipient_id", id),
                        new KeyValuePair<string, string>("text", text),
                    });

                    // Only the post uses ConfigureAwait(false), so code after it may resume off
                    // the calling context.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.MessageProtocols, formContent).ConfigureAwait(false);
                    var stringContent = await response.Content.ReadAsStringAsync();

                    // JObject.Parse throws on a body that is not a JSON object, for example an
                    // empty body, which the catch turns into a 404.
                    var json = JObject.Parse(stringContent);
                    // No null check here: if the body has no "api_status" key the indexer returns
                    // null and ToString throws, so that case also ends as 404 rather than 400.
                    if (json["api_status"].ToString() == "200")
                    {
                        // The whole body is read a second time into the typed result; the JObject
                        // above serves only to pick the branch.
                        var result = JsonConvert.DeserializeObject<MessageDataObject>(stringContent);
                        return (200, result); // Success 
                    }
                    else // Failed
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(stringContent);
                        return (400, error);
                    }

                }
                catch (Exception e)
                {
                    // Uses the application-wide Android context, so no activity is needed to show
                    // the report.
                    Methods.DisplayReportResult(Android.App.Application.Context, e.Message);
                    // Unlike the other three methods, this returns the bare exception message with
                    // no prefix and does not call RetryState.LogException.
                    return (404, e.Message);
                }
            }

            /// <summary>
            /// This posts the fields of SendMessageAsync, all but its text, to an endpoint with the same
            /// name, and returns the same result shapes.
            /// </summary>
            public static async Task<(int apiStatus, dynamic resultApi)> DeleteConversationAsync(string id)
            {
                // Both checks below throw instead of returning, so a missing purchase or key
                // reaches the caller as (404, prefix + message) and is logged, not reported as
                // 400.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-477112677 + -157459425) ^ -634525072), 62417)));

                    // The check reads GetKey, but the "hash" field below is filled from
                    // GetAccessKey, so passing this check does not ensure a non-empty hash.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2006158681 ^ -2006144207), 60168)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("recipient_id", id),
                    });

                    // SendWithRetry starts the post, and starts it again while it fails on the
                    // network.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.MessageProtocols, formContent), 4);
                    // The response is awaited without ConfigureAwait, after the retry helper has
                    // returned a response.
                    var stringContent = await response.Content.ReadAsStringAsync();

                    var json = JObject.Parse(stringContent);
                    // With the null-conditional and a decoded fallback, a missing "api_status"
                    // does not throw here as it does in SendMessageAsync; the fallback string is
                    // compared to "200" instead.
                    if ((json["api_status"]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(4452803 ^ -1980212768 ^ -1984204261), 63055)) == "200")
                    {
                        // On success the body is read as MessageDataObject, the same type
                        // SendMessageAsync returns.
                        var result = JsonConvert.DeserializeObject<MessageDataObject>(stringContent);
                        return (200, result); // Success
                    }
                    else // Failed
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(stringContent);
                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    // Logs the exception with two decoded strings and a fixed number before the
                    // 404 result is built.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2072464435 ^ 2072483455), 59392), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1637288936 >> 2 ^ -409278616), 61505), 191);
                    // The returned message is a decoded prefix joined to the exception message, so
                    // callers see more than e.Message alone.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1297923363 ^ -1297901089), 57596) + e.Message);
                }
            }

            /// <summary>
            /// Posts id, text, message_id and recipient_id together, so an edit names both the
            /// message and its recipient; these are not checked for null or empty before sending.
            /// </summary>
            public static async Task<(int apiStatus, dynamic resultApi)> UpdateMessageAsync(string id, string text, string messageId, string recipientId)
            {
                try
                {
                    // Same guard order as DeleteConversationAsync: purchase state first, then
                    // GetKey, both ending in the catch as 404.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1902058609 ^ -1902100769), 58071)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1432042577 ^ -1511971480 ^ 256194779), 60586)));

                    // The form object is built once, outside the lambda given to SendWithRetry, so
                    // every attempt the helper starts posts this same content instance.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("text", text),
                        new KeyValuePair<string, string>("message_id", messageId),
                        new KeyValuePair<string, string>("recipient_id", recipientId),
                    });

                    // Goes to UpdateMessageProtocols, a different endpoint from the send and
                    // delete calls.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpdateMessageProtocols, formContent), 4);
                    var stringContent = await response.Content.ReadAsStringAsync();
                    var json = JObject.Parse(stringContent);
                    if ((json["api_status"]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2019116728 ^ 2019137610), 57921)) == "200")
                    {
                        // Success here is read as GetChatConversationsObject, not
                        // MessageDataObject, so callers must cast to that type for this method
                        // only.
                        var result = JsonConvert.DeserializeObject<GetChatConversationsObject>(stringContent);
                        return (200, result); // Success
                    }
                    else // Failed
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(stringContent);
                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    // Same log-then-return pattern as the delete call, with its own decoded labels
                    // and fixed number.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(1657915100) ^ -1657870814), 60038), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1020027525 + -736886522) ^ 283163831), 59496), 105);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-244677343 ^ -244688143), 59077) + e.Message);
                }
            }

            /// <summary>
            /// Fetches conversation data after a given message id, posting to the
            /// GetUsersListAfterId endpoint.
            /// </summary>
            public static async Task<(int apiStatus, dynamic resultApi)> GetChatConversationByLastIdAsync(string lastMessageId)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-997854311 ^ -997906289), 59184)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-312544712 ^ -312596006), 62237)));

                    // The key is spelled "lastMessageId" in camel case, unlike the snake_case keys
                    // of the other forms.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("lastMessageId", lastMessageId),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetUsersListAfterId, formContent), 4);
                    var stringContent = await response.Content.ReadAsStringAsync();

                    var json = JObject.Parse(stringContent);
                    if ((json["api_status"]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1934221242 << 3 ^ 1706155610), 57452)) == "200")
                    {
                        // The success body is read as MessageDataObject even though the endpoint
                        // lists users, so callers get that type for a 200.
                        var result = JsonConvert.DeserializeObject<MessageDataObject>(stringContent);
                        return (200, result); // Success
                    }
                    else // Failed
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(stringContent);
                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    // Logs the exception with two decoded labels and a fixed number, as the update
                    // and delete calls do.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-312544712 ^ -312594874), 60073), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-888513870 ^ -888502758), 62149), 148);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(983240220 ^ 983290656), 60008) + e.Message);
                }
            }
        }
    }
}
