/*
 * Three calls send a track id to the server and turn the reply into a (Code, Object) tuple. Each
 * one checks the purchase flag and a decoded key, then builds a form with the track id, the
 * current access token and a server key. It posts the form through DeepSoundApi.SendWithRetry and
 * reads api_status from the JSON body. A "200" status gives code 200 and a typed object, any other
 * status gives 400 with an ErrorObject, and any exception gives 404 with a message string, so
 * callers must check Code before casting Object.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Tracks;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Tracks
    {
        /// <summary>
        /// Posts track_id and privacy to ConvertTrackUrl. Object is a ConvertTrackObject when Code
        /// is 200, an ErrorObject when it is 400, and a string when it is 404.
        /// </summary>
        public static async Task<(int Code, object Object)> ConvertTrackAsync(string trackId, string privacy)
        {
            // Everything sits inside the try, so the guard throws below also come back as a 404
            // tuple rather than escaping to the caller.
            try
            {
                // The purchase check runs first, so no request is built or sent when it fails.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please Set In appSettings.json \n AppPlatformStatus = True "));

                // This single-case switch on a bool acts as an if: an empty or null key ends the
                // call before the form is built.
                switch (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                {
                    case true:
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please Set In appSettings.json \n APIKey = '' "));
                }

                // The form is built once and the retry lambda captures it, so every attempt posts
                // this same content instance. Current.AccessToken is read here, once per call.
                var values = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("track_id", trackId),
                    new KeyValuePair<string, string>("privacy", privacy),
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                });

                // SendWithRetry invokes PostAsync, again while it fails on the network. The HTTP
                // status code is never checked, so the body alone decides the outcome.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ConvertTrackUrl, values), 4);
                // The body is read whatever the HTTP status, as the check below needs it.
                var responseString = await response.Content.ReadAsStringAsync();

                // A body that is not a JSON object, such as an HTML error page, makes Parse throw
                // and ends in the 404 path.
                // A missing api_status is treated as "400", so it takes the error branch. A
                // numeric 200 also becomes "200" through ToString.
                var status = JObject.Parse(responseString)["api_status"]?.ToString() ?? "400";

                // This is a plain string comparison, so any other value, such as "400" or "0",
                // goes to the error branch.
                if (status == "200")
                {
                    // The full body is parsed a second time, into the typed result.
                    var convertedTrack = JsonConvert.DeserializeObject<ConvertTrackObject>(responseString);
                    return (200, convertedTrack);
                }
                else
                {
                    var error = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                    return (400, error);
                }
            }
            catch (Exception e)
            {
                // The exception is logged with the class and method names, then its message is
                // wrapped, so a message "Timeout" returns (404, "Error: Timeout").
                RetryState.LogException(e, "RequestsAsync.Tracks", "ConvertTrackAsync", 125);
                return (404, "Error: " + e.Message);
            }
        }

        /// <summary>
        /// Same flow as ConvertTrackAsync, but without a privacy field. It posts to AddTrackUrl and
        /// returns an AddModeTrackObject on success.
        /// </summary>
        public static async Task<(int Code, object Object)> AddModeTrackAsync(string trackId)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please Set In appSettings.json \n AppPlatformStatus = True "));

                switch (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                {
                    case true:
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please Set In appSettings.json \n APIKey = '' "));
                }

                var values = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("track_id", trackId),
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                });

                // The call is retried through the same helper with the same argument 4. Only
                // track_id, access_token and server_key are sent.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.AddTrackUrl, values), 4);
                var responseString = await response.Content.ReadAsStringAsync();

                // The same status rule applies here: a missing api_status counts as "400".
                var status = JObject.Parse(responseString)["api_status"]?.ToString() ?? "400";

                if (status == "200")
                {
                    var addModeTrack = JsonConvert.DeserializeObject<AddModeTrackObject>(responseString);
                    return (200, addModeTrack);
                }
                else
                {
                    var error = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                    return (400, error);
                }
            }
            catch (Exception e)
            {
                // Same 404 path as above, logged under this method's name.
                RetryState.LogException(e, "RequestsAsync.Tracks", "AddModeTrackAsync", 397);
                return (404, "Error: " + e.Message);
            }
        }

        /// <summary>
        /// Same flow again, posting to SellTrackUrl. Success yields a MessageObject rather than a
        /// track object.
        /// </summary>
        public static async Task<(int Code, object Object)> SetAsSellAsync(string trackId)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please Set In appSettings.json \n AppPlatformStatus = True "));

                switch (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                {
                    case true:
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please Set In appSettings.json \n APIKey = '' "));
                }

                var values = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("track_id", trackId),
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                });

                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SellTrackUrl, values), 4);
                var responseString = await response.Content.ReadAsStringAsync();

                var status = JObject.Parse(responseString)["api_status"]?.ToString() ?? "400";

                // Only an exact "200" reaches the MessageObject branch.
                if (status == "200")
                {
                    var message = JsonConvert.DeserializeObject<MessageObject>(responseString);
                    return (200, message);
                }
                else
                {
                    var error = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                    return (400, error);
                }
            }
            catch (Exception e)
            {
                // Failures here are logged under SetAsSellAsync and returned as a 404 with an
                // "Error: " message.
                RetryState.LogException(e, "RequestsAsync.Tracks", "SetAsSellAsync", 354);
                return (404, "Error: " + e.Message);
            }
        }
    }
}
