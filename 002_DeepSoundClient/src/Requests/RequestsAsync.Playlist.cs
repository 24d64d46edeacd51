/*
 * Sends the playlist create and edit calls to the DeepSound API and reduces each reply to a (Code,
 * Data) pair. Both methods first require RetryState.PurchaseState.IsPurchased and a non-empty key
 * decoded from PurchaseVerifier.EncodedKey. They then send Current.AccessToken and a client_id
 * derived from that same key along with their own fields. A reply whose api_status is "200" gives
 * 200 with a MessageObject, any other reply gives 400 with an ErrorObject, and a thrown exception
 * is logged and gives 404 with a text message.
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
using InAppBilling.AppCore;
using MimeTypes;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Playlist
    {
        /// <summary>
        /// Create new playlist
        /// </summary>
        /// <param name="title">Playlist Title</param>
        /// <param name="desc">Playlist Description</param>
        /// <returns>This method will return if the exhibition was successfully created or not!</returns>
        public static async Task<(int Code, object Data)> CreatePlaylistAsync(string title, string desc)
        {
            // Every failure below is caught at the end and turned into a 404 carrying a string
            // instead of reaching the caller. This covers both guard throws and a reply body that
            // isn't JSON.
            try
            {
                // When IsPurchased is false the call stops before any request is made. The thrown
                // text comes from the Lbl_No_Internet_Connection resource and reaches the caller
                // after the decoded prefix in the 404 result.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));
                   
                // The decoded key must be non-empty. The same EncodedKey also yields the client_id
                // through GetAccessKey below.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_AppVersion_Not_Correct));
                
                // The fields go as an application/x-www-form-urlencoded body, with title and desc
                // passed through exactly as given.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("client_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), new (
                        "title", title), new (
                        "description", desc)
                });
             
                // The request is handed to DeepSoundApi.SendWithRetry as a lambda together with
                // the value 4, so each invocation of the lambda starts a new PostAsync on the
                // client from GetClient.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CreatePlaylist, formContent), 4);
                // Reading and parsing the reply run inside Task.Run, and the tuple produced there
                // is what the method returns.
                return await Task.Run<(int Code, object Data)>(async () =>
                {
                    switch (response.IsSuccessStatusCode)
                    {
                        // A non-success HTTP status skips the api_status check: the body is read
                        // straight into an ErrorObject and reported as 400.
                        case false:
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                            return (400, data);
                        }
                        default:
                        {
                            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // A reply with no api_status key counts as "400" and falls to the
                            // error branch. A body that isn't a JSON object makes Parse throw and
                            // ends in the catch. Example: {"api_status":200} reads as "200" and
                            // takes the success branch.
                            var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(json) ["api_status"]?.ToString() ?? "400";
                            switch (apiStatus)
                            {
                                case "200":
                                {
                                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(json);
                                    return (200, data!);
                                }
                                default:
                                {
                                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(json);
                                    return (400, data!);
                                }
                            }
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // The exception is logged through RetryState.LogException with two decoded strings
                // and the number 255. Data on this path is a decoded prefix joined to e.Message, a
                // string rather than an ErrorObject.
                RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1435431549 + 297271544) ^ -1138203701), 57757), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-247262705 ^ 247300112), 62072), 255);
                return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1518306958 ^ -1518266610), 61430) + e.Message);
            }
        }
        
        /// <summary>
        /// Edit playlist
        /// </summary>
        /// <param name="id">playlist id</param>
        /// <param name="title">playlist title</param>
        /// <param name="type">playlist type</param>
        /// <param name="image">path of the playlist image</param>
        /// <returns>This method will return if the exhibition was successfully Updated or not!</returns>
        public static async Task<(int Code, object Data)> EditPlaylistAsync(string id, string title, string type, string image)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));
                   
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_AppVersion_Not_Correct));

                // This field list is shared by both branches. It becomes separate multipart parts
                // when an image is sent and a urlencoded body otherwise.
                var request = new List<KeyValuePair<string, string>>
                {
                    new ("playlist_id", id), new ("playlist_title", title), new ("playlist_type", type),
                    new ("access_token", Current.AccessToken), new ("client_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),

                };

                // A null or empty image sends the fields alone. Any other value is opened as a
                // local file path, so a missing file throws and ends in the 404 catch.
                if (!string.IsNullOrEmpty(image))
                {
                    // The file name is the text after the last backslash or slash, so
                    // "/sdcard/a.jpg" is sent as "a.jpg".
                    var fileName = image.Split('\\', '/').Last();
                    // The MIME type is looked up from the text after the last dot of the whole
                    // path, so "/sdcard/a.jpg" looks up "jpg".
                    var mimeType = MimeTypeMap.GetMimeType(image.Split('.').Last());
                    using StreamContent streamContent = new StreamContent(File.OpenRead(image)) { Headers = { ContentType = new MediaTypeHeaderValue(mimeType) } };
                    // The file part is named "image" in its Content-Disposition and carries the
                    // short file name, not the full path.
                    streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "image", FileName = fileName };

                    // A fresh GUID string serves as the multipart boundary, so it differs on every
                    // request.
                    var guid = Guid.NewGuid();
                    var content = new MultipartFormDataContent(guid.ToString());
                    // Each field becomes its own string part named by its key, in list order,
                    // ahead of the file part.
                    foreach (var data in request)
                    {
                        content.Add(new StringContent(data.Value), data.Key);
                    }
                    content.Add(streamContent);

                    // This branch uses its own HttpClient, not the one from GetClient, with the
                    // timeout taken from DeepSoundApi.timeoutMinutes.
                    var httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(DeepSoundApi.timeoutMinutes) };
                    var httpRequestMessage = new HttpRequestMessage
                    {
                        RequestUri = new Uri(InitializeDeepSound.ApiEndpoints.EditPlaylist),
                        Method = HttpMethod.Post,
                        Content = content
                    };
                    httpRequestMessage.Headers.Add("Accept", ["application/json"]);

                    // Here SendWithRetry receives the SendAsync task itself, so the request is
                    // already under way when it is passed.
                    var httpResponseMessage = await DeepSoundApi.SendWithRetry(httpClient.SendAsync(httpRequestMessage), 4);
                    // The HTTP status isn't checked in this branch; api_status in the body alone
                    // decides between 200 and 400.
                    var responseAsString = await httpResponseMessage.Content.ReadAsStringAsync();
                    var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(responseAsString) ["api_status"]?.ToString() ?? "400";
                    switch (apiStatus)
                    {
                        case "200":
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(responseAsString);
                            return (200, data!);
                        }
                        default:
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseAsString);
                            return (400, data!);
                        }
                    }
                }
                else
                {
                    // Without an image, the same fields go as a urlencoded body through the client
                    // from GetClient.
                    var content = new FormUrlEncodedContent(request);
           
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.EditPlaylist, content), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // As in the image branch, only api_status decides: a missing key means "400",
                    // and a non-JSON body throws into the catch.
                    var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(json) ["api_status"]?.ToString() ?? "400";
                    switch (apiStatus)
                    {
                        case "200":
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(json);
                            return (200, data!);
                        }
                        default:
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(json);
                            return (400, data!);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // This is logged like the create failure but with its own decoded strings and the
                // number 399. The result is 404 with a decoded prefix and e.Message.
                RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1987111654 ^ 2013839919 ^ 242829137), 61006), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1343592607 ^ -48003332 ^ -1388875359), 59478), 399);
                return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-144826698 ^ -144740632), 63099) + e.Message);
            }
        }
    }
}
