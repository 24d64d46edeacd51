/*
 * Three async calls post form-encoded requests to track endpoints and return a (status, object)
 * tuple. Each checks RetryState.PurchaseState and the key from PurchaseVerifier.EncodedKey first,
 * throwing if either check fails. It then adds the access token and a server key, sends through
 * DeepSoundApi.SendWithRetry and reads the body as text. An api_status of "200" yields the
 * endpoint's model; anything else yields an ErrorObject with code 400. Every exception, from the
 * checks, the network or parsing, is logged and becomes code 404 with its message, so callers must
 * check the code before casting respond.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
        /// Sends trackId with the credentials to the AddToPlaylist endpoint; on success respond is
        /// an AddModeTrackObject.
        /// </summary>
        public static async Task<(int apiStatus, object respond)> AddToPlaylistAsync(string trackId)
        {
            try
            {
                // Throwing rather than returning sends this failure through the catch below, so
                // the caller gets 404 and the decoded resource text as respond.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection)));
                 
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(Resource.String.Lbl_SessionNotfound)));

                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("track_id", trackId),
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                });

                // SendWithRetry is given a lambda instead of a running task, so it can start the
                // post itself.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.AddToPlaylist, formContent), 4);
                var respond = await response.Content.ReadAsStringAsync(); //=> Async

                // A body without api_status counts as "400". Any other value, such as "300", also
                // goes to the error branch and is reported as 400. Text that is not JSON makes
                // Parse throw, which ends in the catch.
                var respondStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";
                if (respondStatus == "200")
                {
                    var result = JsonConvert.DeserializeObject<AddModeTrackObject>(respond);
                    return (200, result);
                }
                else
                {
                    var result = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, result);
                }
            }
            catch (Exception e)
            {
                RetryState.LogException(e, "RequestsAsync.Tracks", nameof(AddToPlaylistAsync), 478);
                // This path returns a plain string as respond, not a model, which callers tell
                // apart by the 404 code.
                return (404, e.Message);
            }
        }

        /// <summary>
        /// Posts the title, the comment setting and any extra fields to the EditTrack endpoint; on
        /// success respond is an EditTrackObject.
        /// </summary>
        public static async Task<(int apiStatus, object respond)> EditTrackAsync(bool isPublic, string title, Dictionary<string, string> fields)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection)));
                 
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(Resource.String.Lbl_SessionNotfound)));

                // true maps to "1" and false to "2" for the who_can_comment field.
                var whoCanComment = isPublic ? "1" : "2";

                var keyValues = new List<KeyValuePair<string, string>>();
                keyValues.Add(new KeyValuePair<string, string>("title", title));
                keyValues.Add(new KeyValuePair<string, string>("who_can_comment", whoCanComment));
                keyValues.Add(new KeyValuePair<string, string>("access_token", Current.AccessToken));
                keyValues.Add(new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)));
                // Extra fields come after the fixed keys. A key that repeats one of them, such as
                // "title", is sent as a second pair and does not replace the first.
                keyValues.AddRange(from entry in fields
                    select entry);
                var formContent = new FormUrlEncodedContent(keyValues);

                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.EditTrack, formContent), 4);
                var respond = await response.Content.ReadAsStringAsync(); //=> Async

                var respondStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";
                if (respondStatus == "200")
                {
                    var result = JsonConvert.DeserializeObject<EditTrackObject>(respond);
                    return (200, result);
                }
                else
                {
                    var result = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, result);
                }
            }
            catch (Exception e)
            {
                RetryState.LogException(e, "RequestsAsync.Tracks", nameof(EditTrackAsync), 310);
                return (404, e.Message);
            }
        }
         
        /// <summary>
        /// Requests spotlight tracks with only the access token and server key; on success respond
        /// is a SpotLightObject.
        /// </summary>
        public static async Task<(int apiStatus, object respond)> SpotLightTracksAsync()
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection)));
                 
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(Resource.String.Lbl_SessionNotfound)));

                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                });

                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SpotLight, formContent), 4);
                var respond = await response.Content.ReadAsStringAsync(); //=> Async

                // As in the other calls, only the exact string "200" gives a SpotLightObject; any
                // other value gives an ErrorObject with code 400.
                var respondStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";
                if (respondStatus == "200")
                {
                    var result = JsonConvert.DeserializeObject<SpotLightObject>(respond);
                    return (200, result);
                }
                else
                {
                    var result = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, result);
                }
            }
            catch (Exception e)
            {
                // The exception is logged before the tuple is returned, so callers see only the
                // message.
                RetryState.LogException(e, "RequestsAsync.Tracks", nameof(SpotLightTracksAsync), 652);
                return (404, e.Message);
            }
        }
    }
}
