/*
 * Wraps three account calls to the remote API (sign-in, account deletion and registration) as
 * static async methods that each return a status int paired with a result object. Each method
 * follows the same steps: two gate checks on purchase state and a decoded key, a URL-encoded form
 * POST through SendWithRetry, and a read of the body, whose "api_status" field decides which type
 * the body is deserialized into. The int is set by this code, not taken from HTTP: 200 for a
 * success body, 400 for a body reporting failure, and 404 for an exception that reaches the outer
 * catch. Callers must check the int before casting the object.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Auth;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Auth
        {
            //«««««««««««««««««««« Login or Check Two Factor [True/False] «««««««««««««««««
            public static async Task<(int apiStatus, object respond)> LoginAsync(string username, string password, string deviceToken)
            {
                // Gate failures, failures still left after retrying, and bodies that are not JSON
                // all end in the catch below, so this method returns 404 instead of throwing.
                try
                {
                    // If purchase state is not marked purchased, no request is sent, and the outer
                    // catch turns this throw into a 404 result.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("Signing in was unsuccessful.");

                    // A null or empty key from the decoder also stops the call before any network
                    // use.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("Signing in was unsuccessful.");

                    // The decoder supplies the "device" field, and deviceToken is sent separately
                    // as "device_id".
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("password", password),
                        new KeyValuePair<string, string>("device", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("device_id", deviceToken)
                    });
                    // SendWithRetry starts the request, and starts it again, up to 4 more times,
                    // while it fails on the network.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Login, formContent), 4);
                    // The body is read as text whatever the HTTP status, so a non-JSON error page
                    // makes JObject.Parse throw and the method returns 404.
                    var respond = await response.Content.ReadAsStringAsync();
                    // The field is compared as a string, so a number 200 and the string "200" both
                    // match, while a missing field gives null and falls through to the error path.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        try
                        {
                            // When access_token is exactly "VERIFY_CODE", a second factor is
                            // required and the caller gets a LoginTwoFactorObject instead of a
                            // LoginObject. Both come back with 200, so callers tell them apart by
                            // type.
                            if (JObject.Parse(respond)["access_token"]?.ToString() == "VERIFY_CODE")
                            {
                                //here your 2fa api return code
                                var dataApi = JsonConvert.DeserializeObject<LoginTwoFactorObject>(respond);
                                return (200, dataApi);
                            }
                            else
                            {
                                var dataApi = JsonConvert.DeserializeObject<LoginObject>(respond);
                                return (200, dataApi);
                            }
                        }
                        catch (Exception exception)
                        {
                            // If the check or the deserialization above throws, the exception is
                            // logged and a plain LoginObject parse is tried; if that also throws,
                            // the outer catch returns 404.
                            RetryState.LogException(exception);

                            var dataApi = JsonConvert.DeserializeObject<LoginObject>(respond);
                            return (200, dataApi);
                        }
                    }

                    // Any api_status other than "200" is treated as an error body and returned
                    // with 400.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // In this case the object part of the tuple is a string made of the fixed
                    // prefix plus the exception text, not an ErrorObject.
                    return (404, "Signing in was unsuccessful. " + e.Message);
                }
            }
            //«««««««««««««««««««« Login or Check Two Factor «««««««««««««««««

            //«««««««««««««««««««« Delete account «««««««««««««««««
            public static async Task<(int apiStatus, object respond)> DeleteUserAsync()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("Signing in was unsuccessful.");

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("Signing in was unsuccessful.");

                    // The delete request carries no password, only the current session's access
                    // token and the decoded device value.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("device", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteUser, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    // The same string comparison as in login decides between the success and error
                    // shapes.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // A success body is parsed as MessageObject.
                        var dataApi = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (200, dataApi);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    // Any exception, including a failed parse, is logged and mapped to 404 with
                    // the same fixed prefix.
                    RetryState.LogException(e);
                    return (404, "Signing in was unsuccessful. " + e.Message);
                }
            }
            //«««««««««««««««««««« Delete account «««««««««««««««««

            //«««««««««««««««««««« Register «««««««««««««««««
            public static async Task<(int apiStatus, object respond)> RegisterAsync(string username, string email, string password, string confirmPassword, string deviceToken, string appVersion)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("Signing in was unsuccessful.");

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("Signing in was unsuccessful.");

                    // confirmPassword is sent unchanged alongside password, and this method does
                    // not compare the two, so any match check is left to the server.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("password", password),
                        new KeyValuePair<string, string>("confirm_password", confirmPassword),
                        new KeyValuePair<string, string>("device_id", deviceToken),
                        new KeyValuePair<string, string>("device", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("app_version", appVersion)
                    });
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Register, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // A success body is parsed as RegisterObject and returned with 200.
                        var dataApi = JsonConvert.DeserializeObject<RegisterObject>(respond);
                        return (200, dataApi);
                    }

                    // Failure bodies are parsed as ErrorObject, the same type the other two
                    // methods use.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, "Signing in was unsuccessful. " + e.Message);
                }
            }
            //«««««««««««««««««« Register «««««««««««««««««
        }
    }
}
