/*
 * Posts form-encoded requests to the DeepSound API for the signed-in user's purchases, feed and
 * pro-register data, and turns each JSON reply into a (Code, Data) pair. All three methods follow
 * the same path: two local gates, then a form body with the session token and server key, then a
 * POST through DeepSoundApi.SendWithRetry, then a branch on the reply's own "status" field. Any
 * exception, from the gates, the network or parsing, is logged through RetryState and returned as
 * code 404 with its message, so no method here throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using InAppBilling.AppCore;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {

        public static partial class User
        {

            /// <summary>
            /// Returns (200, LikedObject), (400, ErrorObject) or (404, exception message as
            /// string). Callers must check Code before casting Data.
            /// </summary>
            public static async Task<(int Code, object Data)> GetMyPurchases(string userId, string limit, string offset)
            {
                try
                {
                    // A failed gate throws into this method's own catch, so no request is sent and
                    // the caller gets 404 with this message.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("The application license is not activated");

                    // The gate checks GetKey, while the form below sends GetAccessKey of the same
                    // EncodedKey; both go through StringDecoder.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("The purchase key is missing");

                    // limit and offset are forwarded as given, with no parsing or range check
                    // here, so paging rules are the server's.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                    });
                     
                    // SendWithRetry starts the request, and starts it again while it fails on the
                    // network.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetMyPurchases, formContent), 4);
                    // The body is read whatever the HTTP status is; success is decided only by the
                    // JSON "status" field below.
                    string respond = await response.Content.ReadAsStringAsync();

                    // A body that is not a JSON object makes Parse throw and ends in the 404 path;
                    // a missing "status" becomes "" and takes the error branch. A numeric 200 in
                    // the JSON also matches, since its ToString gives "200".
                    var respondCode = JObject.Parse(respond)["status"]?.ToString() ?? "";
                    if (respondCode == "200")
                    {
                        // On success the whole reply is mapped onto LikedObject.
                        var data = JsonConvert.DeserializeObject<LikedObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        // Every other status, such as "404" or "500" sent by the server, is
                        // reported to the caller as 400 with the parsed ErrorObject.
                        var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, errorData);
                    }
                }
                catch (Exception e)
                {
                    // The class name, method name and number are passed to the logger before the
                    // message is handed back.
                    RetryState.LogException(e, "RequestsAsync.User", "GetMyPurchases", 1065);
                    return (404, e.Message);
                }
            }

            /// <summary>
            /// Same flow as GetMyPurchases without user_id, so the server picks the feed from the
            /// access token; success carries GetFeedObject.
            /// </summary>
            public static async Task<(int Code, object Data)> GetFeed(string limit, string offset)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("The application license is not activated");

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("The purchase key is missing");

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                    });

                    // Posts to the FetchTrackNewFeed endpoint with the same retry call as above.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.FetchTrackNewFeed, formContent), 4);
                    string respond = await response.Content.ReadAsStringAsync();

                    // Same status rule: only a "status" of "200" counts as success.
                    var respondCode = JObject.Parse(respond)["status"]?.ToString() ?? "";
                    if (respondCode == "200")
                    {
                        var data = JsonConvert.DeserializeObject<GetFeedObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, errorData);
                    }
                }
                catch (Exception e)
                {
                    // Logged under "GetFeed" so entries can be told apart from the other two
                    // methods.
                    RetryState.LogException(e, "RequestsAsync.User", "GetFeed", 967);
                    return (404, e.Message);
                }
            }

            /// <summary>
            /// Sends only the session token and server key. A success carries TopArtistsObject.
            /// </summary>
            public static async Task<(int Code, object Data)> GetProUserData()
            {
                // The gates and the catch work as in GetMyPurchases.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("The application license is not activated");

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("The purchase key is missing");

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    });

                    // Posts to the ProRegisterData endpoint.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ProRegisterData, formContent), 4);
                    string respond = await response.Content.ReadAsStringAsync();

                    var respondCode = JObject.Parse(respond)["status"]?.ToString() ?? "";
                    if (respondCode == "200")
                    {
                        // The success reply is mapped onto TopArtistsObject.
                        var data = JsonConvert.DeserializeObject<TopArtistsObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, errorData);
                    }
                }
                catch (Exception e)
                {
                    // Logged under "GetProUserData" before the 404 result is returned.
                    RetryState.LogException(e, "RequestsAsync.User", "GetProUserData", 789);
                    return (404, e.Message);
                }
            }

        }

    }
}
