/*
 * Creates and updates albums on the server, and turns each reply into a tuple of a status code and
 * a result. Both methods run the purchase and key checks first, and either check failing throws
 * before any request is built. Each form carries the current access token and a hash taken from
 * the same encoded key. The post goes through DeepSoundApi.SendWithRetry with the value 4. A reply
 * whose api_status reads "200" gives 200 and the album object, any other reply gives 400 and an
 * ErrorObject, and an exception gives 404 and its message.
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
using MimeTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Albums 
        {
            #region Albums

            public static async Task<(int apiStatus, object respond)> SubmitAlbumAsync(string songIds, string coverFilePath, string title, string description, string price)
            {
                try
                {
                    // A failed check throws into the catch below, so the caller gets 404 with the
                    // thrown message and no request is sent.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // Multipart is needed here because the cover travels as a file part. The using
                    // disposes the form once the method leaves this block.
                    using var formContent = new MultipartFormDataContent();
                    // Each text field becomes its own string part named by its key. A null value
                    // makes StringContent throw, which ends in the catch as 404.
                    foreach (var field in new[]
                    {
                        new KeyValuePair<string, string>("song_ids", songIds),
                        new KeyValuePair<string, string>("title", title),
                        new KeyValuePair<string, string>("description", description),
                        new KeyValuePair<string, string>("price", price),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    })
                        formContent.Add(new StringContent(field.Value), field.Key);

                    // The cover image goes up as the file part "cover"; an empty path sends none.
                    if (!string.IsNullOrEmpty(coverFilePath))
                    {
                        var cover = new StreamContent(File.OpenRead(coverFilePath));
                        // The content type is looked up from the file extension, so a path ending
                        // in .png is sent as image/png.
                        cover.Headers.ContentType = new MediaTypeHeaderValue(MimeTypeMap.GetMimeType(coverFilePath));
                        formContent.Add(cover, "cover", Path.GetFileName(coverFilePath));
                    }

                    // The lambda rebuilds the PostAsync call, so SendWithRetry can issue it again
                    // with the same form.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Create_Album, formContent), 4);
                    var stringResponse = await response.Content.ReadAsStringAsync();

                    // JToken.ToString turns a numeric 200 into "200", so both forms match. A
                    // missing key gives null and falls through to the error branch, and a body
                    // that is not JSON throws and becomes 404.
                    if (JObject.Parse(stringResponse)["api_status"]?.ToString() == "200")
                    {
                        var data = JsonConvert.DeserializeObject<Classes.Albums.SubmitAlbumObject>(stringResponse);
                        return (200, data);
                    }

                    // Any api_status other than "200" is reported as 400, whatever the HTTP status
                    // of the response was.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(stringResponse);
                    return (400, error);
                }
                catch (Exception e)
                {
                    // The exception is logged with the class and method names before the 404 tuple
                    // is returned.
                    RetryState.LogException(e, "Albums", "SubmitAlbumAsync", 64);
                    return (404, "Error: " + e.Message);
                }
            }

            public static async Task<(int apiStatus, object respond)> UpdateAlbumAsync(Dictionary<string, string> keyValuePairs)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // The token and hash go first, then the caller's pairs follow in dictionary
                    // order.
                    var list = new List<KeyValuePair<string, string>>
                    {
                       new KeyValuePair<string, string>("access_token", Current.AccessToken),
                       new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    };

                    // The caller's keys are not filtered, so passing "hash" or "access_token"
                    // sends that field twice.
                    list.AddRange(keyValuePairs.Select(item => new KeyValuePair<string, string>(item.Key, item.Value)));

                    // A URL-encoded form is enough here because no file is uploaded.
                    var formContent = new FormUrlEncodedContent(list);

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Update_Album, formContent), 4);
                    var stringResponse = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(stringResponse)["api_status"]?.ToString() == "200")
                    {
                        // On success the updated album arrives under album_data and is read into
                        // UpdateAlbumObject.
                        var data = JsonConvert.DeserializeObject<Classes.Albums.UpdateAlbumObject>(stringResponse);
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(stringResponse);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, "Albums", "UpdateAlbumAsync", 242);
                    return (404, "Error: " + e.Message);
                }
            }
            #endregion
        }
        
    }
}
