/*
 * Sends three kinds of POST request to the DeepSound API: an email login, a post with one uploaded
 * file, and a wallet top-up. Each method first checks the purchase state and that a key can be
 * obtained from PurchaseVerifier.EncodedKey, and throws if either check fails. It then builds a
 * form carrying Current.AccessToken and a device_id taken from the same encoded key. The request
 * goes through DeepSoundApi.SendWithRetry with 4 as its second argument, and the reply's "data"
 * field is compared with a fixed text to pick the result. Callers get a tuple: 200 with the parsed
 * success object, 400 with an ErrorObject, or 404 with "NotFound" followed by the exception
 * message when anything throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using MimeTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Common
        {
            /// <summary>
            /// Login
            /// </summary>
            public static async Task<(int respondCode, object result)> LoginEmail(string email, string password)
            {
                // Every failure ends in the catch below, including the two gate checks, a network
                // error or a reply that is not JSON, so callers see a 404 tuple rather than an
                // exception.
                try
                {
                    // The request is only built once the purchase state reports purchased;
                    // otherwise the thrown message is decoded from the system cache string.
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.DoGetSystemCacheString()));
                    }

                    // A null or empty key from the encoded purchase key stops the call here,
                    // before the device_id is read from that key.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text)));
                    }

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("device_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("password", password)
                    });

                    HttpClient client = DeepSoundApi.GetClient();
                    var response = await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.ApiUrlEmailLogin, formContent), 4);
                    var responseString = await response.Content.ReadAsStringAsync();

                    // The null-conditional means a reply without a "data" field yields null, which
                    // fails the comparison below and takes the 400 branch.
                    var dataText = JObject.Parse(responseString)["data"]?.ToString();
                    // Success is decided only by this exact text, not by the HTTP status of the
                    // response, so any other wording, even with a different case, is treated as an
                    // error.
                    if (dataText == "You have successfully authorized")
                    {
                        // The whole reply is deserialized again into the typed object, so the
                        // JObject above serves only for the check.
                        var dataSend = JsonConvert.DeserializeObject<MessageObject>(responseString);
                        return (200, dataSend);
                    }
                    else
                    {
                        var dataSend = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                        return (400, dataSend);
                    }
                }
                catch (Exception e)
                {
                    // Logs the exception with the method and class names before turning it into
                    // the 404 tuple.
                    RetryState.LogException(e, nameof(LoginEmail), nameof(Common), 565);
                    // The result is a string here; for example, a message "timeout" gives
                    // "NotFoundtimeout", so callers must check the code before casting the result.
                    return (404, nameof(HttpStatusCode.NotFound) + e.Message);
                }
            }
            
            /// <summary>
            /// Request AddPostFile
            /// </summary>
            public static async Task<(int respondCode, object result)> AddPostFile(string postText, string postPrivacy, string thirdValue, string fourthValue, string filePath)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.DoGetSystemCacheString()));
                    }

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text)));
                    }

                    // Each text field gathered here later becomes its own named string part of the
                    // multipart body.
                    List<KeyValuePair<string, string>> formData = new List<KeyValuePair<string, string>>();
                    formData.Add(new KeyValuePair<string, string>("access_token", Current.AccessToken));
                    formData.Add(new KeyValuePair<string, string>("device_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)));
                    formData.Add(new KeyValuePair<string, string>("text", postText));
                    formData.Add(new KeyValuePair<string, string>("privacy", postPrivacy));
                    formData.Add(new KeyValuePair<string, string>("third_value", thirdValue));
                    formData.Add(new KeyValuePair<string, string>("fourth_value", fourthValue));
                    // Both a backslash and a slash count as a separator.
                    var fileName = filePath.Split('\\', '/').Last();
                    // The MIME type is looked up from the text after the last dot, which is "mp3"
                    // for "song.mp3"; a path with no dot passes the whole path to the lookup.
                    var mimeType = MimeTypeMap.GetMimeType(filePath.Split('.').Last());
                    // The file is opened before any request is sent, so a missing file throws here
                    // and returns the 404 tuple; the using declaration disposes the content when
                    // the method exits.
                    using var fileContent = new StreamContent(File.OpenRead(filePath));
                    
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
                    // The part is named "file" and carries the original file name, which is how
                    // the upload is labelled in the form.
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = "file",
                        FileName = fileName,
                    };
                    // A fresh GUID serves as the multipart boundary, making it unlikely to occur
                    // inside the field values or the file bytes.
                    var boundary = Guid.NewGuid();
                    var multiPartContent = new MultipartFormDataContent(boundary.ToString());

                    foreach (var dataItem in formData)
                    {
                        multiPartContent.Add(new StringContent(dataItem.Value), dataItem.Key);
                    }

                    // Added after the loop, so the file is the last part of the body.
                    multiPartContent.Add(fileContent);

                    // This client is created per call with the timeout taken from
                    // DeepSoundApi.timeoutMinutes, instead of coming from DeepSoundApi.GetClient
                    // as in the other two methods.
                    var client = new HttpClient
                    {
                        Timeout = TimeSpan.FromMinutes(DeepSoundApi.timeoutMinutes),
                    };

                    var request = new HttpRequestMessage
                    {
                        RequestUri = new Uri(InitializeDeepSound.ApiEndpoints.ApiUrlPostData),
                        Method = HttpMethod.Post,
                        Content = multiPartContent
                    };
                    // Asks for a JSON reply, which the parsing below expects.
                    request.Headers.Add("Accept", new[] { "application/json" });

                    var response = await DeepSoundApi.SendWithRetry(client.SendAsync(request), 4);
                    var responseString = await response.Content.ReadAsStringAsync();

                    // An empty body is reported as 404 before parsing, and the result is just
                    // "NotFound" because the appended string is empty.
                    if (string.IsNullOrEmpty(responseString))
                    {
                        return (404, nameof(HttpStatusCode.NotFound) + responseString);
                    }

                    var dataText = JObject.Parse(responseString)["data"]?.ToString();
                    // The upload counts as successful only when "data" is exactly "200 Ok"; the
                    // reply is then read as a MessageDataObject rather than the MessageObject used
                    // by the other two methods.
                    if (dataText == "200 Ok")
                    {
                        var dataSend = JsonConvert.DeserializeObject<MessageDataObject>(responseString);
                        return (200, dataSend);
                    }
                    else
                    {
                        var dataSend = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                        return (400, dataSend);
                    }
                }
                catch (Exception e)
                {
                    // Logs the exception with the method and class names before turning it into
                    // the 404 tuple.
                    RetryState.LogException(e, nameof(AddPostFile), nameof(Common), 872);
                    return (404, nameof(HttpStatusCode.NotFound) + e.Message);
                }
            }
            
            /// <summary>
            /// Request AddMoneyToWallet
            /// </summary>
            public static async Task<(int respondCode, object result)> AddMoneyToWallet(string json, string type)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.DoGetSystemCacheString()));
                    }

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text)));
                    }

                    // The caller's JSON is sent unchanged as the "request" field alongside "type";
                    // neither value is checked here.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("device_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("request", json),
                        new KeyValuePair<string, string>("type", type),
                    });

                    HttpClient client = DeepSoundApi.GetClient();
                    var response = await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.ApiAdMoneyToWallet, formContent), 4);
                    var responseString = await response.Content.ReadAsStringAsync();

                    var dataText = JObject.Parse(responseString)["data"]?.ToString();
                    // Only the literal "success" in "data" maps to 200; any other value, or a
                    // missing "data" field, gives 400 with an ErrorObject.
                    if (dataText == "success")
                    {
                        var dataSend = JsonConvert.DeserializeObject<MessageObject>(responseString);
                        return (200, dataSend);
                    }
                    else
                    {
                        var dataSend = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                        return (400, dataSend);
                    }
                }
                catch (Exception e)
                {
                    // Logs the exception with the method and class names, then returns the 404
                    // tuple whose result string starts with "NotFound".
                    RetryState.LogException(e, nameof(AddMoneyToWallet), nameof(Common), 701);
                    return (404, nameof(HttpStatusCode.NotFound) + e.Message);
                }
            }
        }
    }
}
