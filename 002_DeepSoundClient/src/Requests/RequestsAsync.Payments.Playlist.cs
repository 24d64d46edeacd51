/*
 * Wraps server endpoints for withdrawal requests and playlist management in static async methods
 * that all follow one pattern. Each checks RetryState.PurchaseState and a key from StringDecoder,
 * builds a url-encoded form with the access token and an app_version value, POSTs it, and maps the
 * JSON reply to a tuple. The tuple's int is not the HTTP status: 200 means api_status was "200"
 * and respond is a MessageObject, 400 means any other api_status and respond is an ErrorObject,
 * and 404 means an exception was thrown and respond is its message string. The Payments methods go
 * through DeepSoundApi.SendWithRetry to URLs from ApiEndpoints, while the Playlist methods post
 * once to app_api.php with a type query. Callers must check apiStatus before using respond,
 * because its runtime type depends on it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Exception = System.Exception;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Payments
        {
            /// <summary>
            /// Sends the caller-built values string as the single "values" form field; its content
            /// is not checked or reshaped here, so the caller owns its format.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> WithdrawalRequest(string values)
            {
                try
                {
                    // Both gates run before any network work, purchase state first and key second,
                    // so nothing is sent when either fails. The thrown exception lands in the
                    // catch below, and the caller gets (404, localized
                    // Lbl_CheckYourInternetConnection text).
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                    // A null or empty result from GetKey stops the call with the Lbl_keyAppMissing
                    // text, again returned as a 404 tuple through the catch.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_keyAppMissing));

                    // Current.AccessToken and the app_version value are read at call time, so a
                    // token changed between calls is picked up by the next request.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_version", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("values", values),
                    });

                    // The POST is passed as a lambda rather than a started task, so SendWithRetry
                    // decides when and how often PostAsync actually runs; the 4 is simply
                    // forwarded to it.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.WithdrawalRequestUrl, formContent), 4);

                    // The HTTP status code is never inspected; the body is read and parsed
                    // whatever the status, so the server's api_status alone decides success.
                    var responseString = await response.Content.ReadAsStringAsync();
                    // Worked case: {"api_status":200} and {"api_status":"200"} both give "200"
                    // through ToString and match the first case; a body with no api_status key
                    // makes the indexer return null, which becomes "0" and falls to default.
                    switch (Newtonsoft.Json.Linq.JObject.Parse(responseString)["api_status"]?.ToString() ?? "0")
                    {
                        case "200":
                            {
                                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(responseString);
                                return (200, obj);
                            }
                        // Every api_status other than "200" ends here, including the "0" used for
                        // a missing key, and is reported as 400 with an ErrorObject.
                        default:
                            {
                                var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseString);
                                return (400, errorObject);
                            }
                    }
                }
                catch (Exception e)
                {
                    // The catch also covers a body that is not a JSON object, since JObject.Parse
                    // throws on it, so malformed replies surface as 404 with the parser's message.
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }
             
            /// <summary>
            /// Same flow as WithdrawalRequest against WithdrawalRequestAsyncUrl; the full argument
            /// is sent twice, under both the "full" and "method_name" keys, and value goes under
            /// "value".
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> WithdrawalRequestAsync(string value, string full)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_keyAppMissing));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_version", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("value", value),
                        new KeyValuePair<string, string>("full", full),
                        new KeyValuePair<string, string>("method_name", full),
                    });

                    // Retried through SendWithRetry like the other Payments calls, with the same
                    // forwarded count.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.WithdrawalRequestAsyncUrl, formContent), 4);

                    var responseString = await response.Content.ReadAsStringAsync();

                    // Same mapping as in WithdrawalRequest: only the text "200" yields a
                    // MessageObject.
                    switch (Newtonsoft.Json.Linq.JObject.Parse(responseString)["api_status"]?.ToString() ?? "0")
                    {
                        case "200":
                        {
                            var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(responseString);
                            return (200, obj);
                        }
                        default:
                        {
                            var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseString);
                            return (400, errorObject);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Network errors, parse errors and the two gate exceptions all come back as
                    // (404, message) after being logged.
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }


            /// <summary>
            /// Posts the two caller strings as "valueType" and "inputName" to
            /// WithdrawalRequestFormUrl, with the same gates, retry wrapper and reply mapping as
            /// the other withdrawal calls.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> WithdrawalRequestForm(string valueType, string inputName)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_keyAppMissing));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_version", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("valueType", valueType),
                        new KeyValuePair<string, string>("inputName", inputName),
                    });

                    // Retry wrapping matches the other Payments methods, so a change to the
                    // attempt count should be made in all three places.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.WithdrawalRequestFormUrl, formContent), 4);

                    var responseString = await response.Content.ReadAsStringAsync();

                    switch (Newtonsoft.Json.Linq.JObject.Parse(responseString)["api_status"]?.ToString() ?? "0")
                    {
                        case "200":
                        {
                            var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(responseString);
                            return (200, obj);
                        }
                        default:
                        {
                            var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseString);
                            return (400, errorObject);
                        }
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }
        }

        public static partial class Playlist
        {
	        /// <summary>
	        /// pathAvatar is sent as a plain text field named playlist_cover; the form is
	        /// url-encoded, so only the string travels, not any file bytes it may point to.
	        /// </summary>
	        public static async Task<(int apiStatus, dynamic respond)> CreatePlaylistAsync(string name, string privacy, string pathAvatar)
            {
                try
                {
                    // The banner goes to the console only when AppSettings.ShowDebugMessage is on
                    // and has no effect on the request.
                    if (AppSettings.ShowDebugMessage)
                        Console.WriteLine(@"-------------------- Function: CreatePlaylistAsync --------------------");

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_keyAppMissing));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_version", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("playlist_name", name),
                        new KeyValuePair<string, string>("privacy", privacy),
                        new KeyValuePair<string, string>("playlist_cover", pathAvatar),
                    });

                    // A single POST with no retry wrapper; the URL is WebsiteUrl with a fixed path
                    // and a type query, and ConfigureAwait(false) lets the rest of the method run
                    // off the caller's synchronization context, which is fine because nothing
                    // after this touches the UI.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.WebsiteUrl + "/app_api.php?application=phone&type=create_playlist", formContent).ConfigureAwait(false);

                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // A plain substring test on the raw body: any text containing api_status, even
                    // outside JSON, still reaches JObject.Parse, which throws on non-JSON and
                    // turns the result into 404 through the catch.
                    if (responseString.Contains("api_status"))
                        switch (Newtonsoft.Json.Linq.JObject.Parse(responseString)["api_status"]?.ToString() ?? "0")
                        {
                            case "200":
                                {
                                    var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(responseString);

                                    return (200, obj);
                                }
                            // Any api_status other than "200", or a missing one read as "0", is
                            // returned as 400 with an ErrorObject.
                            default:
                                {
                                    var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseString);
                                    return (400, errorObject);
                                }
                        }

                    // Reached only when the body has no api_status text at all. Here "response" is
                    // the HttpResponseMessage, so a cast to ErrorObject fails for this case.
                    return (400, response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

	        /// <summary>
	        /// Deletes by sending id as "playlist_id" with type delete_playlist; gates, single POST
	        /// and reply mapping match CreatePlaylistAsync.
	        /// </summary>
	        public static async Task<(int apiStatus, dynamic respond)> DeletePlaylistAsync(string id)
            {
                try
                {
                    if (AppSettings.ShowDebugMessage)
                        Console.WriteLine(@"-------------------- Function: DeletePlaylistAsync --------------------");

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_keyAppMissing));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_version", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("playlist_id", id),
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.WebsiteUrl + "/app_api.php?application=phone&type=delete_playlist", formContent).ConfigureAwait(false);

                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // Only bodies that mention api_status are parsed; the rest fall through to the
                    // return after the switch.
                    if (responseString.Contains("api_status"))
                        switch (Newtonsoft.Json.Linq.JObject.Parse(responseString)["api_status"]?.ToString() ?? "0")
                        {
                            case "200":
                                {
                                    var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(responseString);

                                    return (200, obj);
                                }
                            default:
                                {
                                    var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseString);
                                    return (400, errorObject);
                                }
                        }

                    // Same fallback as in CreatePlaylistAsync: the respond value is the
                    // HttpResponseMessage itself, so callers testing only for 400 see a different
                    // type here than in the switch.
                    return (400, response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

	        /// <summary>
	        /// id goes out as "song_id" and playlists is forwarded unchanged; how several playlists
	        /// are joined into that one string is up to the caller.
	        /// </summary>
	        public static async Task<(int apiStatus, dynamic respond)> AddToPlaylistAsync(string id,string playlists)
            {
                try
                {
                    if (AppSettings.ShowDebugMessage)
                        Console.WriteLine(@"-------------------- Function: AddToPlaylistAsync --------------------");

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_keyAppMissing));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_version", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("song_id", id),
                        new KeyValuePair<string, string>("playlists", playlists),
                    });

                    // One attempt with type add_to_playlist; a transient network failure comes
                    // back as 404 instead of being retried.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.WebsiteUrl + "/app_api.php?application=phone&type=add_to_playlist", formContent).ConfigureAwait(false);

                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (responseString.Contains("api_status"))
                        switch (Newtonsoft.Json.Linq.JObject.Parse(responseString)["api_status"]?.ToString() ?? "0")
                        {
                            case "200":
                                {
                                    var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(responseString);

                                    return (200, obj);
                                }
                            default:
                                {
                                    var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseString);
                                    return (400, errorObject);
                                }
                        }

                    return (400, response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

	        /// <summary>
	        /// limit and offset are strings with defaults "15" and "0"; for example, the third page
	        /// of 15 songs would pass offset "30" if the server counts offset as songs skipped.
	        /// </summary>
	        public static async Task<(int apiStatus, dynamic respond)> GetPlaylistAsync(string id, string limit = "15", string offset = "0")
            {
                try
                {
                    if (AppSettings.ShowDebugMessage)
                        Console.WriteLine(@"-------------------- Function: GetPlaylistAsync --------------------");

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_keyAppMissing));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_version", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("playlist_id", id),
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                    });

                    // Uses type get_playlist_songs, so the reply carries the playlist's songs for
                    // the given window rather than playlist metadata.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.WebsiteUrl + "/app_api.php?application=phone&type=get_playlist_songs", formContent).ConfigureAwait(false);

                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (responseString.Contains("api_status"))
                        switch (Newtonsoft.Json.Linq.JObject.Parse(responseString)["api_status"]?.ToString() ?? "0")
                        {
                            case "200":
                                {
                                    var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(responseString);
                                    // The songs reply is deserialized into the same MessageObject
                                    // type the other calls use.
                                    return (200, obj);
                                }
                            default:
                                {
                                    var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseString);
                                    return (400, errorObject);
                                }
                        }

                    return (400, response);
                }
                catch (Exception e)
                {
                    // As in every method here, the exception is logged through
                    // RetryState.LogException before only its message is handed back to the
                    // caller.
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }
        }
    }
}
