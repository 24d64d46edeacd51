/*
 * Sends three authenticated form POSTs to the DeepSound API and turns each reply into a status and
 * payload pair. Each method first checks RetryState.PurchaseState and a key decoded from
 * PurchaseVerifier.EncodedKey, then builds a body that starts with the access token and the "s"
 * value. The request goes through DeepSoundApi.SendWithRetry. The first two methods read
 * api_status themselves, while RunAsync passes the response to Functions.GetApiReply. Any
 * exception is logged through RetryState and returned as 404 with a message string, so callers
 * must check the status before casting the dynamic payload.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Common;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Helpers.Common;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Common
        {
            /// <summary>
            /// Returns 200 with a SearchObject, 400 with an ErrorObject, or 404 with a string.
            /// Every argument is a string that goes into the form unchanged, with no parsing or
            /// checks on the client side.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> GetMyArtistsAsync(string fetch, string userId, string limit, string Album, string userArtist,
                string Format, string Keyword, string Label, string Country, string Year, string Tag)
            {
                try
                {
                    // Both checks come before any network call. A failed check throws into the
                    // catch below, so the caller gets 404 and the decoded text after "Try again
                    // later: ".
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Lbl_EnableIsDisabled"));

                    // Only the emptiness of GetKey is tested here, while the form sends
                    // GetAccessKey of the same encoded key.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Lbl_SomethingWentWrong"));

                    // Fields are added in array order, with access_token and "s" first. They are
                    // the same two fields that start the body in the other two methods.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("fetch", fetch),
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", Album),
                        new KeyValuePair<string, string>("user_artist", userArtist),
                        new KeyValuePair<string, string>("album_id", Album),
                        new KeyValuePair<string, string>("format", Format),
                        new KeyValuePair<string, string>("album_format", Album),
                        new KeyValuePair<string, string>("keyword", Keyword),
                        new KeyValuePair<string, string>("album_keyword", Album),
                        new KeyValuePair<string, string>("label", Label),
                        new KeyValuePair<string, string>("album_label", Album),
                        new KeyValuePair<string, string>("country", Country),
                        new KeyValuePair<string, string>("album_country", Album),
                        new KeyValuePair<string, string>("year", Year),
                        new KeyValuePair<string, string>("tag", Tag),
                    });
                    // SendWithRetry starts the post, with a count of 4. What that count means is
                    // set by SendWithRetry.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ArtistsUrl, formContent), 4);
                    // The body is read whatever the HTTP status code is. Success is decided only
                    // by the api_status field inside the JSON.
                    var json = await response.Content.ReadAsStringAsync();

                    // The JToken is turned into a string, so a numeric 200 and a string "200" both
                    // pass. A missing field gives null and takes the error path. A body that is
                    // not JSON makes JObject.Parse throw, which ends in the 404 result.
                    var apiStatus = JObject.Parse(json)["api_status"]?.ToString();
                    if (apiStatus != "200")
                    {
                        //Error
                        var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                        // The returned status is always 400 on this path, whatever api_status
                        // value the server sent. Only the ErrorObject carries the server's
                        // details.
                        return (400, error);
                    }

                    var respond = JsonConvert.DeserializeObject<SearchObject>(json);
                    return (200, respond);
                }
                catch (Exception exception)
                {
                    // The exception is logged with the class name, method name and a fixed number
                    // before the fallback tuple is built.
                    RetryState.LogException(exception, "RequestsAsync.Common", "GetMyArtistsAsync", 299);
                    // For example, if IsPurchased is false, the payload becomes "Try again later:
                    // " followed by the decoded Lbl_EnableIsDisabled text.
                    return (404, "Try again later: " + exception.Message);
                }
            }

            /// <summary>
            /// Has the same gates and result contract as GetMyArtistsAsync, but the form carries
            /// only the two authentication fields and a success gives a TopSellerObject.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> GetTopSellerAsync()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Lbl_EnableIsDisabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Lbl_SomethingWentWrong"));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    });
                    // Uses the same retry count of 4 as the other two methods, here against
                    // TopSellerUrl.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.TopSellerUrl, formContent), 4);
                    var json = await response.Content.ReadAsStringAsync();

                    // Same api_status test as above: anything other than the text "200", including
                    // a missing field, returns 400.
                    var apiStatus = JObject.Parse(json)["api_status"]?.ToString();
                    if (apiStatus != "200")
                    {
                        //Error
                        var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (400, error);
                    }

                    var respond = JsonConvert.DeserializeObject<TopSellerObject>(json);
                    return (200, respond);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, "RequestsAsync.Common", "GetTopSellerAsync", 340);
                    return (404, "Try again later: " + exception.Message);
                }
            }

            /// <summary>
            /// Sends Title and Genre with the authentication fields. Unlike the other two methods,
            /// it does no api_status check of its own.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> RunAsync(string Title, string Genre)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Lbl_EnableIsDisabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Lbl_SomethingWentWrong"));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("title", Title),
                        new KeyValuePair<string, string>("genre", Genre),
                    });
                    // The response is handed on unread. Reading the body and mapping the status
                    // are left entirely to Functions.GetApiReply.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.RunUrl, formContent), 4);

                    // Status and payload here come from Functions.GetApiReply on the thread pool.
                    // Its exceptions are awaited here, so they still reach the catch below.
                    return await Task.Run(() => Functions.GetApiReply(response));
                }
                catch (Exception exception)
                {
                    // Exceptions thrown by GetApiReply inside Task.Run reach this same logging and
                    // 404 fallback.
                    RetryState.LogException(exception, "RequestsAsync.Common", "RunAsync", 387);
                    return (404, "Try again later: " + exception.Message);
                }
            }
        }
    }
}
