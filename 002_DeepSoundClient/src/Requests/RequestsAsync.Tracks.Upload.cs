/*
 * Uploads a local audio file to the track upload endpoint as multipart form data and turns the
 * JSON reply into a status code and an object. UploadTrackAsync first checks the purchase state
 * and the decoded key. It then builds form fields for the access token and api key, adds the file
 * as a part whose MIME type comes from its extension, and posts through
 * DeepSoundApi.SendWithRetry. The reply's api_status picks UploadTrackObject or ErrorObject. Any
 * thrown exception becomes a NotFound404 code with an "Error: " message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Tracks
        {
              /// <summary>
              /// Returns one of three shapes: (Ok200, UploadTrackObject), (BadRequest400,
              /// ErrorObject) or (NotFound404, string). Callers must check apiStatus before casting
              /// respond.
              /// </summary>
              public static async Task<(int apiStatus, object respond)> UploadTrackAsync(string path)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Access Token not found for current user!"));
                    }

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api not found for current api system!"));
                    }

                    var postData = new List<KeyValuePair<string, string>>();

                    postData.Add(new KeyValuePair<string, string>("access_token", Current.AccessToken!));
                    postData.Add(new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!));

                    // Splitting on both separators handles mixed path styles. For
                    // "C:\music/song.mp3" the last piece is "song.mp3".
                    var fileName = path.Split('\\', '/').Last();

                    // The text after the last dot is taken as the extension, so "song.mp3" gives
                    // "mp3". A path with no dot passes the whole path to the lookup.
                    var fileMimeType = MimeTypeMap.GetMimeType(path.Split('.').Last());

                    // File.OpenRead throws for a missing or unreadable path before any request is
                    // sent. The content is disposed when the try block's scope ends, after the
                    // reply body has been read.
                    using var fileContent = new StreamContent(File.OpenRead(path));
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue(fileMimeType!);
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = "file",
                        FileName = fileName
                    };

                    // A new GUID gives each request its own multipart boundary string.
                    var multipartContent = new MultipartFormDataContent(Guid.NewGuid().ToString());

                    foreach (var data in postData)
                    {
                        multipartContent.Add(new StringContent(data.Value), data.Key);
                    }

                    multipartContent.Add(fileContent);

                    // The lambda is handed to SendWithRetry with a count of 4. Every call of the
                    // lambda posts the same multipartContent instance.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UploadTrackApi, multipartContent), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // A missing api_status counts as "400", so only an explicit 200 (as a number
                    // or a string) reaches the success branch. A body that is not JSON throws in
                    // JObject.Parse and ends in the catch.
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<UploadTrackObject>(json);
                        return (ApiStatusCode.Ok200, dataObject);
                    }

                    var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (ApiStatusCode.BadRequest400, errorDataObject);
                }
                catch (Exception exception)
                {
                    // Every failure here, including an unreadable file or an unparsable body,
                    // comes back as NotFound404 carrying only the exception message.
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }
        }
    }
}
