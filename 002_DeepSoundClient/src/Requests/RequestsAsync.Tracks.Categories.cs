/*
 * Posts form-encoded requests for track lists and turns each reply into a status code paired with
 * a parsed object. Both methods first require a purchased state and a non-empty decoded key, then
 * build a form with a server key and user id and send it through a retrying sender, passing 4 as
 * its count. Each then branches on the reply's api_status JSON field: "200" yields 200 with a
 * success object, and any other value yields 400 with an error object. Any thrown exception,
 * including both guard failures, is logged and returned as 404 with text.
 */
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Tracks
        {
            /// <summary>
            /// Returns (200, MessageDataObject), (400, ErrorObject) or (404, string), so callers
            /// must check Code before casting respond.
            /// </summary>
            public static async Task<(int Code, object? respond)> GetAllTracksToCategories(string categoryName)
            {
                try
                {
                    // The guard throws rather than returning, so the catch block logs it and the
                    // caller receives 404 with "Error: Not authorized".
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception("Not authorized");
                    }
                    // This only checks that the decoded key is non-empty; the form below uses
                    // GetAccessKey on the same encoded value, not this result.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception("Missing key");
                    }

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("category_name", categoryName),
                        new KeyValuePair<string, string>("server_key", Current.AccessToken),
                        new KeyValuePair<string, string>("user_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    });
                    // A lambda is passed so the sender can issue the post again on each attempt,
                    // and every attempt reuses the same formContent instance.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetTracksToCategories, formContent), 4);
                    var result = await response.Content.ReadAsStringAsync();
                    // ToString makes a numeric 200 and a string "200" match alike. A missing field
                    // gives null and falls to the error branch. A body that is not a JSON object
                    // makes Parse throw, which ends as 404.
                    if (JObject.Parse(result)["api_status"]?.ToString() == "200")
                    {
                        var respond = JsonConvert.DeserializeObject<MessageDataObject>(result);
                        return (200, respond);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                        // Every status other than "200", whatever the server's own value, is
                        // reported to the caller as 400.
                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    //Manage error
                    RetryState.LogException(e, "RequestsAsync.Tracks", nameof(GetAllTracksToCategories), 516);
                    return (404, "Error: " + e.Message);
                }
            }

            /// <summary>
            /// Follows the same guard, post and branch flow as GetAllTracksToCategories, but a
            /// success deserializes to MessageObject instead of MessageDataObject.
            /// </summary>
            public static async Task<(int Code, object? respond)> GetAllTracksBy(string id, string type, bool useAlternateEndpoint)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception("Not authorized");
                    }
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception("Missing key");
                    }

                    HttpResponseMessage response;
                    // The id goes out as "id" and the type as "type"; the one form
                    // serves whichever endpoint is chosen below.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("server_key", Current.AccessToken),
                        new KeyValuePair<string, string>("user_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("type", type),
                    });
                    // When true, the form posts to GetFavouriteTracks, and when false to
                    // GetUserTracks; both endpoints receive identical fields.
                    if (useAlternateEndpoint)
                    {
                        response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFavouriteTracks, formContent), 4);
                    }
                    else
                    {
                        response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetUserTracks, formContent), 4);
                    }

                    var json = await response.Content.ReadAsStringAsync();
                    // This uses the same text comparison as the category request, so a missing
                    // api_status is treated as an error reply.
                    if (JObject.Parse(json)["api_status"]?.ToString() == "200")
                    {
                        var message = JsonConvert.DeserializeObject<MessageObject>(json);
                        return (200, message);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, "RequestsAsync.Tracks", nameof(GetAllTracksBy), 567);

                    // On this path respond is a string prefixed with "Error: ", not an
                    // ErrorObject.
                    return (404, "Error: " + e.Message);
                }
            }
        }
    }
}
