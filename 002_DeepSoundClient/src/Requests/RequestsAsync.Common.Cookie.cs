/*
 * Two async wrappers post form-encoded requests to the API and turn the JSON reply into a status
 * code plus an object. Each first checks a purchase flag and a key derived from
 * PurchaseVerifier.EncodedKey, then sends the access token, a server key and one caller value
 * through SendWithRetry with a retry count of 4. The reply's api_status field decides which type
 * is deserialized. Any exception is logged and reported as status 404 with a message string.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Common;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Exception = System.Exception;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Common
        { 
            //########## Get Cookie Async ##########

            public static async Task<(int apiStatus, object respond)> GetCookieAsync(string login)
            {
                // The try covers the checks, the network call and JSON parsing, so every failure
                // ends in the same catch.
                try
                {
                    // Throwing here skips the request entirely, and the caller receives 404 from
                    // the catch.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Error 520"));

                    // The same encoded key later supplies the server_key form value through
                    // GetAccessKey, so an empty key stops the request before it is built.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Error 521"));

                    //create
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("hash", login)
                    });

                    //Sent data
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.LoginUrl, formContent), 4);

                    //Respond
                    var content = await response.Content.ReadAsStringAsync();

                    // The status is compared as text, and a missing field yields null and takes
                    // the else branch. A body that is not JSON makes Parse throw, which reaches
                    // the catch.
                    if (JObject.Parse(content)["api_status"]?.ToString() == "200")
                    {
                        // The body is parsed a second time here. The object is returned untyped,
                        // so callers must check the status before casting.
                        var respond = JsonConvert.DeserializeObject<MessageDataObject>(content);
                        return (200, respond);
                    }
                    else
                    {
                        var respond = JsonConvert.DeserializeObject<ErrorObject>(content);
                        // Any api_status other than "200", such as "400" or "500", is reported to
                        // the caller as 400.
                        return (400, respond);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // The text is joined without a separator, so a message "timeout" becomes
                    // "Error 522timeout". This branch returns a string rather than a deserialized
                    // object.
                    return (404, "Error 522" + e.Message);
                }
            }

            //########## Get Notifications Count Async ##########

            public static async Task<(int apiStatus, object respond)> GetNotificationsCountAsync(string type)
            {
                try
                {
                    // Same purchase gate as in GetCookieAsync.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Error 520"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Error 521"));

                    //create
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken), 
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("type", type)
                    });

                    //Sent data
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetNotificationsCountUrl, formContent), 4);
                    
                    //Respond
                    var content = await response.Content.ReadAsStringAsync();
                    // Same status check as in GetCookieAsync, but a success is read as a
                    // NotificationsCountObject.
                    if (JObject.Parse(content)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<NotificationsCountObject>(content);
                        return (200, respond);
                    }
                    else
                    {
                        var respond = JsonConvert.DeserializeObject<ErrorObject>(content);
                        return (400, respond);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // Mirrors the GetCookieAsync catch, returning the same 404 tuple.
                    return (404, "Error 522" + e.Message);
                }
            }
        }
    }
}
