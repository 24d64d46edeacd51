/*
 * Sends the app's general requests for the signed-in user and turns each reply into a status
 * tuple. Each method first checks RetryState.PurchaseState and the decoded key, throwing inside
 * its own try when either fails. Then it builds a form holding the server key, UserDetails.UserId
 * and Current.AccessToken plus its own fields, and posts it once with the client from
 * DeepSoundApi.GetClient; TopSellerAsync instead sends a bare GET with no form. The body's
 * api_status field picks the result: 200 with a MessageObject, otherwise 400 with an ErrorObject.
 * Any exception is logged and returned as 404 with the value of ApiRequest.Message, so no method
 * throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes;
using DeepSoundClient.HttpSystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DeepSoundClient.Classes.Global;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Common
        {
            //########################## Send message for Contact Us Page ##########################

            public static async Task<(int apiStatus, object respond)> ContactAsync(string name, string email, string message)
            {
                // email and name are posted as given, with no format check on the address, so an
                // invalid email is left for the server to reject.
                try
                {
                    // Both gates throw inside the try, so a failed check is logged and returned as
                    // 404 just like a network failure. A caller cannot tell the two apart by
                    // apiStatus alone, only by the message in respond.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // user_id and access_token are read from UserDetails and Current when the form is built. A
                    // sign-in change after this line does not alter this request. A null name,
                    // email or message is posted as an empty value.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("name", name),
                        new KeyValuePair<string, string>("message", message),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    // GetClient is called for each request, after the form is built, so whatever
                    // base address and defaults that client carries apply to this post.
                    var client = DeepSoundApi.GetClient();

                    // The post is made once, with no SendWithRetry around it. Because of
                    // ConfigureAwait(false), the code after this await may run on a thread-pool
                    // thread, and nothing after it touches UI objects. The caller's own await
                    // still resumes on the caller's context.
                    HttpResponseMessage response = await client.PostAsync(InitializeDeepSound.ApiEndpoints.ContactUs, formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    // Only the api_status text decides the branch, and the HTTP status code is
                    // never read. A 500 response whose body says api_status "200" still counts as
                    // success, and a 200 response without the field goes to the ErrorObject
                    // branch.
                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        // The error body is deserialized without checking that it holds error
                        // fields. A body lacking them still yields an ErrorObject, with the absent
                        // members left at their defaults.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(ContactAsync));
                    // Here respond is built by ApiRequest.Message from the exception text rather
                    // than read from a server reply.
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Get All Notifications ##########################
            
            public static async Task<(int apiStatus, object respond)> GetNotificationsAsync()
            {
                // Sends only the key, the current user id and the access token; the notifications
                // returned are those of UserDetails.UserId.
                try
                {
                    // PurchaseState is read from RetryState at call time, so a change to it
                    // applies from the next request on. A request already past this check runs to
                    // the end.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    // The gate tests the result of GetKey on the encoded key, while the form below
                    // sends GetAccessKey of that same key. Only the GetKey value has to be
                    // non-empty here.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    var formContent = new FormUrlEncodedContent(new[]
                        {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    // A failed send, including an HttpClient timeout, throws out of PostAsync. It
                    // is reported as 404 through the catch and is never retried.
                    HttpResponseMessage response = await client.PostAsync(InitializeDeepSound.ApiEndpoints.GetNotifications, formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    // JObject.Parse throws when the body is empty, an HTML page or a top-level
                    // JSON array, and that parse failure also ends as 404, not 400.
                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        // A 400 here means the server answered with JSON whose api_status was not
                        // "200". It does not mean the HTTP status was 400.
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(GetNotificationsAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Get After how many time Server looking For notifications ##########################

            public static async Task<(int apiStatus, object respond)> GetCountNotificationsAsync(string deviceId)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // deviceId is the only field the caller supplies, and it is posted as
                    // device_id beside the server key and user fields.
                    var formContent = new FormUrlEncodedContent(new[]
                        {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("device_id", deviceId),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    // Whatever the reply holds stays inside the returned MessageObject. No count
                    // or interval is extracted or stored by this method.
                    HttpResponseMessage response = await client.PostAsync(InitializeDeepSound.ApiEndpoints.GetCountNotifications, formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        // The tuple carries 400 whatever code the server put in api_status, so
                        // "400" and "500" from the server look the same at this level.
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(GetCountNotificationsAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Get Prices (Coins and Go Pro) ##########################

            public static async Task<(int apiStatus, object respond)> GetPricesAsync()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // This method takes no arguments, so the form holds just the server key, user
                    // id and access token. Two calls made under the same sign-in post identical
                    // bodies.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken)
                    });

                    var client = DeepSoundApi.GetClient();

                    HttpResponseMessage response = await client.PostAsync(InitializeDeepSound.ApiEndpoints.GetPrices, formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        // The whole body is deserialized into MessageObject whatever its shape. No
                        // price field is picked out or checked here; that is left to the caller.
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    // Deserialization errors are caught here too, such as a body field of an
                    // incompatible type. They end as 404 even though the server did reply.
                    RetryState.LogException(exception, nameof(Common), nameof(GetPricesAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Discover ##########################

            public static async Task<(int apiStatus, object respond)> GetDiscoverAsync()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    // Discover takes no paging input, so each call posts the same body and
                    // receives one reply.
                    HttpResponseMessage response = await client.PostAsync(InitializeDeepSound.ApiEndpoints.GetDiscover, formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(GetDiscoverAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Search ##########################

            public static async Task<(int apiStatus, object respond)> SearchAsync(string keyword, string genres, string price, string limit = "12", string offsetSongs = "0", string offsetAlbums = "0", string offsetArtist = "0", string offsetPlaylist = "0", string offsetEvents = "0", string offsetProducts = "0", string fetch = "songs,albums,artist,playlist,events,products")
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // Every search argument is a string posted unchanged, with no parsing or range
                    // check, so a limit of "abc" reaches the server as typed. Note that price is
                    // sent under the key publisher. With the defaults, the form carries limit 12,
                    // all six offsets at 0, and fetch listing songs, albums, artist, playlist,
                    // events and products.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("keyword_search", keyword),

                        new KeyValuePair<string, string>("genres", genres),
                        new KeyValuePair<string, string>("publisher", price),

                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset_songs", offsetSongs),
                        new KeyValuePair<string, string>("offset_albums", offsetAlbums),
                        new KeyValuePair<string, string>("offset_artist", offsetArtist),
                        new KeyValuePair<string, string>("offset_playlist", offsetPlaylist),
                        new KeyValuePair<string, string>("offset_events", offsetEvents),
                        new KeyValuePair<string, string>("offset_products", offsetProducts),
                        new KeyValuePair<string, string>("fetch", fetch),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    // Each offset is posted under its own key, so a caller can set one category
                    // alone, for example offsetSongs "12" with the other five left at "0".
                    HttpResponseMessage response = await client.PostAsync(InitializeDeepSound.ApiEndpoints.GetSearch, formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200")
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        // An empty result is only an error if the server sets api_status to
                        // something other than "200". A search that finds nothing but says "200"
                        // comes back as success.
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(SearchAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Top seller ##########################

            public static async Task<(int apiStatus, object respond)> TopSellerAsync()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));
                    
                    // No form is built here because this is a GET, so server_key, user_id and
                    // access_token never reach the server. Both gates above still run and can
                    // still turn the call into a 404.
                    var client = DeepSoundApi.GetClient();

                    // The path is relative and hard-coded, not taken from ApiEndpoints. It
                    // resolves against the client's BaseAddress, the website URL.
                    HttpResponseMessage response = await client.GetAsync("android/get_top_sellers.php").ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    // The same api_status check applies to this GET reply, so a body without the
                    // field comes back as 400 with an ErrorObject.
                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(TopSellerAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Top songs ##########################

            public static async Task<(int apiStatus, object respond)> TopSongsAsync(string limit = "15", string offset = "0")
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // limit and offset default to "15" and "0" and are posted as strings. Nothing
                    // here checks that they are numbers or non-negative.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    // This is a relative path, not an ApiEndpoints entry, and HttpClient resolves
                    // it against the client's BaseAddress. If the client from GetClient has none,
                    // PostAsync throws InvalidOperationException, which ends as 404.
                    HttpResponseMessage response = await client.PostAsync("android/get_top_songs.php", formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(TopSongsAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Trending Artists ##########################

            public static async Task<(int apiStatus, object respond)> GetTrendingAsync()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // This method takes no arguments, and the form is the same three fields that
                    // GetPricesAsync and GetDiscoverAsync post.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    // The path is hard-coded, so moving this endpoint means editing this string
                    // rather than an ApiEndpoints value.
                    HttpResponseMessage response = await client.PostAsync("android/get_trending_artists.php", formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(GetTrendingAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## New Releases ##########################

            public static async Task<(int apiStatus, object respond)> GetNewReleasesAsync(string limit = "15", string offset = "0")
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // The paging fields and defaults match TopSongsAsync: limit "15" and offset
                    // "0", both passed through without checks.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    HttpResponseMessage response = await client.PostAsync("android/get_new_releases.php", formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    // Paging means calling again with a new offset, because this method keeps no
                    // offset of its own between calls.
                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(GetNewReleasesAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Create Copyright Holders ##########################

            public static async Task<(int apiStatus, object respond)> CreateCopyrightAsync(string id, string description)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // id and description are posted under those same key names, with no check for
                    // null or empty text before sending.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("description", description),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    // The path is hard-coded and relative. A report the server rejects arrives as
                    // 400 with its ErrorObject rather than as an exception.
                    HttpResponseMessage response = await client.PostAsync("android/create_copyright.php", formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(CreateCopyrightAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## Update Interest ##########################

            public static async Task<(int apiStatus, object respond)> UpdateInterestAsync(string id, string genres)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // genres is posted under the key artist_genre, and id under id. The value goes
                    // as one string, so any list of genres must already be joined by the caller.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("artist_genre", genres),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    // This request uses the ApiEndpoints entry UpdateInterest rather than a
                    // hard-coded path.
                    HttpResponseMessage response = await client.PostAsync(InitializeDeepSound.ApiEndpoints.UpdateInterest, formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        // On success the MessageObject is returned as is, and no local copy of the
                        // user's interests is updated here.
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(UpdateInterestAsync));
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }

            //########################## New Music List ##########################

            public static async Task<(int apiStatus, object respond)> GetNewMusicListAsync()
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // This method takes no arguments, so the form is the server key plus the user
                    // fields, read when it is built.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),

                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    });

                    var client = DeepSoundApi.GetClient();

                    // Like the other android/ paths here, this one needs the client's BaseAddress
                    // to form a full URL.
                    HttpResponseMessage response = await client.PostAsync("android/get_new_music_list.php", formContent).ConfigureAwait(false);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200") // Validate error
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Common), nameof(GetNewMusicListAsync));
                    // The catch logs the failure and returns 404, so awaiting this task does not
                    // throw for network, parse or gate failures.
                    return (apiStatus: 404, respond: ApiRequest.Message(exception.Message));
                }
            }
        }
    }
}
