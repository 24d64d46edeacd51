/*
 * Wraps the user-related server endpoints: account deletion, password change, profile and general
 * settings updates, avatar and cover uploads, block and follow actions, profile lookup, genres,
 * paged lists, membership upgrade and member listings. Every method follows one pattern. It checks
 * its guards, builds form fields with the api key, posts through DeepSoundApi.SendWithRetry with a
 * count of 4, reads the body as JSON and picks a result type by api_status. Results come back as
 * an (apiStatus, respond) tuple: a typed object on 200, an ErrorObject otherwise, or an error
 * string when anything throws. Only ProfileAsync skips the purchase-state guard and sends no
 * access token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using InAppBilling.AppCore;
using MimeTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using File = System.IO.File;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class User
        {
            //==============================================  Account Setting Tab  ==============================================

            public static async Task<(int apiStatus, object respond)> DeleteAccountAsync(string userId, string password)
            {
                // Posts user_id and password as URL-encoded form fields to the delete endpoint.
                // Both the success and the failure reply are read as ErrorObject, so the tuple's
                // status code is the only thing that tells them apart.
                try
                {
                    // This check runs before any other work. When it fails, no request is sent and
                    // the thrown message reaches the catch below as a NotFound404 result.
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Access Token not found for current user!"));
                    }

                    // A null or empty result from GetKey stops the call the same way. The check
                    // uses GetKey, but the value actually sent as "api" comes from GetAccessKey on
                    // the same EncodedKey.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api not found for current api system!"));
                    }

                    var postData = new List<KeyValuePair<string, string>>
                     {
                         new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                         new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                         new KeyValuePair<string, string>("user_id", userId),
                         new KeyValuePair<string, string>("password", password)
                     };

                    // The FormUrlEncodedContent is built inside the lambda, so each call of the
                    // lambda by SendWithRetry gets a new body object.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteAccountApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // For a body of {"api_status":200,...} the token's text is "200" and the
                    // success branch runs. {"api_status":400} or a body without that property goes
                    // to the error branch.
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is logged through RetryState and written to debug output
                    // before being flattened into a string, so callers see only its message.
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  Privacy Setting Tab  ==============================================

            public static async Task<(int apiStatus, object respond)> ChangePasswordAsync(string userId, string currentPassword, string newPassword, string confirmNewPassword)
            {
                // Sends the current, new and confirm values exactly as given. Nothing here
                // compares new with confirm, so any mismatch is reported only through the server's
                // reply.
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

                    // The field names current, new and confirm are sent alongside user_id.
                    // Renaming them changes what the server receives.
                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("current", currentPassword),
                    new KeyValuePair<string, string>("new", newPassword),
                    new KeyValuePair<string, string>("confirm", confirmNewPassword),
                };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ChangePasswordApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        // A successful reply is read as PasswordObject, unlike the delete call,
                        // which reuses ErrorObject for success.
                        var dataObject = JsonConvert.DeserializeObject<PasswordObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Builds the body from a base of access_token, api and user_id, then adds entries from
            /// settings by count. Exactly one entry can add only a username, and ten or more
            /// entries add the accepted profile keys. Counts of 0 and 2 to 9 add nothing from
            /// settings and post only the base fields.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> UpdateProfileAsync(string userId, Dictionary<string, string> settings)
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

                    // The body is a Dictionary, so Add would throw on a key already present.
                    // Neither filter below admits access_token, api or user_id, so settings cannot
                    // collide with the base fields.
                    var postData = new Dictionary<string, string>
                     {
                        { "access_token", Current.AccessToken! },
                        { "api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)! },
                        { "user_id", userId }
                     };

                    switch (settings.Count)
                    {
                        // With a single entry only the key "username" passes. {"username":"abc"}
                        // adds username=abc, while {"about":"x"} adds nothing.
                        case 1:
                            {
                                // The let clause looks the pair up again with First, which finds
                                // the same pair, so key equals item.Key. String.Equals here is
                                // case-sensitive, so "Username" would not match.
                                foreach (var item in from item in settings let key = settings.First(a => a.Equals(item)).Key where key.Equals("username") select item)
                                {
                                    postData.Add("username", item.Value);
                                }

                                break;
                            }
                        // Ten or more entries are needed for this branch. The nine accepted keys
                        // are username, about, gender, first_name, email, soundcloud, instagram,
                        // youtube and website, and any other key is dropped without notice.
                        case >= 10:
                            {
                                foreach (var item in from item in settings let key = settings.First(a => a.Equals(item)).Key where key.Equals("username") || key.Equals("about") || key.Equals("gender") || key.Equals("first_name") || key.Equals("email") || key.Equals("soundcloud") || key.Equals("instagram") || key.Equals("youtube") || key.Equals("website") select item)
                                {
                                    postData.Add(item.Key, item.Value);
                                }

                                break;
                            }
                    }

                    // Profile and general settings both post to UpdateUserDataApi. Only the set of
                    // fields added from settings differs.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpdateUserDataApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        // A successful update is read as GeneralObject, the same type the general,
                        // cover and avatar updates use.
                        var dataObject = JsonConvert.DeserializeObject<GeneralObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Adds notification and link settings from settings, keeping only the accepted keys.
            /// An empty dictionary falls through the switch and still posts the base fields.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> UpdateGeneralAsync(string userId, Dictionary<string, string> settings)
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

                    var postData = new Dictionary<string, string>
                     {
                        { "access_token", Current.AccessToken! },
                        { "api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)! },
                        { "user_id", userId }
                     };

                    switch (settings.Count)
                    {
                        // Unlike the profile update, one pattern case covers every count from 1
                        // upward, so a single accepted entry is enough to be sent.
                        case >= 1:
                            {
                                // The accepted keys are email_on_message, email_on_new_comment,
                                // email_on_get_liked, email_on_get_followed,
                                // email_on_liked_comment, facebook and latest_activity. Values
                                // pass through unchanged, so the caller chooses their format.
                                foreach (var item in from item in settings let key = settings.First(a => a.Equals(item)).Key where key.Equals("email_on_message") || key.Equals("email_on_new_comment") || key.Equals("email_on_get_liked") || key.Equals("email_on_get_followed") || key.Equals("email_on_liked_comment") || (key.Equals("facebook") || key.Equals("latest_activity")) select item)
                                {
                                    postData.Add(item.Key, item.Value);
                                }

                                break;
                            }
                    }

                    // Posts to the same UpdateUserDataApi endpoint as UpdateProfileAsync; the
                    // server tells the two apart only by the fields present.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpdateUserDataApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<GeneralObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Uploads an image file from path as the cover. The user_id field comes from
            /// UserDetails.UserId rather than from a parameter, so it is always the id currently
            /// held there.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> UpdateCoverAsync(string path)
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

                    // Each pair becomes its own named StringContent part, so the list order only
                    // sets the order of the text parts in the body.
                    var postData = new List<KeyValuePair<string, string>>
                     {
                         new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                         new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                         new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!)
                     };

                    // The file name is the text after the last backslash or slash.
                    var fileName = path.Split('\\', '/').Last();

                    // The text after the last dot is taken as the extension: "cover.jpg" gives
                    // "jpg".
                    var fileMimeType = MimeTypeMap.GetMimeType(path.Split('.').Last());

                    // File.OpenRead throws for a missing or unreadable path. The catch turns that
                    // into a NotFound404 result before any request is made.
                    using var fileContent = new StreamContent(File.OpenRead(path));

                    fileContent.Headers.ContentType = new MediaTypeHeaderValue(fileMimeType!);
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = "file",
                        FileName = fileName
                    };

                    // A new GUID gives each upload a unique multipart boundary.
                    var multipartContent = new MultipartFormDataContent(Guid.NewGuid().ToString());

                    foreach (var data in postData)
                    {
                        multipartContent.Add(new StringContent(data.Value), data.Key);
                    }

                    // The file part goes in last, after the text fields, under the form name
                    // "file" set in its Content-Disposition.
                    multipartContent.Add(fileContent);

                    // Posts to UpdateCoverUserApi. The same multipartContent instance is passed on
                    // every call of the lambda.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpdateCoverUserApi, multipartContent), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<GeneralObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Follows the same steps as the cover upload and differs only in posting to
            /// UpdateAvatarUserApi. A change to the multipart layout in one of the two belongs in
            /// the other as well.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> UpdateAvatarAsync(string path)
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

                    var postData = new List<KeyValuePair<string, string>>
                     {
                         new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                         new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                         new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!)
                     };

                    // For "/storage/pics/me.png" the file name sent in the part header is
                    // "me.png".
                    var fileName = path.Split('\\', '/').Last();

                    // The MIME lookup sees only the extension, so a file whose name does not match
                    // its contents is labelled by its name.
                    var fileMimeType = MimeTypeMap.GetMimeType(path.Split('.').Last());

                    // The stream is opened before the request is built. A bad path therefore fails
                    // here and is reported as NotFound404.
                    using var fileContent = new StreamContent(File.OpenRead(path));

                    fileContent.Headers.ContentType = new MediaTypeHeaderValue(fileMimeType!);
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = "file",
                        FileName = fileName
                    };

                    // A new GUID gives each avatar upload its own multipart boundary.
                    var multipartContent = new MultipartFormDataContent(Guid.NewGuid().ToString());

                    foreach (var data in postData)
                    {
                        multipartContent.Add(new StringContent(data.Value), data.Key);
                    }

                    multipartContent.Add(fileContent);

                    // The reply is handled exactly as in the cover upload: GeneralObject on 200,
                    // otherwise ErrorObject.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpdateAvatarUserApi, multipartContent), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<GeneralObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  Actions  ==============================================

            public static async Task<(int apiStatus, object respond)> BlockUnBlockUserAsync(string id, bool requestAction)
            {
                // requestAction true sends action=block and false sends action=unblock for the
                // user given by id. Both branches read the reply as ErrorObject, so only the
                // status code separates success from failure.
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

                    // The target user goes in the "id" field, not in "user_id" as in the settings
                    // calls.
                    var postData = new List<KeyValuePair<string, string>>
                     {
                         new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                         new KeyValuePair<string, string>("id", id),
                         new KeyValuePair<string, string>("action", requestAction ? "block" : "unblock"),
                         new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!)
                     };

                    // Each call of the lambda builds a fresh URL-encoded body for BlockUnBlockApi.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.BlockUnBlockApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Has the same shape as the block call, with action set to follow or unfollow and
            /// posted to FollowApi.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> FollowUnFollowUserAsync(string id, bool requestAction)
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

                    // id names the user to follow or unfollow. requestAction decides the verb, so
                    // the caller must pass the opposite of the current follow state to toggle it.
                    var postData = new List<KeyValuePair<string, string>>
                     {
                         new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                         new KeyValuePair<string, string>("id", id),
                         new KeyValuePair<string, string>("action", requestAction ? "follow" : "unfollow"),
                         new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!)
                     };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.FollowApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // A reply without api_status counts as a failure and is read as ErrorObject,
                    // the same type the success branch uses.
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  Profile  ==============================================

            public static async Task<(int apiStatus, object respond)> ProfileAsync(string userId, string fetch = "all")
            {
                // Fetches a user's data with only the api key. There is no purchase-state check
                // and no access token, so this call works without them. fetch defaults to "all"
                // and is passed through unchanged.
                try
                {
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api not found for current api system!"));
                    }

                    // Only api, user_id and fetch are sent, which keeps this request independent
                    // of Current.AccessToken.
                    var postData = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("fetch", fetch)
                    };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetUserDataApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        // A successful reply is read as UserDataObject. Which parts are filled
                        // depends on the fetch value the server received.
                        var dataObject = JsonConvert.DeserializeObject<UserDataObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  Get Genres  ==============================================

            public static async Task<(int apiStatus, object respond)> GenresAsync()
            {
                // Sends only the token and the key. A successful reply is read as GenresObject.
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

                    var postData = new List<KeyValuePair<string, string>>
                          {
                                new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                                new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!)
                          };

                    // Posts to GenresApi with a new URL-encoded body on each call of the lambda.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GenresApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<GenresObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  Followers  ==============================================

            public static async Task<(int apiStatus, object respond)> GetFollowingAsync(string id, string limit = "15", string offset = "0")
            {
                // GetFollowersApi serves several lists, chosen by the type field; here
                // type=following. limit and offset are strings passed as given, defaulting to "15"
                // and "0", so the second page with the default size uses offset "15".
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

                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("user_id", id),
                    new KeyValuePair<string, string>("type","following"),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset)
                };

                    // The following, followers, blocked and favourites lists all post to this one
                    // endpoint and all read success as FollowersObject.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFollowersApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<FollowersObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }
            /// <summary>
            /// Requests the followers list for id by sending type=followers to the shared
            /// GetFollowersApi endpoint. Paging works as in GetFollowingAsync.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetFollowerAsync(string id, string limit = "15", string offset = "0")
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

                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("user_id", id),
                    new KeyValuePair<string, string>("type","followers"),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset)
                };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFollowersApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // The status check and result types match the following list, so callers can
                    // handle both replies with the same code.
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<FollowersObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Requests the blocked list for id with type=blocked. The reply is read as
            /// FollowersObject, like the follower lists.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetBlocksAsync(string id, string limit = "15", string offset = "0")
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

                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("user_id", id),
                    new KeyValuePair<string, string>("type","blocked"),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset)
                };

                    // Only the type value separates this call from the follower lists. A
                    // misspelled type is left to the server, which decides the reply.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFollowersApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<FollowersObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Requests the favourites list with type=favourites and reads the reply as
            /// FollowersObject. limit defaults to "15" and offset to "0".
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetFavoriteAsync(string id, string limit = "15", string offset = "0")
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

                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("user_id", id),
                    new KeyValuePair<string, string>("type","favourites"),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset)
                };

                    // Uses the same shared endpoint as the other typed lists.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFollowersApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<FollowersObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }
                    else
                    {
                        var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (ApiStatusCode.BadRequest400, errorDataObject!);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  Upgrade Membership  ==============================================

            public static async Task<(int apiStatus, object respond)> UpgradeMembershipAsync(string id)
            {
                // Sends action=upgrade for the given id to UpgradeMembershipApi. A successful
                // reply is read as UpgradeMembershipObject.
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

                    var postData = new List<KeyValuePair<string, string>>
                     {
                         new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                         new KeyValuePair<string, string>("id", id),
                         new KeyValuePair<string, string>("action", "upgrade"),
                         new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!)
                     };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpgradeMembershipApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // Without an else, any non-200 reply falls through to the ErrorObject return
                    // below.
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<UpgradeMembershipObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }

                    var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (ApiStatusCode.BadRequest400, errorDataObject!);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }


            //==============================================  Get Pro Members   ==============================================

            public static async Task<(int apiStatus, object respond)> GetProUserAsync()
            {
                // Sends only the token and the key to GetProUserApi. Success is read as
                // TopArtistsObject, the same type GetArtistsAsync returns.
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

                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!)
                };

                    // No paging fields are sent, so the server decides how many members come back.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetProUserApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<TopArtistsObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }

                    var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (ApiStatusCode.BadRequest400, errorDataObject!);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }


            //==============================================  Top Members   ==============================================

            public static async Task<(int apiStatus, object respond)> GetArtistsAsync(string limit = "15", string offset = "0")
            {
                // Lists users from GetUserApi with sort=top and type sent as the fixed string
                // "123". limit and offset default to "15" and "0".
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

                    // limit and offset are strings, so a caller paging through results must
                    // convert and add them itself: offset "0", then "15", then "30" with the
                    // default limit.
                    var postData = new List<KeyValuePair<string, string>>
                   {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                        new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                        new KeyValuePair<string, string>("sort", "top"),
                           new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                        new KeyValuePair<string, string>("type", "123")
                    };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetUserApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        // A successful reply is read as TopArtistsObject, the same type as the pro
                        // member list.
                        var dataObject = JsonConvert.DeserializeObject<TopArtistsObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }

                    var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (ApiStatusCode.BadRequest400, errorDataObject!);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  Recently Played  ==============================================

            public static async Task<(int apiStatus, object respond)> GetRecentlyPlayedAsync(string id, string limit = "15", string offset = "0")
            {
                // Requests the recently played entries for id through the shared GetFollowersApi
                // endpoint with type=activities. Success is read as RecentlyPlayedObject.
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

                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("user_id", id),
                    new KeyValuePair<string, string>("type", "activities"),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset)
                };

                    // Only the type value and the result type separate this call from the follower
                    // lists.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFollowersApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<RecentlyPlayedObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }

                    var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (ApiStatusCode.BadRequest400, errorDataObject!);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  Feed  ==============================================

            public static async Task<(int apiStatus, object respond)> GetFeedAsync(string id, string limit = "15", string offset = "0")
            {
                // Requests the posts of user id with type=posts on the shared endpoint. Success is
                // read as GetFeedObject.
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

                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("user_id", id),
                    new KeyValuePair<string, string>("type", "posts"),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset)
                };

                    // The status check treats a missing api_status as "400", so an unexpected body
                    // shape gives an ErrorObject, or a NotFound404 string if it is not JSON.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFollowersApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<GetFeedObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }

                    var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (ApiStatusCode.BadRequest400, errorDataObject!);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //=============  Newsfeed ==============================
            public static async Task<(int apiStatus, object respond)> GetNewsFeedAsync(string limit = "10", string offset = "0")
            {
                // Fetches the signed-in user's news feed from NewsFeedApi with type=getNewsFeed
                // and no user_id. The default limit is "10", unlike the "15" of the user feed, and
                // success shares GetFeedObject with GetFeedAsync.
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

                    // The feed owner is not named here, so the server has to take it from the
                    // access token.
                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("type", "getNewsFeed"),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset)
                };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.NewsFeedApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<GetFeedObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }

                    var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (ApiStatusCode.BadRequest400, errorDataObject!);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  Likes  ==============================================

            public static async Task<(int apiStatus, object respond)> GetLikedAsync(string id, string limit = "10", string offset = "0")
            {
                // Requests the items liked by user id with type=liked, using a default limit of
                // "10". Success is read as LikedObject.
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

                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("user_id", id),
                    new KeyValuePair<string, string>("type", "liked"),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset)
                };

                    // Uses the shared GetFollowersApi endpoint. The type field alone selects the
                    // liked list.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFollowersApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<LikedObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }

                    var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (ApiStatusCode.BadRequest400, errorDataObject!);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }

            //==============================================  My Purchases  ==============================================

            public static async Task<(int apiStatus, object respond)> GetMyPurchasesAsync(string id, string limit = "10", string offset = "0")
            {
                // Requests the purchases of user id with type=purchases on the shared endpoint.
                // Success reuses LikedObject, so both lists have the same reply shape.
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

                    var postData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken!),
                    new KeyValuePair<string, string>("api", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)!),
                    new KeyValuePair<string, string>("user_id", id),
                    new KeyValuePair<string, string>("type", "purchases"),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset)
                };

                    // A new body is built on each call of the lambda by SendWithRetry, with limit
                    // and offset as given.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFollowersApi, new FormUrlEncodedContent(postData)), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200") // Success
                    {
                        var dataObject = JsonConvert.DeserializeObject<LikedObject>(json);
                        return (ApiStatusCode.Ok200, dataObject!);
                    }

                    var errorDataObject = JsonConvert.DeserializeObject<ErrorObject>(json);
                    return (ApiStatusCode.BadRequest400, errorDataObject!);
                }
                catch (Exception exception)
                {
                    // As in every method here, the failure is logged and then returned as
                    // NotFound404 with "Error: " followed by the exception message.
                    RetryState.LogException(exception);
                    Debug.WriteLine(exception);
                    return (ApiStatusCode.NotFound404, "Error: " + exception.Message);
                }
            }


        }
    }
}
