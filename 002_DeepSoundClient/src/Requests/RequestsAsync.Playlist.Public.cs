/*
 * Sends three playlist requests to the server: a page of public playlists, the songs of one
 * playlist, and an update of a playlist's fields with an optional cover image. Each method first
 * checks the purchase state and that a decoded key is non-empty, then builds a form body carrying
 * the access token and a hash and posts it through DeepSoundApi. The JSON reply's api_status
 * decides the result: "200" gives a typed object with code 200, and anything else gives an
 * ErrorObject with code 400. Any exception, including the guard checks, is logged and turned into
 * code 404 with a "Failed " message string, so callers must test Code before casting Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Playlist;
using InAppBilling.AppCore;
using MimeTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Playlist
        {
            /// <summary>
            /// limit and offset are passed through as form fields without parsing, so a non-numeric
            /// value reaches the server unchanged.
            /// </summary>
            public static async Task<(int Code, object Result)> GetPublicPlaylistAsync(string limit = "15", string offset = "0")
            {
                try
                {
                    // The guards sit inside the try, so their exceptions do not reach the caller;
                    // they become the 404 result with their message.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("You are not allowed to use the program because you are using an unofficial app version");

                    // The key must decode to a non-empty string; the hash sent below comes from
                    // GetAccessKey on the same encoded key.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("You are not logged in to the app");
                    
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });
                    
                    // SendWithRetry starts the post, and starts it again while it fails on the
                    // network.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetPublicPlaylist, formContent), 4);
                    var contentResult = await response.Content.ReadAsStringAsync();

                    // A reply without api_status falls back to "400" and takes the error branch.
                    // Comparing as text works for both a JSON number 200 and a string "200". A
                    // body that is not JSON, such as an HTML error page, makes Parse throw and
                    // ends in the 404 path.
                    var respondCode = JObject.Parse(contentResult)["api_status"]?.ToString() ?? "400";
                    if (respondCode == "200")
                    {
                        // The body is deserialized a second time into the success type only after
                        // the status check, so the error shape is never parsed as MessageObject.
                        var data= JsonConvert.DeserializeObject<MessageObject>(contentResult);
                        return (200, data);
                    }
                    else
                    {
                        var data = JsonConvert.DeserializeObject<ErrorObject>(contentResult);
                        return (400, data);
                    }
                }
                catch (Exception e)
                {
                    // Result is a string here, while the other branches return objects, so its
                    // type depends on Code.
                    RetryState.LogException(e, "0*s1gma3_0ny_j0d", lineNumber: 168);
                    return (404, "Failed " + e.Message);
                }
            }
            
           //=============================================================
            
            public static async Task<(int Code, object Result)> GetPlaylistSongsAsync(string playlistId)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("You are not allowed to use the program because you are using an unofficial app version");

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("You are not logged in to the app");
                    
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("id", playlistId),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                    });
                    
                    // This uses the same retry call and status handling as the public list, with
                    // only the id field in place of paging.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetPlaylistSongs, formContent), 4);
                    var contentResult = await response.Content.ReadAsStringAsync();

                    var respondCode = JObject.Parse(contentResult)["api_status"]?.ToString() ?? "400";
                    if (respondCode == "200")
                    {
                        // A successful reply is read as GetPlaylistSongObject; the error branch
                        // shape is shared by all three methods.
                        var data= JsonConvert.DeserializeObject<GetPlaylistSongObject>(contentResult);
                        return (200, data);
                    }
                    else
                    {
                        var data = JsonConvert.DeserializeObject<ErrorObject>(contentResult);
                        return (400, data);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, "0*s1gma3_0ny_j0d", lineNumber: 57);
                    return (404, "Failed " + e.Message);
                }
            }
            
           //=============================================================

            public static async Task<(int Code, object Result)> UpdatePlaylistAsync(string id, string name, string privacy, string pathAvatar = "")
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception("You are not allowed to use the program because you are using an unofficial app version");

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception("You are not logged in to the app");

                    // Every field value must be non-null, because the StringContent constructor
                    // below throws on null, and that returns 404 before sending.
                    Dictionary<string, string> args = new Dictionary<string, string>()
                    {
                        { "access_token", Current.AccessToken},
                        { "hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey) },
                        { "id", id},
                        {"name", name},
                        {"privacy", privacy},
                    };

                    // The file name is the text after the last backslash or slash. The MIME type
                    // comes from the text after the last dot, so "a.b.png" gives "png". A path with
                    // no dot passes the whole path as the extension.
                    var fileName = pathAvatar.Split('\\', '/').Last();
                    // For "/sdcard/pic.jpg" the file name is "pic.jpg" and the extension is "jpg".
                    // With the default empty path, both lines still run on "", and their results
                    // go unused.
                    var mimeType = MimeTypeMap.GetMimeType(pathAvatar.Split('.').Last());
                    // The file is opened here. An empty path sends no cover; a missing or
                    // unreadable path throws, and the call returns 404 before anything is sent.
                    var fileStreamContent = string.IsNullOrEmpty(pathAvatar) ? null : new StreamContent(System.IO.File.OpenRead(pathAvatar))
                    {
                        Headers =
                        {
                            ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType),
                            ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                            {
                                Name = "cover",
                                FileName = fileName
                            }
                        }
                    };
                    
                    // A fresh GUID is used as the multipart boundary on every call, so it is
                    // unlikely to occur inside the field text.
                    var boundary = Guid.NewGuid();
                    // Disposing the multipart content at the end of the method also disposes the
                    // parts added to it, including the opened file stream.
                    using var multipartFormDataContent = new MultipartFormDataContent(boundary.ToString());
                    // Text fields are added in dictionary enumeration order. The cover part, if
                    // any, is added after all of them.
                    foreach (var keyValuePair in args)
                    {
                        // Each key becomes the form-data part name, so the server sees the same
                        // field names as the urlencoded requests.
                        multipartFormDataContent.Add(new StringContent(keyValuePair.Value), keyValuePair.Key);
                    }
                    // Without a path, the request carries only the text fields, which updates name
                    // and privacy without touching the cover.
                    if (fileStreamContent != null)
                        multipartFormDataContent.Add(fileStreamContent);

                    // This request builds its own client with the DeepSoundApi timeout instead of
                    // using GetClient, so the multipart body can be sent with an explicit
                    // request message.
                    var httpClient = new HttpClient()
                        { Timeout = TimeSpan.FromMinutes(DeepSoundApi.timeoutMinutes) };
                    var httpRequestMessage = new HttpRequestMessage
                    {
                        RequestUri = new Uri(InitializeDeepSound.ApiEndpoints.UpdatePlaylist),
                        Method = HttpMethod.Post,
                        Content = multipartFormDataContent,
                    };
                    // The User-Agent is set on the request message, because this client is not the
                    // shared one returned by GetClient.
                    httpRequestMessage.Headers.Add("User-Agent", new[] { "DeepSound_App" });

                    // The response body is read only after the retry call completes, and it is
                    // parsed the same way as in the other two methods.
                    var response = await DeepSoundApi.SendWithRetry(httpClient.SendAsync(httpRequestMessage),4);
                    var contentResult = await response.Content.ReadAsStringAsync();

                    var respondCode = JObject.Parse(contentResult)["api_status"]?.ToString() ?? "400";
                    if (respondCode == "200")
                    {
                        // A successful update reply is read as CreatePlaylistObject, the same
                        // shape a playlist creation returns.
                        var data= JsonConvert.DeserializeObject<CreatePlaylistObject>(contentResult);
                        return (200, data);
                    }
                    else
                    {
                        var data = JsonConvert.DeserializeObject<ErrorObject>(contentResult);
                        return (400, data);
                    }
                }
                catch (Exception e)
                {
                    // Failures in file opening, sending or parsing all end here, so the caller
                    // cannot tell them apart except by the message text.
                    RetryState.LogException(e, "0*s1gma3_0ny_j0d", lineNumber: 222);
                    return (404, "Failed " + e.Message);
                }
            }
        }
    }
}
