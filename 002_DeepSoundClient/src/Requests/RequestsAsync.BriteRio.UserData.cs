using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DeepSound.Networking;
using DeepSoundClient.Classes.BriteRio;
using Newtonsoft.Json;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class BriteRio
        {
            //########## Start Authentication ######################

            /// <summary>
            /// Fetch the data of a user account by using BriteRio app API
            /// </summary>
            /// <param name="fetch"></param>
            /// <param name="userId"></param>
            /// <param name="accessToken"></param>
            /// <returns></returns>
            public static async Task<(int respondCode, Object respond)> GetUserData(string fetch, string userId, string accessToken)
            {
                // Every failure, including the configuration checks below, ends in the catch, so
                // callers always get a tuple and never an exception.
                try
                {
                    // Both checks run before any request is built, so a missing setting costs no
                    // network call.
                    if (string.IsNullOrEmpty(WebsiteUrl))
                        throw new Exception("ApiUrl Not found");

                    if (string.IsNullOrEmpty(ApiKey))
                        throw new Exception("AccessToken Not found");

                    // The app key travels in the form body, while the user's access token is
                    // appended to the endpoint path.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", ApiKey),
                        new KeyValuePair<string, string>("fetch", fetch),
                        new KeyValuePair<string, string>("user_id", userId),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(WebsiteUrl + InitializeDeepSound.ApiEndpoints.GetUserData + accessToken, formContent), 4);
                    var respondBody = await response.Content.ReadAsStringAsync();

                    // The body is parsed as the success shape first; an empty body gives null, and
                    // reading Status then throws into the catch.
                    var data = JsonConvert.DeserializeObject<BriteRioUserDataObject>(respondBody);
                    if (data.Status == 200)
                    {
                        return (200, data);
                    }

                    // The same body is parsed again; an API error comes back as 400 with a
                    // BriteRioErrorObject.
                    var error = JsonConvert.DeserializeObject<BriteRioErrorObject>(respondBody);
                    return (400, error);
                }
                catch (Exception e)
                {
                    // Here respond is a string; otherwise it is a BriteRioUserDataObject or
                    // BriteRioErrorObject, so callers must check its type.
                    return (404, "Error: " + e.Message);
                }
            }

            /// <summary>
            /// Login to the user account by username and password 
            /// </summary>
            /// <param name="username"></param>
            /// <param name="password">Password</param>
            /// <returns></returns>
            public static async Task<(int respondCode, Object respond)> Authentication(string username, string password)
            {
                try
                {
                    if (string.IsNullOrEmpty(WebsiteUrl))
                        throw new Exception("ApiUrl Not found");

                    if (string.IsNullOrEmpty(ApiKey))
                        throw new Exception("AccessToken Not found");

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", ApiKey),
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("password", password),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(WebsiteUrl + InitializeDeepSound.ApiEndpoints.Auth, formContent), 4);
                    var respondBody = await response.Content.ReadAsStringAsync();

                    // A missing api_status leaves Status at 0, which counts as failure.
                    var data = JsonConvert.DeserializeObject<BriteRioAuthObject>(respondBody);
                    if (data.Status == 200)
                    {
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<BriteRioErrorObject>(respondBody);
                    // API errors and exceptions both return 404 here; only the type of respond
                    // (BriteRioErrorObject or string) tells them apart.
                    return (404, error);
                }
                catch (Exception e)
                {
                    return (404, "Error: " + e.Message);
                }
            }

            //########## End Authentication ######################
        }
    }
}
