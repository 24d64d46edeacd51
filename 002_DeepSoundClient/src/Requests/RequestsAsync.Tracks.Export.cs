/*
 * Three wrappers post form-encoded requests to server endpoints and return a tuple of a status
 * code and a payload object. Each one first checks the purchase state and that a key derived from
 * PurchaseVerifier.EncodedKey is non-empty, throwing if either check fails. It then builds form
 * fields from the access token, an "s" value and its own parameters, and sends them through
 * DeepSoundApi.SendWithRetry. Any exception, including those two checks, is logged and turned into
 * (404, "Error: " plus the message), so callers must inspect apiStatus rather than catch
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Tracks;
using InAppBilling.AppCore;
using Newtonsoft.Json;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Tracks
        {
            /// <summary>
            ///  Export songs list
            /// </summary>
            public static async Task<(int apiStatus, object respond)> ExportAllTracksAPI(string qualityAudio = "mp3")
            {
                try
                {
                    // Holds the HTTP response so the parsing step further down can read it.
                    var fetchState = new TrackFetchState();

                    // Throwing here sends control to the catch block, so an unactivated app gets
                    // (404, "Error: Application is not activated") and no request is sent.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("Application is not activated");

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("Application key is missing");

                    // The form field name comes from nameof, so it is the literal "qualityAudio"
                    // and would change if the parameter were renamed.
                    var values = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(nameof(qualityAudio), qualityAudio)
                    };

                    var client = DeepSoundApi.GetClient();

                    // The lambda builds a new FormUrlEncodedContent each time it is invoked, so
                    // every send attempt gets its own content object; 4 is passed through
                    // unchanged as SendWithRetry's second argument.
                    fetchState.Response = await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.ExportTracksEndpoint, new FormUrlEncodedContent(values)), 4);
                    // Task.Run unwraps the async parse, so this awaits the tuple that
                    // ParseResponseAsync produces and returns it as is.
                    return await Task.Run(fetchState.ParseResponseAsync);
                }
                catch (Exception e)
                {
                    // Reached by the guard throws as well as by network or parse failures, and all
                    // of them map to the same 404 tuple.
                    RetryState.LogException(e);
                    return (404, "Error: " + e.Message);
                }
            }


            /// <summary>
            /// Get Tracks List Api
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetTracksByGenresAPI(string offset, string limit, string genreType)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("Application is not activated");

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("Application key is missing");

                    // Offset, limit and genre type are sent as strings exactly as the caller gives
                    // them, with no range or format check on this side.
                    var values = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(nameof(offset), offset),
                        new KeyValuePair<string, string>(nameof(limit), limit),
                        new KeyValuePair<string, string>(nameof(genreType), genreType),
                    };

                    var client = DeepSoundApi.GetClient();

                    var response = await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.GetTracksByGenresEndpoint, new FormUrlEncodedContent(values)), 4);

                    // The body is read once as a string, so the same text can be parsed twice:
                    // loosely to read "message", then into a typed object.
                    var json = await response.Content.ReadAsStringAsync();
                    // A missing "message" becomes an empty string and takes the error branch; a
                    // body that is not a JSON object makes JObject.Parse throw, which ends in the
                    // 404 tuple.
                    var message = Newtonsoft.Json.Linq.JObject.Parse(json)["message"]?.ToString() ?? "";
                    // Only the exact text "success" counts. For example, {"message":"success",...}
                    // returns (200, GetTracksByGenresObject), while {"message":"Success"} returns
                    // (400, ErrorObject).
                    if (message == "success")
                    {
                        var tracks = JsonConvert.DeserializeObject<GetTracksByGenresObject>(json);
                        return (200, tracks);
                    }
                    else
                    {
                        // The error branch returns 400 whatever HTTP status the server actually
                        // sent.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, "Error: " + e.Message);
                }
            }

 

            /// <summary>
            ///  To Add Song
            /// </summary>
            public static async Task<(int apiStatus, object respond)> AddModeTrackAPI(string mode)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("Application is not activated");

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("Application key is missing");

                    // Unlike the other two requests, this form sends "type" first and carries no
                    // paging or quality fields.
                    var values = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("type", mode),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    };

                    var client = DeepSoundApi.GetClient();
                     
                    var response = await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.AddModeTrackEndpoint, new FormUrlEncodedContent(values)), 4);

                    var json = await response.Content.ReadAsStringAsync();
                    // Uses the same success test as GetTracksByGenresAPI, so both methods split
                    // the body into typed result or ErrorObject in the same way.
                    var message = Newtonsoft.Json.Linq.JObject.Parse(json)["message"]?.ToString() ?? "";
                    if (message == "success")
                    {
                        var addModeTrack = JsonConvert.DeserializeObject<AddModeTrackObject>(json);
                        return (200, addModeTrack);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // The payload here is a string, while the other branches return typed objects,
                    // so callers must check apiStatus before casting respond.
                    return (404, "Error: " + e.Message);
                }
            }
             
        }
    }
}
