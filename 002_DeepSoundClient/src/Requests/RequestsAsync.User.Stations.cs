/*
 * Wraps a set of user and station calls to the DeepSound server. Each call is a static async
 * method that returns a status code together with a response object. Every method posts a
 * form-encoded body, starting with the current access token, to the same Station endpoint, after
 * checking the shared purchase and licence state. A reply whose api_status reads "200" is
 * deserialized into that method's own result type, and any other JSON reply becomes an ErrorObject
 * with code 400. Exceptions, including those thrown by the licence checks, are logged through
 * RetryState and returned as 404 with their message, so callers switch on the code and cast the
 * response instead of catching.
 */
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Stations;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class User
    {
        //Get Recommended Station
        public static async Task<(int apiStatus, object respond)> GetRecommendedAsync(string id)
        {
            // When there is no connection, the method returns (400, null) before the try. Callers
            // must therefore allow a null response with status 400, which differs from a server
            // error, where the response is an ErrorObject.
            if (!Methods.CheckConnectivity())
                return (400, null);

            // Everything from the licence checks to deserialization runs inside this try, so any
            // throw ends as (404, message) after it is logged.
            try
            {
                // The purchase flag is read from the shared RetryState before any request is
                // built. When the flag is false, the text produced by Api.Error becomes the
                // exception message, and that message is what the caller receives with 404.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                // Because this rejects a null or empty LicenseResponse, the methods that pass it
                // to BinaryD never hand it an empty value.
                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // Only the token and the user id are sent in this request.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("user_id", id),
                });

                // Only the reply body is read. The HTTP status of the response is never checked,
                // so a failed request is judged only by whether its body is JSON with an
                // api_status of 200.
                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                // When the body is not JSON, both branches below are skipped and control falls
                // through past the try to the final (400, "Unknown error!").
                if (Json.IsJson(respond))
                {
                    // api_status is compared as text, so both a numeric 200 and the string "200"
                    // pass. A missing field gives null through ?. and goes to the error branch. A
                    // JSON body that is not an object makes JObject.Parse throw, and the catch
                    // turns that into 404.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // The body is parsed a second time here, this time into the typed result.
                        // The JObject above was used only to read the status.
                        var data = JsonConvert.DeserializeObject<RecommendedStationsObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        // An unsuccessful api_status is not treated as an exception. The same body
                        // is deserialized as ErrorObject and returned with 400, so callers tell
                        // server-side refusals (400) apart from local failures (404) by the code
                        // alone.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                // The exception is logged before returning, so the failure is recorded even though
                // the caller receives only its message text.
                RetryState.LogException(e);
                return (404, e.Message);
            }

            // This line is reached only when the reply body was not JSON. Every other path returns
            // earlier.
            return (400, "Unknown error!");
        }

        //Update Two-Factor
        public static async Task<(int apiStatus, object respond)> UpdateTwoFactorAsync(string userId, string twoFactor)
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            // As in GetRecommendedAsync, the licence gate and the request share one try, so a gate
            // failure and a network failure both reach the caller as 404.
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // Unlike GetRecommendedAsync, this body also carries the package name, the value
                // BinaryD produces from LicenseResponse, and the device id, alongside the user id
                // and the new two_factor value. twoFactor is sent exactly as given, with no
                // checking here.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("package", Android.App.Application.Context.PackageName),
                    new KeyValuePair<string, string>("code", InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.Api.LicenseResponse)),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("two_factor", twoFactor),
                });

                // The endpoint is the same one every other method here uses, so the form fields
                // are all that distinguish this request from the station and paging calls.
                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // On success, the result is returned as a MessageObject, the same result
                        // type that VerifyTwoFactorAsync uses.
                        var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        //Verify Two-Factor
        public static async Task<(int apiStatus, object respond)> VerifyTwoFactorAsync(string userId, string codeVerify)
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            try
            {
                // The licence gate runs before the form is built. BinaryD below is therefore
                // reached only when the purchase flag is true and LicenseResponse is non-empty.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // The fields match UpdateTwoFactorAsync except for the last pair. That pair is
                // named code_verify and carries codeVerify unchanged.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("package", Android.App.Application.Context.PackageName),
                    new KeyValuePair<string, string>("code", InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.Api.LicenseResponse)),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("code_verify", codeVerify),
                });

                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // A successful verification is returned as a MessageObject, so the caller
                        // reads the same result type for both two-factor calls.
                        var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        // A rejected verification arrives here as an ordinary 400 with the
                        // server's ErrorObject, not as an exception.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        //Get Activities
        public static async Task<(int apiStatus, object respond)> GetUserActivitiesAsync(string userId, string limit, string offset)
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            try
            {
                // The same purchase and licence gate is repeated in every method, so a missing
                // licence stops each request before anything is sent.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // Unlike the two-factor calls, no package name or licence code is sent here. The
                // body holds only the token, the device id, the user id and the paging values.
                // limit and offset are strings that go out unparsed and unchecked, so for example
                // "10" and "20" reach the server exactly as passed.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset),
                });

                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // Activity pages are read into UserActivitiesStationObject. The album,
                        // song, station and store methods below follow the same pattern with their
                        // own result types.
                        var data = JsonConvert.DeserializeObject<UserActivitiesStationObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        //Get Albums
        public static async Task<(int apiStatus, object respond)> GetUserAlbumsAsync(string userId, string limit, string offset)
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // The form is built exactly as in GetUserActivitiesAsync. Only the result type
                // read on success differs.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset),
                });

                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // A successful album page is deserialized into UserAlbumsStationObject.
                        var data = JsonConvert.DeserializeObject<UserAlbumsStationObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        //Get Latest Tracks
        public static async Task<(int apiStatus, object respond)> GetUserLatestSongAsync(string userId, string limit, string offset)
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // This body has the same five pairs as the other paging calls. The caller controls
                // paging entirely through limit and offset.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset),
                });

                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // The latest tracks are read into UserLatestSongStationObject.
                        var data = JsonConvert.DeserializeObject<UserLatestSongStationObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        //Get Top Tracks By Plays
        public static async Task<(int apiStatus, object respond)> GetUserTopSongAsync(string userId, string limit, string offset)
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // This body has the same paging fields again. Any ordering by plays is left to the
                // server, because nothing here sorts or filters the result.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset),
                });

                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // Top tracks are read into UserTopSongStationObject.
                        var data = JsonConvert.DeserializeObject<UserTopSongStationObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        //Get Stations
        public static async Task<(int apiStatus, object respond)> GetUserStationsAsync(string userId, string limit, string offset)
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // The user's stations are paged the same way. An offset past the end is not
                // detected here and is passed to the server unchanged.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset),
                });

                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // A page of stations is deserialized into UserStationsObject.
                        var data = JsonConvert.DeserializeObject<UserStationsObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        //Get Store
        public static async Task<(int apiStatus, object respond)> GetUserStoreAsync(string userId, string limit, string offset)
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // The store listing uses the same five-field paging body as the methods above.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("limit", limit),
                    new KeyValuePair<string, string>("offset", offset),
                });

                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // Store results are read into UserStoreObject.
                        var data = JsonConvert.DeserializeObject<UserStoreObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        // Update User Notification Settings
        public static async Task<(int apiStatus, object respond)> UpdateNotificationSettingAsync(string userId, Dictionary<string, string> settings)
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // The fixed fields come first, and each entry in settings is appended after them
                // in the dictionary's enumeration order. For example, two settings entries give a
                // body of seven pairs. FormUrlEncodedContent keeps every pair, so a settings key
                // that matches a fixed name such as user_id is sent twice rather than replacing
                // the fixed one. A null settings makes Select throw inside the try, and that is
                // returned as 404.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("package", Android.App.Application.Context.PackageName),
                    new KeyValuePair<string, string>("user_id", userId),
                    new KeyValuePair<string, string>("code", InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.Api.LicenseResponse)),
                }.Concat(settings.Select(keyValuePair => new KeyValuePair<string, string>(keyValuePair.Key, keyValuePair.Value))));

                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // On success, the response is read into UpdateNotificationSettingObject.
                        var data = JsonConvert.DeserializeObject<UpdateNotificationSettingObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        //Search Stations
        public static async Task<(int apiStatus, object respond)> SearchStationsAsync(string keyword, string country = "ALL", string genre = "ALL")
        {
            if (!Methods.CheckConnectivity())
                return (400, null);

            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Api.Error("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\"", "6667"));

                if (string.IsNullOrEmpty(InitializeDeepSound.Api.LicenseResponse))
                    throw new Exception(InitializeDeepSound.Api.Error("Some error was encountered", "7935"));

                // When the caller omits country and genre, they default to "ALL". keyword is sent
                // unchanged, so an empty keyword reaches the server as it is. Like the two-factor
                // calls, this body includes the package name and the value BinaryD produces from
                // LicenseResponse.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("package", Android.App.Application.Context.PackageName),
                    new KeyValuePair<string, string>("code", InitializeDeepSound.StringDecoder.BinaryD(InitializeDeepSound.Api.LicenseResponse)),
                    new KeyValuePair<string, string>("device_id", AppSettings.DeviceId),
                    new KeyValuePair<string, string>("keyword", keyword),
                    new KeyValuePair<string, string>("country", country),
                    new KeyValuePair<string, string>("genre", genre),
                });

                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent);
                var respond = await response.Content.ReadAsStringAsync();

                if (Json.IsJson(respond))
                {
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // Search results are deserialized into SearchStationsObject.
                        var data = JsonConvert.DeserializeObject<SearchStationsObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, error);
                    }
                }

            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (404, e.Message);
            }

            return (400, "Unknown error!");
        }

        //Add New Station
        public static async Task<(int apiStatus, object respond)> AddStationsAsync(string id, string station, string url, string logo, string genre, string country)
        {
            // No connectivity check comes before this try. Callers therefore cannot rely on (400,
            // null) to detect that the device is offline when adding a station.
            try
            {
                // The licence is checked here through the purchase state and the key decoder, not
                // through LicenseResponse. A failure is still thrown inside the try and returned
                // as (404, message) before anything is sent.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Please go to this website \"DeepSound Website Link\" and enter the purchased code \"DeepSound License key\""));

                // The key read from PurchaseVerifier.EncodedKey through GetKey must be non-empty.
                // The code field below is then taken from the same encoded key through
                // GetAccessKey, not from LicenseResponse.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Some error was encountered"));

                // This body carries no device id and no package name, unlike most methods above.
                // Its eight pairs are the token, the code and the six station arguments, all sent
                // as given.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("code", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new KeyValuePair<string, string>("id", id),
                    new KeyValuePair<string, string>("station", station),
                    new KeyValuePair<string, string>("url", url),
                    new KeyValuePair<string, string>("logo", logo),
                    new KeyValuePair<string, string>("genre", genre),
                    new KeyValuePair<string, string>("country", country),
                });

                // The post is handed to SendWithRetry as a lambda, together with the value 4,
                // rather than as a started task. This lets the helper call PostAsync again, and
                // the same formContent instance is given to each call.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Station, formContent), 4);
                var respond = await response.Content.ReadAsStringAsync();

                // There is no IsJson check here. A body that is not a JSON object makes
                // JObject.Parse throw, and the catch returns it as 404 instead of the (400,
                // "Unknown error!") that the other methods give.
                if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                {
                    var data = JsonConvert.DeserializeObject<AddStationsObject>(respond);
                    return (200, data);
                }
                else
                {
                    // As elsewhere, a non-200 api_status becomes (400, ErrorObject). Because there
                    // is no fall-through path, this method always ends with a code of 200, 400 or
                    // 404.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
            }
            catch (Exception e)
            {
                // Errors from this method go to the retry-state log with the location values given
                // here.
                RetryState.LogException(e, nameof(User), nameof(AddStationsAsync), 1663);
                // The catch is the only other exit, so any exception from the licence checks, the
                // retry helper or deserialization ends up here.
                return (404, e.Message);
            }
        }
    }
}
