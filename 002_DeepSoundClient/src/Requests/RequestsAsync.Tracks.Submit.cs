/*
 * Sends two kinds of track requests to the API: SubmitTrackAsync posts track details as a
 * URL-encoded form, and UploadThumbnailAsync posts a local file as multipart form data. Both first
 * check RetryState.PurchaseState and a key decoded from PurchaseVerifier.EncodedKey, and throw if
 * either check fails. Both add Current.AccessToken and an AdsId derived from the same key to the
 * form. Each request goes through DeepSoundApi.SendWithRetry with a count of 4, and the JSON reply
 * becomes a (Code, Data) tuple of 200, 400 or 404.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Tracks;
using InAppBilling.AppCore;
using MimeTypes;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Tracks
    {
        /// <summary>
        /// Submit track.
        /// </summary>
        public static async Task<(int Code, object Data)> SubmitTrackAsync(string Title, string Description, string Genre,
            string Privacy, string License, string Artist, string Album, string Language, string Credits, string Label,
            string Privacy2, string trackMedia)
        {
            // Any exception ends in the catch and comes back as code 404 with a message, including
            // the two checks below, so callers branch on Code rather than catching.
            try
            {
                // Unless PurchaseState reports a purchase, nothing is sent; the exception text is
                // a resource string passed through BinaryD.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection)));

                // The decoded key must be non-empty, because GetAccessKey reads the same
                // EncodedKey to fill AdsId below.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text)));

                // Keys built with nameof send the parameter name itself, case included, such as
                // "Artist". License is sent as track_tags and Album as fp.
                var formFields = new List<KeyValuePair<string, string>>
                {
                    new("access_token", Current.AccessToken),
                    new("AdsId", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new("track_title", Title),
                    new("track_description", Description),
                    new("category_id", Genre),
                    new("track_privacy", Privacy),
                    new("track_tags", License),
                    new(nameof(Artist), Artist),
                    new("fp", Album),
                    new(nameof(Language), Language),
                    new(nameof(Credits), Credits),
                    new(nameof(Label), Label),
                    new(nameof(Privacy2), Privacy2),
                };

                // A null or empty trackMedia leaves this field out of the form rather than sending it
                // blank.
                if (!string.IsNullOrEmpty(trackMedia))
                {
                    formFields.Add(new KeyValuePair<string, string>(API_Request_Filter.track_media, trackMedia));
                }

                // The content object is built once, and the lambda given to SendWithRetry posts
                // that same object on every attempt.
                var submitTrackRequest = new FormUrlEncodedContent(formFields);
                var submitTrackResponse = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.
                        GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SubmitTrack, submitTrackRequest), 4);

                // The body is read and parsed whatever the HTTP status is, and a body that is not
                // JSON throws into the catch.
                string responseString = await submitTrackResponse.Content.ReadAsStringAsync();
                var responseObject = Newtonsoft.Json.Linq.JObject.Parse(responseString);
                // A reply with no api_status counts as success, so a body like {"id":5} is
                // deserialized as SubmitTrackObject and returned with 200.
                string apiStatus = responseObject[API_Request_Filter.api_status]?.ToString() ??
                                   API_Request_Filter.success_start_code;

                if (apiStatus == API_Request_Filter.success_start_code)
                {
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<SubmitTrackObject>(responseString);
                    return (200, data);
                }

                // Any other api_status value is read as ErrorObject and returned with 400.
                var error = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseString);
                return (400, error);
            }
            catch (Exception exception)
            {
                // The log call names the class, the method and a fixed number.
                RetryState.LogException(exception, "RequestsAsync.Tracks", "SubmitTrackAsync", 260);
                return (404, "SubmitTrackAsync " + exception.Message);
            }
        }

        /// <summary>
        /// Upload thumbnail.
        /// </summary>
        /// <param name="filePath">Thumbnail file path.</param>
        public static async Task<(int Code, object Data)> UploadThumbnailAsync(string filePath)
        {
            // Uses the same two checks and the same tuple convention as SubmitTrackAsync.
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection)));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text)));

                var formFields = new List<KeyValuePair<string, string>>
                {
                    new("access_token", Current.AccessToken),
                    new("AdsId", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                };

                // The file name is the text after the last backslash or slash.
                var filename = filePath.Split('\\', '/').Last();
                // The extension is the text after the last dot, so "cover.jpg" gives "jpg", and a
                // path with no dot passes the whole path to GetMimeType.
                var mimeType = MimeTypeMap.GetMimeType(filePath.Split('.').Last());
                // The file stays open until the method returns, because the using disposes the
                // stream content only after the response has been read.
                using var streamContent = new StreamContent(File.OpenRead(filePath));
                streamContent.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
                // file_put_form_name serves both as the disposition type and as the part's name,
                // and FileName is the last path segment, so "C:\pics/cover.jpg" becomes
                // "cover.jpg".
                streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue(API_Request_Filter.file_put_form_name)
                {
                    Name = API_Request_Filter.file_put_form_name,
                    FileName = filename
                };

                // A new GUID string is used as the multipart boundary on each call.
                var multipartContent = new MultipartFormDataContent(Guid.NewGuid().ToString());
                foreach (var field in formFields)
                {
                    // Each text field goes into its own part, named by its key.
                    multipartContent.Add(new StringContent(field.Value), field.Key);
                }

                // The file part is added last, after the access token and AdsId parts.
                multipartContent.Add(streamContent);

                // Every retry posts the same multipart object.
                var uploadThumbnailResponse = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.
                        GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UploadThumbnails, multipartContent), 4);

                string responseString = await uploadThumbnailResponse.Content.ReadAsStringAsync();
                var responseObject = Newtonsoft.Json.Linq.JObject.Parse(responseString);
                // As in SubmitTrackAsync, a missing api_status counts as success.
                string apiStatus = responseObject[API_Request_Filter.api_status]?.ToString() ??
                                   API_Request_Filter.success_start_code;

                if (apiStatus == API_Request_Filter.success_start_code)
                {
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<UploadThumbnailObject>(responseString);
                    return (200, data);
                }

                var error = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseString);
                return (400, error);
            }
            catch (Exception exception)
            {
                // Failures are logged here in the same way, then returned as 404 with the method
                // name in front of the message.
                RetryState.LogException(exception, "RequestsAsync.Tracks", "UploadThumbnailAsync", 191);
                return (404, "UploadThumbnailAsync " + exception.Message);
            }
        }
    }
}
