/*
 * Wraps four chat calls as form posts to the DeepSound API: listing conversations, loading one
 * conversation's messages, deleting a message and deleting a whole chat. Each method checks, in
 * order, the purchase flag, the ShowChatBox setting and a non-empty decoded key; a failing check
 * throws, and the method's own catch turns that into a 404 result. Requests go straight to
 * PostAsync without the retry wrapper the auth calls use, and each attaches AppSettings.DeviceId.
 * The body's api_status then chooses between a typed success object at 200 and an ErrorObject at
 * 400.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Exception = System.Exception;
using Newtonsoft.Json.Linq;
using DeepSoundClient.Classes.Chat;
using DeepSoundClient.Classes;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Chat
        {
            /// <summary>
            /// Lists the user's conversations, optionally filtered by keyword. The result is (200,
            /// GetConversationListObject), (400, ErrorObject), or (404, string) when anything throws.
            /// limit and offset are strings passed through unchanged, so the defaults ask for 15
            /// entries starting at offset 0.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetConversationListAsync(string limit = "15", string offset = "0", string keyword = "")
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));

                    // With ShowChatBox off, every chat call stops here and reports 404 with the
                    // chat box text before any form or request is built.
                    if (!AppSettings.ShowChatBox)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_ShowChatBox));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_TripleDesAppServiceProvider));

                    // keyword defaults to an empty string, so an unfiltered listing still posts a
                    // keyword field with no value.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                        new KeyValuePair<string, string>("keyword", keyword),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    });

                    // A single network failure throws straight into the catch because there is no
                    // retry here. ConfigureAwait(false) means the rest of the method does not
                    // resume on the caller's synchronization context.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetConversationList, formContent).ConfigureAwait(false);

                    // Check Api response status 
                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // A missing api_status gives null and takes the 400 branch; a body that is not
                    // JSON throws in Parse and ends as 404.
                    if (JObject.Parse(responseString)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<GetConversationListObject>(responseString);
                        return (200, respond);
                    }

                    var descError = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                    return (400, descError);

                }
                catch (Exception e)
                {
                    // For this status, respond is a string rather than an ErrorObject, so callers
                    // must check apiStatus before casting.
                    RetryState.LogException(e);
                    return (404, Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Exception) + e.Message);
                }
            }

            /// <summary>
            /// Loads the messages exchanged with one user and returns MessageDataObject at 200.
            /// limit defaults to "35", and last_id and first_id both default to "0"; all three are
            /// posted as strings without parsing.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetChatConversationsAsync(string userId, string limit = "35", string lastId = "0", string firstId = "0")
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));

                    // A null or empty userId falls back to UserDetails.Username, and the value is
                    // posted under the username field, not user_id. The ShowChatBox check after
                    // this still throws if chat is off.
                    if (string.IsNullOrEmpty(userId))
                        userId = UserDetails.Username;

                    if (!AppSettings.ShowChatBox)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_ShowChatBox));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_TripleDesAppServiceProvider));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", userId),
                        new KeyValuePair<string, string>("last_id", lastId),
                        new KeyValuePair<string, string>("first_id", firstId),
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetUserMessages, formContent).ConfigureAwait(false);

                    // Check Api response status
                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // Uses the same text check as the other chat calls, but a success is read as
                    // MessageDataObject rather than the list type.
                    if (JObject.Parse(responseString)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<MessageDataObject>(responseString);
                        return (200, respond);
                    }
                    else
                    {
                        var descError = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                        return (400, descError);
                    }
                }
                catch (Exception e)
                {
                    // Gate failures, network errors and JSON errors all return 404 here with the
                    // localized prefix plus the exception message.
                    RetryState.LogException(e);
                    return (404, Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Exception) + e.Message);
                }
            }

            /// <summary>
            /// Deletes a single message. The id argument is posted under the post_id field, and a
            /// success returns MessageObject.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> DeleteMessagesAsync(string id)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));

                    if (!AppSettings.ShowChatBox)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_ShowChatBox));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_TripleDesAppServiceProvider));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("post_id", id),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteMessages, formContent).ConfigureAwait(false);

                    // Check Api response status
                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // Success depends only on api_status in the body; the HTTP status code of the
                    // response is never read.
                    if (JObject.Parse(responseString)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<MessageObject>(responseString);
                        return (200, respond);
                    }
                    else
                    {
                        var descError = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                        return (400, descError);
                    }
                }
                catch (Exception e)
                {
                    // Reaching this catch means the message may or may not have been deleted on
                    // the server, depending on where the exception was thrown.
                    RetryState.LogException(e);
                    return (404, Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Exception) + e.Message);
                }
            }
             
            /// <summary>
            /// Deletes the whole conversation with userId, posted as user_id. Unlike
            /// GetChatConversationsAsync, an empty userId is not replaced and is sent as it is.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> DeleteChatAsync(string userId)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));

                    if (!AppSettings.ShowChatBox)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_ShowChatBox));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_TripleDesAppServiceProvider));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteChat, formContent).ConfigureAwait(false);

                    // Check Api response status
                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // A successful delete is read as MessageObject; any other api_status value,
                    // including a missing one, returns 400 with ErrorObject.
                    if (JObject.Parse(responseString)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<MessageObject>(responseString);
                        return (200, respond);
                    }
                    else
                    {
                        var descError = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                        return (400, descError);
                    }
                }
                catch (Exception e)
                {
                    // Any exception, including a failed gate, ends here; the 404 string joins the
                    // localized exception prefix with the message.
                    RetryState.LogException(e);
                    return (404, Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Exception) + e.Message);
                }
            }
        }
    }
}
