/*
 * Three methods post form-encoded requests to playlist endpoints through
 * DeepSoundApi.SendWithRetry, passing a retry argument of 4. Each method first checks
 * RetryState.PurchaseState.IsPurchased and requires a non-empty key from StringDecoder.GetKey.
 * Each request carries Current.AccessToken and a server key derived from
 * PurchaseVerifier.EncodedKey. Every result is a (Code, Data) tuple: 200 with a parsed object, 400
 * with an ErrorObject, or 404 with a string built from a caught exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Playlist;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Playlist
        {
            /// <summary>
            /// Sends playlist_id to DeleteEditPlaylistEndpoint and returns a MessageObject on
            /// success; callers must check Code before casting Data.
            /// </summary>
            public static async Task<(int Code, object Data)> DeleteEditPlaylistAsync(string playlistId)
            {
                try
                {
                    // Throwing here instead of returning sends control to the catch block, so an
                    // unpurchased state surfaces as a 404 tuple and no request is sent.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please check your internet connection and try again"));

                    // A null or empty decoded key also stops the call before the form content is
                    // built.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("AppApiToken not valid"));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("playlist_id", playlistId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });

                    // A lambda is passed rather than a started task, so SendWithRetry starts the
                    // post itself.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteEditPlaylistEndpoint, formContent), 4);

                    string respond = await response.Content.ReadAsStringAsync();

                    // The comparison is on strings, so a JSON number 200 matches through ToString.
                    // A missing api_status becomes "400" and takes the error branch. A body that
                    // is not JSON makes Parse throw, which ends in the 404 path.
                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";
                    if (apiStatus == "200")
                    {
                        var message = JsonConvert.DeserializeObject<MessageObject>(respond);

                        return (200, message);
                    }
                    else
                    {
                        // Any status other than "200", such as "500", is reported with code 400.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, nameof(Playlist), nameof(DeleteEditPlaylistAsync), 138);
                    // Data here is a string starting with " error", not an ErrorObject.
                    return (404, " error" + e.Message);
                }
            }

            /// <summary>
            /// Posts a token, field and value triple to PlaylistEndpoint, and ResponseHolder turns
            /// the response into the tuple.
            /// </summary>
            public static async Task<(int Code, object Data)> SendPlaylistAsync(string token, string field, string value)
            {
                try
                {
                    // The holder is created before the checks, and its Response is set only after
                    // the send completes.
                    var responseHolder = new ResponseHolder();

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please check your internet connection and try again"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("AppApiToken not valid"));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("token", token),
                        new KeyValuePair<string, string>("field", field),
                        new KeyValuePair<string, string>("value", value)
                    });

                    responseHolder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.PlaylistEndpoint, formContent), 4);

                    // ParseResponse runs on the thread pool, and its tuple is returned unchanged.
                    // An exception it throws reaches the catch block through the await and becomes
                    // a 404.
                    return await Task.Run<(int, object)>(responseHolder.ParseResponse);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, nameof(Playlist), nameof(SendPlaylistAsync), 220);
                    return (404, " error" + e.Message);
                }
            }

            /// <summary>
            /// Posts the playlist name to CreateUpdatePlaylistEndpoint. A "200" body is
            /// deserialized into PlaylistSongsObject, and other statuses are deserialized into an
            /// ErrorObject.
            /// </summary>
            public static async Task<(int Code, object Data)> CreatePlaylistAsync(string name)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please check your internet connection and try again"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("AppApiToken not valid"));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("name", name),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CreateUpdatePlaylistEndpoint, formContent), 4);

                    string respond = await response.Content.ReadAsStringAsync();

                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";
                    // The same string comparison and "400" default apply here as in
                    // DeleteEditPlaylistAsync.
                    if (apiStatus == "200")
                    {
                        var playlist = JsonConvert.DeserializeObject<PlaylistSongsObject>(respond);

                        return (200, playlist);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, nameof(Playlist), nameof(CreatePlaylistAsync), 298);
                    // Failures from the checks, the network or JSON parsing all end up here as the
                    // same 404 string result.
                    return (404, " error" + e.Message);
                }
            }
        }
    }
}
