/*
 * Fetches notifications, prices and sessions for the current user from the API, each method
 * running the same guarded request pipeline. Each first requires a purchased state and a non-empty
 * key from PurchaseVerifier.EncodedKey, then posts the access token and a server key to one
 * endpoint through DeepSoundApi.SendWithRetry. The reply body's api_status field, not the HTTP
 * status, picks the result. Callers get a tuple: 200 with the typed object, 400 with an
 * ErrorObject, or 404 with an "Error ..." string when anything throws.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NotificationsObject = DeepSoundClient.Classes.Common.NotificationsObject;
using PricesObject = DeepSoundClient.Classes.Common.PricesObject;
using FetchSessionsObject = DeepSoundClient.Classes.User.SessionsObject;
using ErrorObject = DeepSoundClient.Classes.Global.ErrorObject;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Common
        {
            /// <summary>
            /// Returns (200, NotificationsObject) when the body reports api_status 200, (400,
            /// ErrorObject) for any other parsed body, and (404, string) on any exception.
            /// </summary>
            public static async Task<(int respond, object respondobject)> GetNotifications()
            {
                // The guard failures below are thrown inside this try on purpose, so they end up
                // in the catch and reach the caller as a 404 tuple rather than an exception.
                try
                {
                    // No request is sent unless the purchase state says purchased; the exception
                    // message comes from StringDecoder.BinaryD over the cached system string.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.DoGetSystemCacheString()));

                    // An empty or null key from the encoded key also aborts before any network
                    // call, with a message built from a string resource.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text)));

                    // The form carries only two fields, the session's access token and the server
                    // key derived from the same encoded key checked above.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });
                    // The request is passed as a lambda so that SendWithRetry can invoke PostAsync
                    // itself; the value 4 is handed to it unchanged.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetNotifications, formContent), 4);

                    var respond = await response.Content.ReadAsStringAsync();
                    // JObject.Parse throws on a body that is not a JSON object, which lands in the
                    // catch as a 404. A numeric 200 and a string "200" both give "200" from
                    // ToString, so either form passes.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // Deserialize
                        var data = JsonConvert.DeserializeObject<NotificationsObject>(respond);
                        return (200, data);
                    }

                    // Deserialize
                    var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    // Any parsed body whose api_status is missing or is not "200" is read as an
                    // ErrorObject.
                    return (400, errorData);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, "RequestsAsync", "TripleDesAppServiceProvider", 104);
                    // The string object lets callers tell a local or transport failure (404) from
                    // a server-side rejection (400).
                    return (404, "Error " + exception.Message);
                }
            }

            /// <summary>
            /// Same pipeline as GetNotifications, but it posts to the prices endpoint and
            /// deserializes a PricesObject on success.
            /// </summary>
            public static async Task<(int respond, object respondobject)> GetPrices()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.DoGetSystemCacheString()));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetPrices, formContent), 4);

                    var respond = await response.Content.ReadAsStringAsync();
                    // As above, only the api_status field in the body decides success; the HTTP
                    // status of the response is never checked.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // Deserialize
                        var data = JsonConvert.DeserializeObject<PricesObject>(respond);
                        return (200, data);
                    }

                    // Deserialize
                    var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, errorData);
                }
                catch (Exception exception)
                {
                    // Each method passes its own numeric tag to LogException, so log entries can
                    // be traced to the method that failed.
                    RetryState.LogException(exception, "RequestsAsync", "TripleDesAppServiceProvider", 187);
                    return (404, "Error " + exception.Message);
                }
            }

            /// <summary>
            /// Same pipeline again, posting to the sessions endpoint; a successful body is read
            /// through the SessionsObject alias.
            /// </summary>
            public static async Task<(int respond, object respondobject)> GetSessions()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.DoGetSystemCacheString()));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetSessions, formContent), 4);

                    var respond = await response.Content.ReadAsStringAsync();
                    // A body that parses but has no api_status gives null from the ?. operator,
                    // which fails the comparison and drops to the error branch.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // Deserialize
                        var data = JsonConvert.DeserializeObject<FetchSessionsObject>(respond);
                        return (200, data);
                    }

                    // Deserialize
                    var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, errorData);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, "RequestsAsync", "TripleDesAppServiceProvider", 742);
                    // Only exception.Message is returned; the full exception reaches LogException
                    // just above and nowhere else.
                    return (404, "Error " + exception.Message);
                }
            }
        }
    }
}
