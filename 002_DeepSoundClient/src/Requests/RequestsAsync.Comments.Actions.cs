/*
 * Three comment calls to the remote API share one shape. Each refuses to run unless
 * RetryState.PurchaseState.IsPurchased is true and a key derived from
 * InAppBilling.AppCore.PurchaseVerifier.EncodedKey is non-empty. It then posts a URL-encoded form
 * carrying Current.AccessToken to an endpoint from InitializeDeepSound.ApiEndpoints through
 * DeepSoundApi.SendWithRetry. The response body's api_status field picks the result: "200" gives a
 * typed success object, anything else an ErrorObject. Every result is an int code plus a dynamic
 * payload, so callers must check the code before using the payload, and any exception inside the
 * try is logged and becomes code 404 with an "Error " message string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Comments;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Comments
        {
            /// <summary>
            /// Create A New Comment
            /// </summary>
            /// <param name="audioId">"Audio id to update, you can pass this argument to create new comment on that audioId"</param>
            /// <param name="text">"Comment text"</param>
            /// <param name="replyId">"You can also pass comment-id as reply_id argument to create new reply on that comment"</param>
            public static async Task<(int apiStatus, dynamic respond)> CreateComment(string audioId, string text, string replyId)
            {
                // The try covers the gate checks, the request and the JSON parsing, so any failure
                // there ends in the catch below instead of reaching the caller.
                try
                {
                    // When IsPurchased is false the method throws, and the catch turns that into a
                    // 404 result before any form is built or request is sent.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // A null or empty value from GetKey also throws here, so both conditions must
                    // hold before the request goes out.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // The form sends audioId as recipient_id and replyId as reply_id, and the
                    // decoded access key travels under the type field.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("recipient_id", audioId),
                        new KeyValuePair<string, string>("text", text),
                        new KeyValuePair<string, string>("reply_id", replyId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("type", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });
                     
                    // The request is passed to SendWithRetry as a lambda, so SendWithRetry decides
                    // when PostAsync runs; 4 is its second argument.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CreateComment, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    // A missing api_status field counts as "400". For example, a body of
                    // {"message":"x"} takes the error branch. A numeric 200 in the JSON still
                    // matches, because ToString on it gives "200".
                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";

                    if (apiStatus == "200")
                    {
                        var data = JsonConvert.DeserializeObject<CreateCommentObject>(respond);
                        return (apiStatus: 200, respond: data);
                    }
                     
                    // Any status other than "200" is reported as 400, whatever code the server
                    // sent, and the body is read as ErrorObject.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (apiStatus: 400, respond: error);
                }
                catch (Exception e)
                {
                    // Here 404 marks a local failure (gate, network or parse), not an HTTP status,
                    // and the payload is a plain string rather than an ErrorObject.
                    RetryState.LogException(e);
                    return (apiStatus: 404, respond: "Error " + e.Message);
                } 
            }

            /// <summary>
            /// Posts a comment_id with a caller-chosen type and text. The access key goes under
            /// type2, leaving type for the caller's value, and a successful body is read as
            /// CommentsObject.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> CommentAction(string commentId, string type , string text)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());
                     
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("comment_id", commentId),
                        new KeyValuePair<string, string>("type", type),
                        new KeyValuePair<string, string>("text", text),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("type2", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CommentAction, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    // The status rule is the same as in CreateComment: a missing or non-"200"
                    // api_status leads to a 400 result.
                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";

                    if (apiStatus == "200")
                    {
                        var data = JsonConvert.DeserializeObject<CommentsObject>(respond);
                        return (apiStatus: 200, respond: data);
                    }
                    
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (apiStatus: 400, respond: error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (apiStatus: 404, respond: "Error " + e.Message);
                } 
            }

            /// <summary>
            /// Fetches data for one comment. commentId is posted under recipient_id, and a
            /// successful body is deserialized as MessageObject.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> GetCommentData(string commentId)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // This form has no text field; only the id, the session token and the access
                    // key are sent.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("recipient_id", commentId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("type", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetCommentData, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";

                    if (apiStatus == "200")
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (apiStatus: 200, respond: data);
                    }
                     
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (apiStatus: 400, respond: error);
                }
                catch (Exception e)
                {
                    // As in the other calls, callers get 404 with a string payload here, so any
                    // cast to MessageObject must follow a check for 200.
                    RetryState.LogException(e);
                    return (apiStatus: 404, respond: "Error " + e.Message);
                } 
            }
        }
    }
}
