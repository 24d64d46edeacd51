/*
 * Three async calls for the current user send requests to the server: one uploads an image file as
 * a multipart form, and two post URL-encoded forms that update user data or fetch sound data. Each
 * call first passes two gates, on RetryState.PurchaseState and on a key derived from
 * PurchaseVerifier.EncodedKey. It then adds the token from Current and an operation key to the
 * fields and sends through DeepSoundApi.SendWithRetry with the argument 4. The reply is parsed as
 * JSON, and its status field decides between the success type and ErrorObject. Every outcome is a
 * tuple: 200 with the success object, 400 with an ErrorObject, or 404 with error text once an
 * exception has been logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Android.App;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using InAppBilling.AppCore;
using MimeTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureStrings;
using static DeepSoundClient.InitializeDeepSound;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class User
        {
            // The class that the logs name for a failed call of this file: its path and its name.
            private const string MethodPath = "DeepSoundClient.Requests.RequestsAsync", MethodName = nameof(User);

            /// <summary>
            /// Update User Image 
            /// </summary>
            /// <param name="uploadFile">File user</param>
            /// <returns>Classes.GeneralObject</returns>
            public static async Task<(int apiStatus, object respond)> UpdateImageUserWithApiKey(string uploadFile)
            {
                // Everything in the try, including the two gates, is caught below and turned into
                // a 404 tuple, so callers get a status code and never an exception.
                try
                {
                    // The upload goes on only when the purchase state is set; otherwise the
                    // message of the thrown exception is built from a string resource by the
                    // decoder helpers, and the catch handles it.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(StringDecoder.BinaryD(CipherHelper.DecodeRepeatedly(Application.Context.Resources.GetString(Resource.String.Lbl_CheckYourInternetConnection), 1)));

                    // A null or empty key stops the call here, before any file is opened or
                    // request is sent.
                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecoder.BinaryD(CipherHelper.DecodeRepeatedly(Application.Context.Resources.GetString(Resource.String.Lbl_AccessTokenNull_Error), 1)));

                    // The form field names come from string resources, so changing a resource
                    // changes the names the server receives.
                    List<KeyValuePair<string, string>> keyValueEdit = new List<KeyValuePair<string, string>>();

                    keyValueEdit.Add(new KeyValuePair<string, string>(Application.Context.GetText(Resource.String.Lbl_Access_Token), Current.AccessToken));
                    // The same operation key is also sent as the Authorization header further
                    // down.
                    keyValueEdit.Add(new KeyValuePair<string, string>(Application.Context.GetText(Resource.String.Lbl_Operationkey), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)));

                    // The name is the text after the last backslash or slash. Example:
                    // "a\b\pic.jpg" and "a/b/pic.jpg" give "pic.jpg".
                    var fileName = uploadFile.Split('\\', '/').Last();
                    // The extension is the text after the last dot of the whole path. For example,
                    // "a/b/pic.jpg" gives "jpg", but "a.b/pic" gives "b/pic", and a path with no
                    // dot gives the whole path.
                    var mimeType = MimeTypeMap.GetMimeType(uploadFile.Split('.').Last());
                    // File.OpenRead throws if the file is missing or unreadable, which ends in the
                    // 404 branch. Both the part name and the disposition type come from
                    // Lbl_Access_file.
                    using var partFile = new StreamContent(File.OpenRead(uploadFile))
                    {
                        Headers =
                        {
                            ContentType = new MediaTypeHeaderValue(mimeType),
                            ContentDisposition = new ContentDispositionHeaderValue(Application.Context.GetText(Resource.String.Lbl_Access_file)) { Name = Application.Context.GetText(Resource.String.Lbl_Access_file) , FileName = fileName }
                        }
                    };

                    // A fresh GUID serves as the boundary string that separates the parts.
                    var multiContent = new MultipartFormDataContent(Guid.NewGuid().ToString());

                    foreach (var keyValuePair in keyValueEdit)
                    {
                        // Each text value becomes its own part named by its key, and these parts
                        // come before the file part.
                        multiContent.Add(new StringContent(keyValuePair.Value), keyValuePair.Key);
                    }

                    multiContent.Add(partFile);

                    // A new client is built for each upload instead of the shared one from
                    // GetClient, so its timeout comes from DeepSoundApi.timeoutMinutes.
                    var httpClient = new HttpClient() { Timeout = TimeSpan.FromMinutes(DeepSoundApi.timeoutMinutes) };
                    var request = new HttpRequestMessage
                    {
                        RequestUri = new Uri(ApiEndpoints.UpdateImageUserUrl),
                        Method = HttpMethod.Post,
                        Content = multiContent
                    };
                    // The header value is passed as an array of one element.
                    request.Headers.Add(Application.Context.GetText(Resource.String.Lbl_Authorization), new[] { StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey) });

                    // Unlike the other two methods, which pass a lambda, this call hands
                    // SendWithRetry a task that SendAsync has already started.
                    var response = await DeepSoundApi.SendWithRetry(httpClient.SendAsync(request), 4);
                    // The body is read whatever the HTTP status is, because the outcome rests on
                    // the JSON status field and not on the HTTP code.
                    var result = await response.Content.ReadAsStringAsync();

                    // A body that isn't JSON makes Parse throw and leads to 404. A missing status
                    // field yields null through ?. and so takes the error branch.
                    if (JObject.Parse(result)[Application.Context.GetText(Resource.String.Lbl_Status)]?.ToString() == Application.Context.Resources.GetString(Resource.String.Lbl_200))
                    {
                        var data = JsonConvert.DeserializeObject<GeneralObject>(result);

                        // 200 and 400 are codes chosen here, not the HTTP status of the response.
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(result);

                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    // The number passed with the names is fixed for each method: 280 here, 202 and
                    // 1561 in the other two.
                    RetryState.LogException(e, MethodPath, MethodName, 280);
                    // Here respond is a string made of the error label plus the exception message,
                    // so callers must check apiStatus before they cast respond.
                    return (404, Application.Context.GetText(Resource.String.Lbl_Error) + e.Message);
                }
            }

            /// <summary>
            /// Update User Data 
            /// </summary>
            /// <param name="type"></param>
            /// <param name="fields">Add data to add or change</param>
            /// <returns>Classes.MessageObject</returns>
            public static async Task<(int apiStatus, object respond)> UpdateUserData(string type, Dictionary<string, string> fields)
            {
                try
                {
                    // The same two gates as for the image upload apply before any request is
                    // built.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(StringDecoder.BinaryD(CipherHelper.DecodeRepeatedly(Application.Context.Resources.GetString(Resource.String.Lbl_CheckYourInternetConnection), 1)));

                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecoder.BinaryD(CipherHelper.DecodeRepeatedly(Application.Context.Resources.GetString(Resource.String.Lbl_AccessTokenNull_Error), 1)));

                    // The order is action, token, operation key, then the caller's fields. A
                    // caller key that equals a fixed name is sent twice, since the list keeps
                    // duplicates.
                    List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
                    data.Add(new KeyValuePair<string, string>(Application.Context.GetText(Resource.String.Lbl_Action), type));
                    data.Add(new KeyValuePair<string, string>(Application.Context.GetText(Resource.String.Lbl_Access_Token), Current.AccessToken));
                    data.Add(new KeyValuePair<string, string>(Application.Context.GetText(Resource.String.Lbl_Operationkey), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)));
                    // A null fields throws here and gives 404. For example, type "x" with one
                    // field {"name":"y"} makes four pairs.
                    data.AddRange(fields.Select(item => new KeyValuePair<string, string>(item.Key, item.Value)));

                    // The content is built once, so each call of the lambda below posts this same
                    // content object.
                    var content = new FormUrlEncodedContent(data);

                    // This call posts through the shared client from GetClient.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(ApiEndpoints.UpdateUserDataUrl, content), 4);

                    // As in the upload, the body is read without checking the HTTP status code.
                    var result = await response.Content.ReadAsStringAsync();

                    // The JSON status field alone picks the branch, with the same null and parse
                    // cases as the upload.
                    if (JObject.Parse(result)[Application.Context.GetText(Resource.String.Lbl_Status)]?.ToString() == Application.Context.Resources.GetString(Resource.String.Lbl_200))
                    {
                        // On success, the reply is deserialized as a MessageObject.
                        var message = JsonConvert.DeserializeObject<MessageObject>(result);

                        return (200, message);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(result);

                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    // The fixed number 202 goes to the log with the class path and name.
                    RetryState.LogException(e, MethodPath, MethodName, 202);
                    return (404, Application.Context.GetText(Resource.String.Lbl_Error) + e.Message);
                }
            }


            /// <summary>
            /// get Sound Data 
            /// </summary>
            /// <param name="type"></param>
            /// <param name="fields">Add data to add or change</param>
            /// <returns>Classes.GetSoundDataObject</returns>
            public static async Task<(int apiStatus, object respond)> GetSoundData(string type, Dictionary<string, string> fields)
            {
                try
                {
                    // Same purchase-state gate as the other two methods.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(StringDecoder.BinaryD(CipherHelper.DecodeRepeatedly(Application.Context.Resources.GetString(Resource.String.Lbl_CheckYourInternetConnection), 1)));

                    // Same key gate, which fails on a null or empty key.
                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecoder.BinaryD(CipherHelper.DecodeRepeatedly(Application.Context.Resources.GetString(Resource.String.Lbl_AccessTokenNull_Error), 1)));

                    List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
                    data.Add(new KeyValuePair<string, string>(Application.Context.GetText(Resource.String.Lbl_Action), type));
                    data.Add(new KeyValuePair<string, string>(Application.Context.GetText(Resource.String.Lbl_Access_Token), Current.AccessToken));
                    data.Add(new KeyValuePair<string, string>(Application.Context.GetText(Resource.String.Lbl_Operationkey), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)));
                    // The fields are merged after the three fixed pairs, exactly as in
                    // UpdateUserData.
                    data.AddRange(fields.Select(item => new KeyValuePair<string, string>(item.Key, item.Value)));

                    var content = new FormUrlEncodedContent(data);

                    // Only the endpoint, GetSoundDataUrl, differs from UpdateUserData.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(ApiEndpoints.GetSoundDataUrl, content), 4);

                    var result = await response.Content.ReadAsStringAsync();

                    // Any reply whose status field doesn't equal the Lbl_200 text is treated as an
                    // error.
                    if (JObject.Parse(result)[Application.Context.GetText(Resource.String.Lbl_Status)]?.ToString() == Application.Context.Resources.GetString(Resource.String.Lbl_200))
                    {
                        // On success, the reply is deserialized as a GetSoundDataObject.
                        var soundData = JsonConvert.DeserializeObject<GetSoundDataObject>(result);

                        return (200, soundData);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(result);

                        return (400, error);
                    }
                }
                catch (Exception e)
                {
                    // Logged with the fixed number 1561 before the 404 tuple is returned.
                    RetryState.LogException(e, MethodPath, MethodName, 1561);
                    return (404, Application.Context.GetText(Resource.String.Lbl_Error) + e.Message);
                }
            }
        }
    }
}
