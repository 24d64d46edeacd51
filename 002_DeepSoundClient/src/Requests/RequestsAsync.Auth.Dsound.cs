/*
 * Wraps the three account calls (login, registration and password reset) as form posts to the
 * DeepSound API, each returning a status code paired with an untyped payload. Every method passes
 * the same two gates before it builds its form: the purchase flag in RetryState and a non-empty
 * key from the string decoder. Each request goes through SendWithRetry. The body's api_status then
 * maps the outcome to 200 with a typed object or 400 with an ErrorObject, and anything that throws
 * becomes 404 with a localized message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Auth;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Exception = System.Exception;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Auth
        {
            /// <summary>
            /// Callers switch on apiStatus and cast respond: LoginObject for 200, ErrorObject for
            /// 400, string for 404. Username and password are sent as given; only the device id
            /// gets a default.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> DsoundLoginAsync(string deviceId, string username, string password)
            {
                try
                {
                    // A null or empty device id is replaced by the fixed label before it goes into
                    // the form, so device_id is never blank for login.
                    if (string.IsNullOrEmpty(deviceId))
                        deviceId = "All_in_One";

                    // When the purchase flag is false, this throws with the network error text;
                    // the catch below turns that into a 404 result and no request is sent.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));

                    // Only GetKey's result is checked for emptiness; the server_key sent below
                    // comes from a separate GetAccessKey call on the same encoded key.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_TripleDesAppServiceProvider));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("password", password),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("device_id", deviceId),
                    });

                    // SendWithRetry starts the post, and starts it again, up to 4 more times, while
                    // it fails on the network. Only the body is read afterwards. The HTTP status
                    // code is never looked at.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DsoundLogin, formContent), 4);

                    // Check Api response status
                    var result = await response.Content.ReadAsStringAsync();

                    // api_status is compared as text, so a JSON number 200 and a string "200" both
                    // match; a missing field yields null and falls to the error branch, and a
                    // non-JSON body makes Parse throw into the 404 path.
                    if (JObject.Parse(result)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<LoginObject>(result);
                        return (200, respond);
                    }

                    // Any api_status other than 200 is reported as 400, whatever value the server
                    // sent.
                    var descError = JsonConvert.DeserializeObject<ErrorObject>(result);
                    return (400, descError);
                }
                catch (Exception e)
                {
                    // Gate failures, network failures left after the retries, and JSON errors all
                    // end here; the result string joins the localized prefix with the exception
                    // message.
                    RetryState.LogException(e);
                    return (404, Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Exception) + e.Message);
                }
            }

            /// <summary>
            /// Uses the same gates and result mapping as login, but sends email instead of a device
            /// id and reads a successful body as MessageObject.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> RegisterAsync(string username, string password, string email)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_TripleDesAppServiceProvider));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("password", password),
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    });

                    // The post is passed as a lambda so SendWithRetry can start it again on each
                    // attempt, with the same retry count as login.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DsoundRegister, formContent), 4);

                    // Check Api response status
                    var result = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(result)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<MessageObject>(result);
                        return (200, respond);
                    }

                    var descError = JsonConvert.DeserializeObject<ErrorObject>(result);
                    return (400, descError);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Exception) + e.Message);
                }
            }

            /// <summary>
            /// Unlike login, an empty deviceId is posted as it is, with no default label. A
            /// successful body is read as LoginObject, so callers see that type at 200.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> ResetPasswordAsync(string email, string deviceId)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_TripleDesAppServiceProvider));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("device_id", deviceId),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DsoundResetpass, formContent), 4);

                    // Check Api response status
                    var result = await response.Content.ReadAsStringAsync();

                    // Only this exact text value selects the success type; every other value,
                    // including null, returns 400.
                    if (JObject.Parse(result)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<LoginObject>(result);
                        return (200, respond);
                    }

                    var descError = JsonConvert.DeserializeObject<ErrorObject>(result);
                    return (400, descError);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Exception) + e.Message);
                }
            }
        }
    }
}
