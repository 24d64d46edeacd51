/*
 * Sends form-encoded POST requests to the DeepSound API to follow or unfollow a user, list genres
 * and list artists, and turns each reply into a (Code, Respond) tuple. Every method first checks
 * the purchase state and a key derived from PurchaseVerifier.EncodedKey, then builds a form with
 * the current access token and an "s" value, and passes a PostAsync lambda to
 * DeepSoundApi.SendWithRetry along with the argument 4. Code 200 carries a typed object when the
 * reply's api_status is "200", and code 400 carries an ErrorObject otherwise. Any exception,
 * including the gate failures, is logged and returned as code 404 with a string Respond.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class User
        {
            //========================================================================================  
            //======================================   USER    =======================================  
            //======================================================================================== 

            public static async Task<(int Code, object Respond)> FollowUnFollowUserByTypeAsync(string type, bool useAlternateEndpoint)
            {
                // The try covers the gate checks too, so their own exceptions end up in the catch
                // below and never reach the caller.
                try
                {
                    // A missing purchase throws here, so the caller sees code 404 with this
                    // message rather than an exception.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("=QP5kBCdkFmSEpQZ"));

                    // The key derived from EncodedKey must be non-empty; an empty or null key is
                    // treated like a missing purchase.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("=EjbnpEdzdXY1JmUxETNk91Y8QDO4gjMkF2Rs91YyYUQzAyMlhjLv0VZ4JXYk92d0B1bwFWLsdEM6wiMvoWNkVWT4FHSiwWYlNkQt9iLhNFWwwCM5wyNkV2Xv10VslzcxcXZnF2LjNXZu9GdhJ3c"));

                    // Current.AccessToken is read at call time, so the request uses whichever
                    // token is current when the method runs.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("type", type),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });

                    HttpResponseMessage response;
                    // True posts to FollowUser and false posts to UnFollowUser; both branches send
                    // the same form.
                    if (useAlternateEndpoint)
                    {
                        // A lambda is passed rather than a started task, so SendWithRetry can call
                        // PostAsync again itself.
                        response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.FollowUser, formContent), 4);
                    }
                    else
                    {
                        response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UnFollowUser, formContent), 4);
                    }

                    // The body is read whatever the HTTP status is; success is judged only from
                    // the JSON field below.
                    string json = await response.Content.ReadAsStringAsync();

                    // The comparison is on the string form, so a field of 200 or "200" matches; a
                    // missing field gives null and goes to the error branch, and a body that is
                    // not a JSON object throws into the catch.
                    if (JObject.Parse(json)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<MessageObject>(json);
                        // The element name "Code" matches the declared return type's names,
                        // Code and Respond, which are what callers see.
                        return (Code: 200, respond);
                    }
                    else
                    {
                        // Every status other than "200" is reported as 400, whatever the server
                        // put in api_status.
                        var respond = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (Code: 400, respond);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(FollowUnFollowUserAsync), "API_Request", 454);
                    // Here 404 means an exception occurred, not an HTTP status, and Respond is a
                    // string rather than an object, so callers must check Code before casting
                    // Respond.
                    return (Code: 404, Respond: "1kOJlETJBER" + exception.Message);
                }
            }

            /// <summary>
            /// Follows the same gate, form and status pattern as the follow request, but sends no
            /// type field and deserializes a success into GenresObject.
            /// </summary>
            public static async Task<(int Code, object Respond)> GetGenresAsync()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("=QP5kBCdkFmSEpQZ"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("=EjbnpEdzdXY1JmUxETNk91Y8QDO4gjMkF2Rs91YyYUQzAyMlhjLv0VZ4JXYk92d0B1bwFWLsdEM6wiMvoWNkVWT4FHSiwWYlNkQt9iLhNFWwwCM5wyNkV2Xv10VslzcxcXZnF2LjNXZu9GdhJ3c"));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });

                    // This call has a single fixed endpoint, unlike the follow and unfollow choice
                    // above.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Genres, formContent), 4);

                    string json = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(json)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<GenresObject>(json);
                        return (Code: 200, respond);
                    }
                    else
                    {
                        var respond = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (Code: 400, respond);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(GetGenresAsync), "API_Request", 544);
                    return (Code: 404, Respond: "1kOJlETJBER" + exception.Message);
                }
            }

            /// <summary>
            /// userId is sent as the "user_id" field and type as the "type" field.
            /// </summary>
            public static async Task<(int Code, object Respond)> GetArtistsByTypeAsync(string userId, string type)
            {
                try
                {
                    // The holder is created before the gates, so it goes unused when a gate
                    // throws.
                    var holder = new ParseResponseHolder();

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("=QP5kBCdkFmSEpQZ"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("=EjbnpEdzdXY1JmUxETNk91Y8QDO4gjMkF2Rs91YyYUQzAyMlhjLv0VZ4JXYk92d0B1bwFWLsdEM6wiMvoWNkVWT4FHSiwWYlNkQt9iLhNFWwwCM5wyNkV2Xv10VslzcxcXZnF2LjNXZu9GdhJ3c"));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("type", type),
                    });

                    // The response is stored on the holder so ParseResponse can read it.
                    // Classifying the reply is left entirely to ParseResponseHolder.
                    holder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Artists, formContent), 4);

                    // ParseResponse runs on the thread pool and its tuple is returned unchanged;
                    // an exception it throws is caught below like any other.
                    return await Task.Run<(int, object)>(holder.ParseResponse);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(GetArtistsAsync), "API_Request", 824);
                    // Same failure shape as the other methods: code 404 with the message appended
                    // to the fixed prefix.
                    return (Code: 404, Respond: "1kOJlETJBER" + exception.Message);
                }
            }
        }
    }
}
