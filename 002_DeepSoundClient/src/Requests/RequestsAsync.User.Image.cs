/*
 * Sends two requests for the signed-in user to the DeepSound API and reports the outcome as a
 * status code plus a payload object. SearchStations posts a URL-encoded form, and UpdateImageUser
 * uploads a local image file as multipart form data. Both methods first check
 * RetryState.PurchaseState and a key decoded from PurchaseVerifier.EncodedKey, then add
 * Current.AccessToken and a server key to the request. Both pass the request through
 * DeepSoundApi.SendWithRetry and read "api_status" from the reply. Each returns 200 with a typed
 * object, 400 with an ErrorObject, or 404 with a message string after logging the exception.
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
using DeepSoundClient.Classes.Stations;
using DeepSoundClient.Classes.User;
using MimeTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class User
        {
            public static async Task<(int apiStatus, object respond)> SearchStations(string keywords, string category, string offset)
            {
                try
                {
                    // Both guards throw rather than return, so a failed check lands in the catch
                    // below and the caller sees the same 404 tuple as a network failure.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Check your internet connection"));
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The access token is null"));

                    // Keywords, category and offset go into the form exactly as given; the method
                    // does no trimming or validation.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("keywords", keywords),
                        new KeyValuePair<string, string>("category", category),
                        new KeyValuePair<string, string>("offset", offset),
                    });

                    // SendWithRetry starts the post, and starts it again while it fails on the
                    // network.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SearchStation, formContent), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // The token is compared as text, so a numeric 200 in the JSON becomes "200"
                    // and matches. A reply without "api_status" defaults to "400" and takes the
                    // error branch. A body that is not valid JSON makes Parse throw, which gives
                    // 404.
                    var apiStatus = JObject.Parse(json)["api_status"]?.ToString() ?? "400";
                    if (apiStatus == "200")
                    {
                        var result = JsonConvert.DeserializeObject<SearchStationsObject>(json);
                        return (apiStatus: 200, respond: result);
                    }
                    else
                    {
                        // Every reply whose status is not "200" is reported as 400, whatever value
                        // the server actually sent.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    // The message is appended with no separator, so a caller gets text such as
                    // "Request not complete" followed directly by the exception text.
                    return (apiStatus: 404, respond: "Request not complete" + exception.Message);
                }
            }

            /// <summary>
            /// Same status contract as SearchStations, with GeneralObject on success. A
            /// missing or unreadable file throws and returns 404.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> UpdateImageUser(string filePath)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Check your internet connection"));
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The access token is null"));

                    List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    };
                    // Splitting on both slash kinds handles either path style, so
                    // "/sdcard/pics/me.jpg" gives "me.jpg" and the extension lookup gets "jpg".
                    string fileName = filePath.Split('\\', '/').Last(),
                        contentType = MimeTypeMap.GetMimeType(filePath.Split('.').Last());

                    // The using declaration disposes the stream content, and with it the opened
                    // file, when the method exits on either path.
                    using var streamContent = new StreamContent(File.OpenRead(filePath));
                    streamContent.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                    // The part is named "avatar", and the file name is sent next to it in the
                    // Content-Disposition header.
                    streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    { Name = "avatar", FileName = fileName };

                    // A new GUID is used as the boundary for each call, so every upload gets its
                    // own multipart separator.
                    var boundary = Guid.NewGuid();
                    var multiForm = new MultipartFormDataContent(boundary.ToString());
                    foreach (var field in parameters)
                    {
                        // Each text parameter becomes its own form part, named by its key.
                        multiForm.Add(new StringContent(field.Value), field.Key);
                    }

                    multiForm.Add(streamContent);
                    // This call builds its own HttpClient with the timeout from
                    // DeepSoundApi.timeoutMinutes instead of using DeepSoundApi.GetClient().
                    var client = new HttpClient() { Timeout = TimeSpan.FromMinutes(DeepSoundApi.timeoutMinutes) };
                    var request = new HttpRequestMessage
                    {
                        RequestUri = new Uri(InitializeDeepSound.ApiEndpoints.UpdateImageUserProfile),
                        Method = HttpMethod.Post,
                        Content = multiForm
                    };
                    request.Headers.TryAddWithoutValidation("User-Agent", new[] { "https://www.client.example" });
                    // SendWithRetry gets the send task itself here, while SearchStations passes a
                    // lambda; the single HttpRequestMessage is created only once.
                    var response = await DeepSoundApi.SendWithRetry(client.SendAsync(request), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    var apiStatus = JObject.Parse(json)["api_status"]?.ToString() ?? "400";
                    if (apiStatus == "200")
                    {
                        var result = JsonConvert.DeserializeObject<GeneralObject>(json);
                        return (apiStatus: 200, respond: result);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    return (apiStatus: 404, respond: "Request not complete" + exception.Message);
                }
            }
        }
    }
}
