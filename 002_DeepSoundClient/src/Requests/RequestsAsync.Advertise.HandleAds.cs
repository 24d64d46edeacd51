/*
 * Sends the two advertising API calls: creating an advertisement, with an optional image or video
 * file, and recording a payment for an advertisement. Each method follows the same path. It checks
 * `RetryState.PurchaseState` and a key derived from `PurchaseVerifier.EncodedKey`, then builds the
 * form body and sends it through `DeepSoundApi.SendWithRetry`. It then picks a result type from
 * the JSON `api_status` field. Every outcome becomes a status/object tuple: 200 with the typed
 * result, 400 with an `ErrorObject`, or 404 with an "Error: " message when anything throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using InAppBilling.AppCore;
using MimeTypes;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Advertise
    {
        /// <summary>
        /// To create new advertisement
        /// </summary>
        /// <param name="parameters">Form fields of the advertisement</param>
        /// <param name="filePath">Full path of file to attach</param>
        /// <param name="type">image / video</param>
        /// <returns>
        /// (int StatusCode, object ResultObject)
        /// StatusCode 200 CreateAdvertiseObject
        /// StatusCode 400 ErrorObject
        /// StatusCode 404 Crashed 
        /// </returns>
        public static async Task<(int StatusCode, dynamic ResultObject)> CreateAdvertiseByHandleAdsAsync(Dictionary<string, string> parameters, string filePath, string type)
        {
            // Any exception raised below ends up in the catch and becomes a 404 result, never a
            // thrown exception. This includes the guard throws, a missing file, a null parameter
            // value, or a response body that is not a JSON object.
            try
            {
                // Nothing is sent unless the purchase state says purchased; the throw goes
                // straight to the catch.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please notify admin about this site problem"));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please notify admin about this site problem"));

                // Disposing the multipart content at the end of the try also disposes every part
                // added to it, including the file stream opened below.
                using var multiPartContent = new MultipartFormDataContent(Guid.NewGuid().ToString());

                // These fixed fields go first; `s` set to "create" is the action value for this
                // endpoint.
                multiPartContent.Add(new StringContent(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), "hash_id");
                multiPartContent.Add(new StringContent(Current.AccessToken), "user_id");
                multiPartContent.Add(new StringContent("create"), "s");

                // Caller fields are appended as extra parts. A key matching a fixed name adds a
                // second part rather than replacing it, and a null value makes `StringContent`
                // throw, giving a 404 result.
                foreach (var keyValuePair in parameters)
                {
                    multiPartContent.Add(new StringContent(keyValuePair.Value), keyValuePair.Key);
                }

                // The file is optional; a null or empty path sends only the form fields.
                if (!string.IsNullOrEmpty(filePath))
                {
                    var fileStreamContent = new StreamContent(File.OpenRead(filePath));
                    // The extension is the text after the last dot, so "C:\ads\promo.mp4" gives
                    // "mp4". A path with no dot passes the whole path to the lookup.
                    fileStreamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(MimeTypeMap.GetMimeType(filePath.Split('.').LastOrDefault()));
                    // Only `type` "image" uses the `ad_image` field; any other value, including
                    // null, uses `video_mp4`. `FileName` strips both separator kinds, so
                    // "C:\ads/promo.mp4" becomes "promo.mp4".
                    fileStreamContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        Name = type == "image" ? "ad_image" : "video_mp4",
                        FileName = filePath.Split('\\').LastOrDefault()?.Split('/').LastOrDefault()
                    };
                    multiPartContent.Add(fileStreamContent);
                }

                var request = new HttpRequestMessage
                {
                    RequestUri = new Uri(InitializeDeepSound.ApiEndpoints.HandleAdsUrl),
                    Method = HttpMethod.Post,
                    Content = multiPartContent
                };

                request.Headers.Add("cache-control", "no-cache");

                var response = await DeepSoundApi.SendWithRetry(DeepSoundApi.GetClient().SendAsync(request), 4);
                var result = await response.Content.ReadAsStringAsync();

                // Success is decided by the JSON body, not the HTTP status code.
                var jsonDataCheck = Newtonsoft.Json.Linq.JObject.Parse(result);
                // A missing `api_status` counts as "404", and only the exact string "200" takes
                // the success branch.
                string apiStatus = jsonDataCheck["api_status"]?.ToString() ?? "404";
                if (apiStatus == "200")
                {
                    var respondObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Advertise.CreateAdvertiseObject>(result);
                    return (200, respondObject);
                }

                // Any non-200 `api_status` is returned as 400 with the body read as an
                // `ErrorObject`.
                var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(result);
                return (400, errorObject);
            }
            catch (Exception e)
            {
                RetryState.LogException(e, nameof(Advertise), nameof(CreateAdvertiseAsync), 133);
                return (404, "Error: " + e.Message);
            }
        }

        /// <summary>
        /// Create payment for advertise system
        /// </summary>
        /// <param name="url">url sent with the payment</param>
        /// <returns>
        /// (int StatusCode, object ResultObject)
        /// StatusCode 200 MessageObject
        /// StatusCode 400 ErrorObject
        /// StatusCode 404 Crashed 
        /// </returns>
        public static async Task<(int StatusCode, dynamic ResultObject)> Create_Advertise_PaymentAsync(string url)
        {
            try
            {
                // These are the same two guards as in advertisement creation, and each failure
                // also ends in the catch.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please notify admin about this site problem"));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please notify admin about this site problem"));

                // No file is sent here, so a URL-encoded form carries the three fields.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("user_id", Current.AccessToken),
                    new KeyValuePair<string, string>("hash_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new KeyValuePair<string, string>("url", url)
                });

                // This posts to `AdvertiseUrl`, not `HandleAdsUrl`, and the request is built
                // inside a lambda passed to `SendWithRetry`.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.AdvertiseUrl, formContent), 4);
                var result = await response.Content.ReadAsStringAsync();

                var jsonDataCheck = Newtonsoft.Json.Linq.JObject.Parse(result);
                string apiStatus = jsonDataCheck["api_status"]?.ToString() ?? "404";
                // The same `api_status` rule applies: only "200" yields a `MessageObject`, and
                // anything else falls through to the `ErrorObject` branch.
                if (apiStatus == "200")
                {
                    var respondObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(result);
                    return (200, respondObject);
                }

                var errorObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(result);
                return (400, errorObject);
            }
            catch (Exception e)
            {
                RetryState.LogException(e, nameof(Advertise), nameof(Create_Advertise_PaymentAsync), 231);
                return (404, "Error: " + e.Message);
            }
        }
    }
}
