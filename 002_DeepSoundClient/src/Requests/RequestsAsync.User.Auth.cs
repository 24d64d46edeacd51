/*
 * Three async methods send form-encoded requests for login, token-based login and registration,
 * and hand back the parsed result as a status/result tuple. Each one follows the same order. It
 * checks the purchase flag and that a key taken from PurchaseVerifier.EncodedKey is non-empty. It
 * then builds the form with the current access token and a hash from that same key, posts it
 * through DeepSoundApi.SendWithRetry, and parses the response on the thread pool. Any exception,
 * including a failed check, is caught, logged and returned as (404, message), so callers never see
 * a thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using InAppBilling.AppCore;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
//===================================================User============================
         public static partial class User
        {
            /// <summary>
            /// The extra value is posted under a field with an empty name. Email and password are
            /// not checked locally, so empty values go to the server unchanged.
            /// </summary>
            public static async Task<(int ApiStatus, object Result)> Auth(string email, string password, string extra)
            {
                try
                {
                    // A new holder is made on each call, so concurrent requests never share a
                    // response; it carries the reply from the send step into ParseResponse.
                    var handler = new ParseResponseHolder();

                    // Throwing here, instead of returning early, sends a failed check through the
                    // same catch as a network or parse error.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(""));

                    // Only emptiness is checked here; the hash field below is built by
                    // GetAccessKey from this same encoded key.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(""));

                    // Current.AccessToken is read when the form is built, so a token changed later
                    // does not affect a request already in flight.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("password", password),
                        new KeyValuePair<string, string>("", extra)
                    });

                    // SendWithRetry calls PostAsync, and calls it again, up to 4 more times, while
                    // it fails on the network.
                    handler.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.LoginUrl, formContent), 4);
                    // The response must be assigned before ParseResponse runs, because parsing
                    // reads it from the handler.
                    // Task.Run keeps parsing off the calling thread, which on Android is often the
                    // UI thread.
                    return await Task.Run(handler.ParseResponse);
                }
                catch (Exception e)
                {
                    // Every kind of failure becomes status 404, so the status alone can't tell a
                    // failed check from a failed request; only the message differs.
                    RetryState.LogException(e, "", "", 618);
                    return (404, "" + e.Message);
                }
            }

            /// <summary>
            /// Follows the same steps as Auth; only the form fields and the endpoint differ.
            /// </summary>
            public static async Task<(int ApiStatus, object Result)> Fb_Auth(string user_id, string username, string access_token_fb)
            {
                try
                {
                    var handler = new ParseResponseHolder();

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(""));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(""));
                         
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken), 
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),  
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("user_id", user_id),
                        new KeyValuePair<string, string>("access_token_fb", access_token_fb)
                    });

                    // The lambda is what SendWithRetry calls again on each attempt, and every
                    // attempt posts the same formContent object.
                    handler.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Fb_AuthUrl, formContent), 4);
                    return await Task.Run(handler.ParseResponse);
                }
                catch (Exception e)
                {
                    // Same logging and (404, message) result as Auth, with a different numeric
                    // argument.
                    RetryState.LogException(e, "", "", 581);
                    return (404, "" + e.Message);
                }
            }

            /// <summary>
            /// Registration uses the same checks and shared fields as the login methods, plus
            /// username, email and password.
            /// </summary>
            public static async Task<(int ApiStatus, object Result)> Register(string username, string email, string password)
            {
                try
                {
                    var handler = new ParseResponseHolder();

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(""));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(""));
                         
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken), 
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),  
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("password", password)
                    });

                    // Uses the same retry count as the other two methods; the result is parsed the
                    // same way on the next line.
                    handler.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.RegisterUrl, formContent), 4);
                    return await Task.Run(handler.ParseResponse);
                }
                catch (Exception e)
                {
                    // Failures return the same (404, message) tuple as the login methods.
                    RetryState.LogException(e, "", "", 1018);
                    return (404, "" + e.Message);
                }
            }
        }
    }
}
