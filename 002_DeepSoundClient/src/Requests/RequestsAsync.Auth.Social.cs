/*
 * Wraps the DeepSound account endpoints for password login, social-provider login and password
 * reset, each as an async call with the same shape. Every call checks RetryState.PurchaseState and
 * the key decoded from PurchaseVerifier.EncodedKey, posts a URL-encoded form through
 * DeepSoundApi.SendWithRetry, and routes on api_status in the JSON body. Both login calls yield an
 * AccessTokenObject on success, and the reset call yields a MessageDataObject. Failures come back
 * as 400 with an ErrorObject, or as 404 with an exception message. Every await uses
 * ConfigureAwait(false), so code after it may run on a thread-pool thread instead of the caller's
 * context.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DeepSoundClient.Classes;
using DeepSoundClient.Classes.Auth;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using App.Support;
using DeepSound.Networking;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Auth
        {
            /// <summary>
            /// Login and get user's access token
            /// </summary>
            public static async Task<(int Code, Object Object)> LoginForAccessTokenAsync(string username, string password, string deviceId)
            {
                // Any exception, whether from the guards, the network or JSON parsing, becomes a
                // 404 result carrying the exception message.
                try
                {
                    // The purchase check and the key check both run before credentials are put on
                    // the wire; either failure throws into the catch.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("B72AE0E762A102C23C84D03FDC1E4ED182AC6C33"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("2E22299F0E52E9B2B9B530596F33EA476D08F8C7"));

                    // No access_token field is sent, because this call is what returns one.
                    // user_email is taken from the stored UserDetails.Email rather than a
                    // parameter, so it carries whatever was stored before this call.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("password", password),
                        new KeyValuePair<string, string>("device_id", deviceId),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("user_email", UserDetails.Email),
                    });

                    // Because the continuation may resume on any thread, nothing after these
                    // awaits should touch UI state directly.
                    var result = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Login, formContent), 4).ConfigureAwait(false);
                    var respond = await result.Content.ReadAsStringAsync().ConfigureAwait(false);

                    // A missing api_status becomes an empty string and takes the error branch,
                    // while a non-JSON body throws in Parse and ends as a 404.
                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "";
                    if (apiStatus == "200")
                    {
                        // Object holds the AccessTokenObject only when Code is 200; otherwise it
                        // is an ErrorObject or a string.
                        var data = JsonConvert.DeserializeObject<AccessTokenObject>(respond);
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, nameof(RequestsAsync), nameof(LoginAsync), 29);
                    // The exception message string becomes Object, so callers cannot tell a failed
                    // guard from a network error by type alone.
                    return (404, e.Message);
                }
            }

            /// <summary>
            /// Sign in with social accounts
            /// </summary>
            public static async Task<(int Code, Object Object)> SocialLoginAsync(string accessToken, string provider, string deviceId)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("F442F7EEF3C91DBA43F92FFE300CC1128FFDCCAD"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("2A9C5AC4F4D7A6C9EB995C4CB86F8CA90A59A92B"));

                    // Here access_token is the token the caller passes in, not
                    // Current.AccessToken, and it is sent together with the provider name and
                    // device id.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("access_token", accessToken),
                        new KeyValuePair<string, string>("provider", provider),
                        new KeyValuePair<string, string>("device_id", deviceId)
                    });

                    // The form object is built once and captured by the lambda, so every PostAsync
                    // started by SendWithRetry refers to that same content instance.
                    var result = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SocialLogin, formContent), 4).ConfigureAwait(false);
                    var respond = await result.Content.ReadAsStringAsync().ConfigureAwait(false);

                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "";
                    if (apiStatus == "200")
                    {
                        // The result type matches password login, so a caller can handle both
                        // sign-in paths with the same code.
                        var data = JsonConvert.DeserializeObject<AccessTokenObject>(respond);
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, nameof(RequestsAsync), nameof(SocialLoginAsync), 35);
                    return (404, e.Message);
                }
            }
            
            /// <summary>
            /// Reset the user's password.
            /// </summary>
            public static async Task<(int Code, Object Object)> ForgotPasswordAsync(string email)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("CB02ACAF5F1A30118743A3F7CACFDEA907B69F8B"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("021A15F80498B25FD26CCB843F854415E71473EA"));

                    // The reset form carries the email plus Current.AccessToken, sent as whatever
                    // value Current holds at call time, even when no one is logged in.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    });
                     
                    var result = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ForgotPassword, formContent), 4).ConfigureAwait(false);
                    var respond = await result.Content.ReadAsStringAsync().ConfigureAwait(false);

                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "";
                    if (apiStatus == "200")
                    {
                        // Success yields only a MessageDataObject; no token or user data comes
                        // back from a reset request.
                        var data = JsonConvert.DeserializeObject<MessageDataObject>(respond);
                        return (200, data);
                    }

                    // A non-200 api_status, for example an unknown email rejected by the server,
                    // is returned as an ErrorObject with Code 400.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, nameof(RequestsAsync), nameof(ForgotPasswordAsync), 81);
                    return (404, e.Message);
                }
            }
        }
    }
}
