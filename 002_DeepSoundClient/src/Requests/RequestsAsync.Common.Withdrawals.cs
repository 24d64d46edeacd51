/*
 * Wraps a set of server calls, each of which posts a form to an endpoint from
 * InitializeDeepSound.ApiEndpoints and returns a tuple of a status number and a dynamic payload.
 * Each response body is parsed for api_status: "200" selects the typed success object, and any
 * other value selects an ErrorObject reported as 400. Exceptions, including a body that cannot be
 * parsed, are logged and returned as 404 with the message text. GetNewMusicLatestAsync posts
 * directly without a token and can ask Global.Get_Object_Api_V2 on some HTTP failures. The other
 * methods check connectivity, most also check the shared Current.AccessToken, and they post
 * through DeepSoundApi.SendWithRetry. Callers tell results apart by the number and by the runtime
 * type of respond, which may be a typed object or a plain string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using App.Support;
using DeepSound.Helpers.Utils;
using DeepSound.Networking;
using DeepSoundClient.Classes.Common;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        #region Common 

        public static partial class Common
        {
            /// <summary>
            /// Fetches one page of newest music, defaulting to 15 items from offset 0. No
            /// connectivity or token check runs first, so an exception thrown by the post is caught
            /// below and returned as 404.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> GetNewMusicLatestAsync(string limit = "15", string offset = "0")
            {
                try
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset)
                    });

                    // Posts once through the shared client without SendWithRetry;
                    // ConfigureAwait(false) lets the rest of the method resume off the caller's
                    // context.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetNewestMusic, formContent).ConfigureAwait(false);
                    // A success status only means the HTTP exchange worked; the server's own
                    // verdict is the api_status field read next.
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();

                        // The body is parsed twice: here only to read api_status, and again below
                        // into the typed object. A missing key gives an empty string that falls to
                        // the error branch, and a body that is not a JSON object throws and ends
                        // as 404.
                        var apiStatus = JObject.Parse(content)["api_status"]?.ToString() ?? "";
                        if (apiStatus == "200")
                        {
                            var respond = JsonConvert.DeserializeObject<LatestMusicObject>(content);

                            // The received list is handed to BriteRioTools before returning, so
                            // every success has this side effect, including a success on the
                            // fallback path below.
                            BriteRioTools.InitializeLatestMusicList(respond.Data);

                            return (200, respond);
                        }
                        else
                        {
                            // Any api_status other than "200", or none at all, deserializes the
                            // same body as an ErrorObject and reports 400.
                            var respond = JsonConvert.DeserializeObject<ErrorObject>(content);

                            return (400, respond);
                        }
                    }
                    else
                    {
                        // Only 404, 500 and 400 are handed to the V2 fallback. Any other failure,
                        // for example 503, becomes an ErrorObject whose Status is "503" and whose
                        // error is the reason phrase.
                        if (response.StatusCode is HttpStatusCode.NotFound or HttpStatusCode.InternalServerError or HttpStatusCode.BadRequest)
                        {
                            // Get_Object_Api_V2 receives only the HTTP status code, and its
                            // returned status picks the branch below. For example, a 500 here
                            // whose fallback yields (200, LatestMusicObject) is handled exactly
                            // like a direct success.
                            var (apiStatus, respond) = await RequestsAsync.Global.Get_Object_Api_V2(response.StatusCode).ConfigureAwait(false);
                            switch (apiStatus)
                            {
                                case 200:
                                    {
                                        // The payload's runtime type decides the outcome, because
                                        // a fallback 200 may carry either a music list or an error
                                        // object.
                                        switch (respond)
                                        {
                                            case LatestMusicObject result:
                                                BriteRioTools.InitializeLatestMusicList(result.Data);
                                                return (200, result);
                                            case ErrorObject error:
                                                return (400, error);
                                        }

                                        // Any other payload type leaves the switch and is returned
                                        // below unchanged as (200, respond), without reaching
                                        // BriteRioTools.
                                        break;
                                    }
                                case 400:
                                    return (400, respond);
                                default:
                                    // A fallback status other than 200 or 400, such as 404, is
                                    // written to the console and reported to the caller as 400
                                    // with the fallback's payload.
                                    DeepSoundTools.PrintConsole("GetNewMusicLatestAsync: " + respond, Console.ForegroundColor, 99);
                                    return (400, respond);
                            }

                            return (apiStatus, respond);
                        }
                        else
                        {
                            var error = new ErrorObject
                            {
                                Status = ((int)response.StatusCode).ToString(),
                                Error = response.ReasonPhrase
                            };

                            return (400, error);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any exception, including one from parsing the body, is logged and turned
                    // into 404 with the exception message as a string payload.
                    RetryState.LogException(exception);
                    return (404, "" + exception.Message);
                }
            }

            /// <summary>
            /// Asks the server to withdraw the given amount to the given email, with the type field
            /// fixed to withdraw_balance. Both strings are sent as given, and success yields a
            /// MessageObject.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> WithdrawAsync(string amount, string email)
            {
                // With no connectivity nothing is sent, and the caller gets 404 with a localized
                // message string instead of an object.
                if (!Methods.CheckConnectivity()) return (404, Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                // Returns 400 without sending anything when the access token is null or empty.
                if (string.IsNullOrEmpty(Current.AccessToken)) return (400, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));

                try
                {
                    // The lang field carries the app's Lbl_lang resource, so the value sent
                    // depends on the active resource locale.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("type", "withdraw_balance"),
                        new KeyValuePair<string, string>("amount", amount),
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("lang", Application.Context.GetText(Resource.String.Lbl_lang)),
                    });

                    // SendWithRetry posts again while the post fails on the network, and gives the
                    // answer.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SendWithdrawAsync, formContent), 4);
                    // Only the final response from SendWithRetry is examined, and a success code
                    // still needs api_status "200" to count as success.
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        var apiStatus = JObject.Parse(content)["api_status"]?.ToString() ?? "";
                        if (apiStatus == "200")
                        {
                            var respond = JsonConvert.DeserializeObject<MessageObject>(content);
                            return (200, respond);
                        }

                        // Reached for any api_status other than "200", so a well-formed refusal
                        // from the server returns 400 with its ErrorObject.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(content);
                        return (400, error);
                    }
                    else
                    {
                        // Unlike GetNewMusicLatestAsync, a failed HTTP status is returned
                        // unchanged, so 502 stays 502. The payload is a localized string rather
                        // than an ErrorObject, so callers must handle both shapes.
                        return ((int)response.StatusCode, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));
                    }
                }
                catch (Exception exception)
                {
                    // The "RestClient" tag is passed to RetryState.LogException along with the
                    // exception, and the caller still receives 404 and the message.
                    RetryState.LogException(exception, "RestClient");
                    return (404, "" + exception.Message);
                }
            }

            /// <summary>
            /// Lists the sessions of the current account as a SessionsObject. It checks
            /// connectivity but not the access token, so whatever Current.AccessToken holds is
            /// posted and the server's reply decides the result.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> GetSessionsAsync()
            {
                if (!Methods.CheckConnectivity()) return (404, Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                try
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("lang", Application.Context.GetText(Resource.String.Lbl_lang)),
                    });

                    // Uses the same retry wrapper and status handling as WithdrawAsync, posting to
                    // ApiEndpoints.GetSessionsAsync.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetSessionsAsync, formContent), 4);
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        var apiStatus = JObject.Parse(content)["api_status"]?.ToString() ?? "";
                        if (apiStatus == "200")
                        {
                            var respond = JsonConvert.DeserializeObject<SessionsObject>(content);
                            return (200, respond);
                        }

                        var error = JsonConvert.DeserializeObject<ErrorObject>(content);
                        return (400, error);
                    }
                    else
                    {
                        return ((int)response.StatusCode, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    return (404, "" + exception.Message);
                }
            }

            /// <summary>
            /// Removes the session identified by id, and success yields a MessageObject. As in
            /// GetSessionsAsync, the access token is not checked before sending.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> DeleteSessionsAsync(string id)
            {
                if (!Methods.CheckConnectivity()) return (404, Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                try
                {
                    // The id is sent as given, and no check for null or empty runs here.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("lang", Application.Context.GetText(Resource.String.Lbl_lang)),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteSessionsAsync, formContent), 4);
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        var apiStatus = JObject.Parse(content)["api_status"]?.ToString() ?? "";
                        if (apiStatus == "200")
                        {
                            var respond = JsonConvert.DeserializeObject<MessageObject>(content);
                            return (200, respond);
                        }

                        var error = JsonConvert.DeserializeObject<ErrorObject>(content);
                        return (400, error);
                    }
                    else
                    {
                        return ((int)response.StatusCode, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    return (404, "" + exception.Message);
                }
            }

            /// <summary>
            /// Uploads a transfer mode, track id, price and description, plus an optional image
            /// file, as multipart form data. Both connectivity and a non-empty access token are
            /// required before anything is built.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> UploadBankRecipeAsync(string transferMode, string trackId, string price, string description, string pathImage)
            {
                if (!Methods.CheckConnectivity()) return (404, Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                if (string.IsNullOrEmpty(Current.AccessToken)) return (400, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));

                try
                {
                    // The using declaration disposes the multipart content when the method exits,
                    // which also disposes the added StreamContent and the file stream it wraps.
                    // The file therefore stays open through every attempt and is released
                    // afterwards. StringContent rejects null, so a null argument throws here and
                    // comes back as 404.
                    using var formContent = new MultipartFormDataContent
                    {
                        {new StringContent(transferMode), "transfer_mode"},
                        {new StringContent(trackId), "track_id"},
                        {new StringContent(price), "price"},
                        {new StringContent(description), "description"},
                        {new StringContent(Current.AccessToken), "access_token"},
                        {new StringContent(Application.Context.GetText(Resource.String.Lbl_lang)), "lang"}
                    };

                    // For a missing file, or a null or empty path, File.Exists returns false and
                    // the image part is left out. The upload still goes ahead with the text fields
                    // alone.
                    var imageFile = File.Exists(pathImage) ? File.OpenRead(pathImage) : null;
                    if (imageFile != null)
                    {
                        var streamContent = new StreamContent(imageFile);
                        // The bare file name, without the local folders, is sent as the part's name.
                        formContent.Add(streamContent, "image", Path.GetFileName(pathImage));
                    }

                    // The response is read the same way as in the other methods, giving a
                    // MessageObject on success.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UploadBankRecipeAsync, formContent), 4);
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        var apiStatus = JObject.Parse(content)["api_status"]?.ToString() ?? "";
                        if (apiStatus == "200")
                        {
                            var respond = JsonConvert.DeserializeObject<MessageObject>(content);
                            return (200, respond);
                        }

                        var error = JsonConvert.DeserializeObject<ErrorObject>(content);
                        return (400, error);
                    }
                    else
                    {
                        return ((int)response.StatusCode, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));
                    }
                }
                catch (Exception exception)
                {
                    // Unlike the other methods, the returned message has the local image path
                    // appended on a new line. The joined text is passed through
                    // Methods.FunString.SubStringCutOf with a single quote before it reaches the
                    // caller.
                    RetryState.LogException(exception, "RestClient", lineNumber: 520);
                    return (404, Methods.FunString.SubStringCutOf(exception.Message + Environment.NewLine + pathImage, "'"));
                }
            }

            /// <summary>
            /// Asks the server to import a track from the given link, sent unchanged, and success
            /// yields a MessageObject.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> ImportAsync(string trackLink)
            {
                if (!Methods.CheckConnectivity()) return (404, Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                if (string.IsNullOrEmpty(Current.AccessToken)) return (400, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));

                try
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("track_link", trackLink),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("lang", Application.Context.GetText(Resource.String.Lbl_lang)),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.importMusicAsync, formContent), 4);
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();

                        var apiStatus = JObject.Parse(content)["api_status"]?.ToString() ?? "";
                        if (apiStatus == "200")
                        {
                            var respond = JsonConvert.DeserializeObject<MessageObject>(content);
                            return (200, respond);
                        }

                        var error = JsonConvert.DeserializeObject<ErrorObject>(content);
                        return (400, error);
                    }
                    else
                    {
                        return ((int)response.StatusCode, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, "RestClient");
                    return (404, "" + exception.Message);
                }
            }

            /// <summary>
            /// Fetches one page of the account's withdrawal records. Unlike GetNewMusicLatestAsync,
            /// limit and offset have no defaults here.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> GetWithdrawalsAsync(string limit, string offset)
            {
                if (!Methods.CheckConnectivity()) return (404, Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                if (string.IsNullOrEmpty(Current.AccessToken)) return (400, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));

                try
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("lang", Application.Context.GetText(Resource.String.Lbl_lang)),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetWithdrawalsAsync, formContent), 4);
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();

                        var apiStatus = JObject.Parse(content)["api_status"]?.ToString() ?? "";
                        if (apiStatus == "200")
                        {
                            // The success payload is deserialized as GetWithdrawalsList.
                            var respond = JsonConvert.DeserializeObject<GetWithdrawalsList>(content);
                            return (200, respond);
                        }

                        // As elsewhere, an HTTP success whose api_status is not "200" becomes 400
                        // with the server's ErrorObject.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(content);
                        return (400, error);
                    }
                    else
                    {
                        return ((int)response.StatusCode, Application.Context.GetText(Resource.String.Lbl_SomeThingWentWrong));
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions are logged with the RestClient tag and returned as 404 carrying
                    // the message text.
                    RetryState.LogException(exception, "RestClient");
                    return (404, "" + exception.Message);
                }
            }
        }
        #endregion

    }
}
