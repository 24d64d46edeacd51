/*
 * Sends sign-in and user-data requests as URL-encoded form posts and turns each JSON reply into a
 * status code paired with a parsed object or an error message. User.LoginAsync posts to the app's
 * own login endpoint. The BriteRio methods post to a website URL with an application key, and
 * SetClientBriteRio must store both in shared static fields before any of those requests can
 * succeed. Every request method catches all exceptions, logs them through RetryState.LogException
 * and returns 404 with a localized prefix plus the exception text, so callers branch on the first
 * tuple item instead of catching. GetAccessToken then packs a fetched user-data object into a
 * Base64 string of its JSON.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.BriteRio;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Exception = System.Exception;

namespace DeepSoundClient.Requests
{
    /// <summary>
    /// #StaticRequests_Async
    /// </summary>
    public static partial class RequestsAsync
    { 
        
        public static partial class User
        {
            /// <summary>
            /// Sign in to your account
            /// </summary>
            public static async Task<(int apiStatus, object respond)> LoginAsync(string username, string password)
            { 
                try
                {
                    // Sign-in is refused before any network call when PurchaseState.IsPurchased is
                    // false; the thrown text is caught below and comes back as a 404 result.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_AllowInternet));

                    // A null or empty result from GetKey on the encoded key aborts the request
                    // with the authentication error, again ending in the 404 path.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_AUTHENTICATION));

                    
                    // Current.AccessToken goes out as manual_auth next to the key from
                    // GetAccessKey and the user's credentials.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("manual_auth", Current.AccessToken),
                        new KeyValuePair<string, string>("api_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("password", password),
                    });
                     

                    // SendWithRetry is given a factory so each attempt calls PostAsync anew; this
                    // call passes 4 as its second argument.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Login, formContent), 4);
                    var data = await response.Content.ReadAsStringAsync();

                    // Success here rests only on a non-null access_token field; any other JSON
                    // goes to the ErrorObject branch, and a non-JSON body makes Parse throw into
                    // the 404 catch.
                    if (JObject.Parse(data)["access_token"]?.ToString() != null)
                    {
                        // The body is parsed a second time into MessageDataObject; the 200 is set
                        // by this method, not taken from the HTTP status.
                        var result = JsonConvert.DeserializeObject<MessageDataObject>(data);
                        return (200, result);
                    }
                    else
                    {
                        // A reply without a token is returned as 400 with the body read as
                        // ErrorObject.
                        var result = JsonConvert.DeserializeObject<ErrorObject>(data);
                        return (400, result);
                    } 
                }
                catch (Exception e)
                {
                    // Unlike the BriteRio methods, this log call passes a source tag with the
                    // exception.
                    RetryState.LogException(e,"DeepSoundClient.LoginAsync");
                    return (404, Application.Context.GetText(Resource.String.Lbl_Error_request) + e.Message);
                }
            }
             
        }

      
        #region BriteRio

        public static partial class BriteRio
        {
            /// <summary>
            /// These start out null, so any request made before SetClientBriteRio fails its empty
            /// checks and returns 404.
            /// </summary>
            private static string websiteUrl;
            private static string apiKey;

            private static string WebsiteUrl
            {
                get { return websiteUrl; }
                set { websiteUrl = value; }
            }

            private static string ApiKey
            {
                get { return apiKey; }
                set { apiKey = value; }
            }

            /// <summary>
            /// Both values must be non-empty. They are stored in static fields shared by every
            /// BriteRio call, so the last call wins, and each request checks them again before
            /// posting.
            /// </summary>
            public static void SetClientBriteRio(string website, string key)
            {
                // The website is checked first, so when both arguments are empty the
                // authentication message is thrown and nothing is stored.
                if (string.IsNullOrEmpty(website))
                    throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_AUTHENTICATION));

                if (string.IsNullOrEmpty(key))
                    throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_is_empty_API_KEY));

                // Both fields are written only after both checks pass, so a rejected call leaves
                // the earlier pair in place.
                WebsiteUrl = website;
                ApiKey = key;
            }

            /// <summary>
            /// Sign in to your account
            /// </summary>
            public static async Task<(int apiStatus, object respond)> BriteRioTwoFactorAsync(string userId, string code)
            {
                try
                {
                    // These guards throw into the method's own catch, so a missing setup reaches
                    // the caller as a 404 tuple, not an exception.
                    if (string.IsNullOrEmpty(WebsiteUrl))
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_AUTHENTICATION));

                    if (string.IsNullOrEmpty(ApiKey))
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_is_empty_API_KEY));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                            new KeyValuePair<string, string>("application_id", ApiKey),
                            new KeyValuePair<string, string>("code", code),
                            new KeyValuePair<string, string>("user_id", userId),
                        });

                    // This post is sent once, without SendWithRetry, to WebsiteUrl joined with the
                    // Get_Login request path; ConfigureAwait(false) lets the continuations run off
                    // the caller's context.
                    var response = await DeepSoundApi.GetClient().PostAsync(WebsiteUrl + InitializeDeepSound.Get_api_request(InitializeDeepSound.API_Requests.Get_Login), formContent).ConfigureAwait(false);
                    var data = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    // Only a top-level code of "200" enters the success checks; any other or
                    // missing code falls through to the BriteRioErrorObject result at the end.
                    if (JObject.Parse(data)["code"]?.ToString() == "200")
                    {
                        // The purchase check runs only after a code 200 reply, so the request has
                        // already been sent when it throws.
                        if (!RetryState.PurchaseState.IsPurchased)
                            throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_AllowInternet));
                         
                        string status;

                        // If api_status cannot be read, status becomes empty and the reply is
                        // handled as a BriteRioAuthObject.
                        try
                        {
                            status = JObject.Parse(data)["api_status"]?.ToString();
                        }
                        catch (Exception e)
                        {
                            RetryState.LogException(e);
                            status = "";
                        }

                        // A "400" api_status inside a code "200" reply is parsed as a message
                        // object, and its own Status must be "200" to count as success. A failure
                        // returns 400, as in GetAuthBriteRioAsync.
                        if (status == "400")
                        {
                            var result = JsonConvert.DeserializeObject<BriteRioAuthMessageObject>(data);

                            if (result.Status != "200")
                                return (400, JsonConvert.DeserializeObject<BriteRioErrorObject>(data)); 

                            return (200, result);
                        }
                        // Example: code "200" with api_status "200" lands here; Status is compared
                        // as a number, and if it is not 200 the method falls through and returns
                        // the same body as a 400 error object.
                        var respond = JsonConvert.DeserializeObject<BriteRioAuthObject>(data);
                        if (respond.Status == 200) return (200, respond);
                    }

                    // Reached for replies whose code is not "200" and for auth objects whose
                    // Status is not 200.
                    var error = JsonConvert.DeserializeObject<BriteRioErrorObject>(data);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, Application.Context.GetText(Resource.String.Lbl_Error_request) + e.Message);
                }
            }

            /// <summary>
            /// Posts username, password and timezone with the stored application key to WebsiteUrl
            /// plus the AuthBriteRio endpoint and sorts the reply as BriteRioTwoFactorAsync does:
            /// 200 with an auth or message object, 400 with an error object, or 404 with a message
            /// on any exception.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetAuthBriteRioAsync(string username, string password, string timezone)
            {
                try
                {
                    if (string.IsNullOrEmpty(WebsiteUrl))
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_AUTHENTICATION));

                    if (string.IsNullOrEmpty(ApiKey))
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_is_empty_API_KEY));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                            new KeyValuePair<string, string>("application_id", ApiKey),
                            new KeyValuePair<string, string>("timezone", timezone),
                            new KeyValuePair<string, string>("username", username),
                            new KeyValuePair<string, string>("password", password),
                        });

                    // Unlike the two-factor call, this post goes through SendWithRetry, and no
                    // ConfigureAwait is used, so the awaits resume on the caller's context.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(WebsiteUrl + InitializeDeepSound.ApiEndpoints.AuthBriteRio, formContent), 4);
                    var data = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(data)["code"]?.ToString() == "200")
                    {
                        // As in the two-factor call, this purchase check follows a code 200 reply
                        // and throws into the 404 catch.
                        if (!RetryState.PurchaseState.IsPurchased)
                            throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_AllowInternet));

                        string status;
                       
                        try
                        {
                            // The body is parsed again here; a failure only logs and leaves status
                            // empty, which selects the BriteRioAuthObject path.
                            status = JObject.Parse(data)["api_status"]?.ToString();
                        }
                        catch (Exception e)
                        {
                            RetryState.LogException(e);
                            status = "";
                        }

                        // Same message-reply path as the two-factor call: a non-"200" Status is
                        // returned as 400.
                        if (status == "400")
                        {
                            var result = JsonConvert.DeserializeObject<BriteRioAuthMessageObject>(data);

                            if (result.Status != "200")
                                return (400, JsonConvert.DeserializeObject<BriteRioErrorObject>(data));

                            return (200, result);
                        }
                        var respond = JsonConvert.DeserializeObject<BriteRioAuthObject>(data);
                        if (respond.Status == 200) return (200, respond);
                    }

                    // Covers non-"200" codes and auth objects whose numeric Status is not 200.
                    var error = JsonConvert.DeserializeObject<BriteRioErrorObject>(data);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, Application.Context.GetText(Resource.String.Lbl_Error_request) + e.Message);
                }
            }

            /// <summary>
            /// Gets the user data based off the user id / username. If no ID or username is provided, the current authenticated user will be returned. Requires user authentication token in POST.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetUserDataBriteRioAsync(string userId, string accessToken , string fetch = "user_data")
            {
                try
                {
                    if (string.IsNullOrEmpty(WebsiteUrl))
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_AUTHENTICATION));

                    if (string.IsNullOrEmpty(ApiKey))
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_is_empty_API_KEY));

                    // fetch defaults to "user_data"; userId and accessToken are sent exactly as
                    // given, with no empty checks.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("application_id", ApiKey),
                        new KeyValuePair<string, string>("access_token", accessToken),
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("fetch", fetch),
                    });


                    // Sent once without retry, to WebsiteUrl joined with the Get_data request
                    // path.
                    var response = await DeepSoundApi.GetClient().PostAsync(WebsiteUrl + InitializeDeepSound.Get_api_request(InitializeDeepSound.API_Requests.Get_data), formContent).ConfigureAwait(false);
                    var data = await response.Content.ReadAsStringAsync().ConfigureAwait(false); 
                    // There is no code or status check: any body that deserializes returns 200,
                    // and only a throw from posting, reading or parsing gives 404.
                    var result = JsonConvert.DeserializeObject<DeepSoundClient.Classes.BriteRio.BriteRioUserDataObject>(data); 
                    return (200, result);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, Application.Context.GetText(Resource.String.Lbl_Error_request) + e.Message);
                }
            }

            /// <summary>
            /// Replaces the Family, Followers, Following, JoinedGroups and LikedPages lists on the
            /// passed object with empty lists, then returns the object's JSON as Base64. The
            /// caller's own object is changed, so those lists are gone from it after the call. A
            /// null argument or any exception gives an empty string.
            /// </summary>
            public static string GetAccessToken(DeepSoundClient.Classes.BriteRio.BriteRioUserDataObject dataObject)
            {
                try
                {
                    if (dataObject != null)
                    {
                        dataObject.Family = new List<DeepSoundClient.Classes.BriteRio.FamilyObject>();
                        dataObject.Followers = new List<DeepSoundClient.Classes.BriteRio.UserDataObject>();
                        dataObject.Following = new List<DeepSoundClient.Classes.BriteRio.UserDataObject>();
                        dataObject.JoinedGroups = new List<DeepSoundClient.Classes.BriteRio.GroupClass>();
                        dataObject.LikedPages = new List<DeepSoundClient.Classes.BriteRio.PageClass>();
                          
                        return EncodeBase64(JsonConvert.SerializeObject(dataObject));
                    }
                    return "";
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return "";
                }
            }
            
            /// <summary>
            /// Encodes the text's UTF-8 bytes as standard Base64; for example "ab" becomes "YWI=".
            /// </summary>
            internal static string EncodeBase64(string plainText) 
            {  
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
            }
        }
         
        #endregion
    }
}
