/*
 * Each method posts an HTML form to the server and sorts the JSON reply into a code and an object.
 * The pattern is the same throughout: build a `FormUrlEncodedContent`, send it through
 * `DeepSoundApi.SendWithRetry`, read the body as a string, and branch on its `api_status` field.
 * The caller gets back `(200, MessageObject)`, `(400, ErrorObject)` or `(404, string)`, so it has
 * to check the code before casting the second element. Most methods first check
 * `RetryState.PurchaseState` and the key taken from `PurchaseVerifier.EncodedKey`, then send the
 * access token from `Current` as field `s`. `CashFreeAsync`, `PaySeraAsync` and `SecurionPayAsync`
 * skip those checks and post straight to the URL the caller passes in.
 */
using App.Support;
using DeepSound.Networking;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Payments
        {
            //###### Reques Cash Free Payment ######  
            public static async Task<(int Code, object)> InitializeCashFreeAsync(string type, string currency, string cashfreeSecretKey, string cashfreeMode, Dictionary<string, string> dict)
            {
                // Both guard checks and the request run inside this one try block, so any failure
                // comes back as the 404 tuple instead of propagating to the caller. That covers a
                // failed guard, a network error that outlasts the retries, or a body that is not
                // JSON. The form sent here holds only `s` and `server_key`, and it is posted to
                // the fixed `Update` endpoint.
                try
                {
                    // The purchase flag is checked first, before any key work or network call;
                    // when it is false the method throws at once and nothing is sent.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    // The key check follows the purchase check, so a missing key only matters once
                    // the purchase state passes. An empty or null result throws, and the catch
                    // turns it into a 404 tuple.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    // SendWithRetry calls PostAsync, and calls it again, up to 4 more times, while
                    // it fails on the network.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Update, formContent), 4);
                    // The HTTP status code of the response is never inspected; success or failure
                    // is decided only from the body text read here.
                    var respond = await response.Content.ReadAsStringAsync();

                    // `api_status` is compared as a string, so both a JSON number 200 and a string
                    // "200" take the success branch. If the field is missing, `?.ToString()`
                    // yields null and control falls to the error branch. If the body is not a JSON
                    // object, for example an HTML error page, `JObject.Parse` throws and the
                    // method returns 404.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        // The raw string is deserialized a second time, now into the typed message
                        // class; the `JObject` above is used only to read the status.
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        // The 200 is set here by this code; it does not come from the HTTP
                        // response.
                        return (200, data);
                    }
                    else
                    {
                        // Any reply whose status is not "200" is read as an `ErrorObject`. For
                        // example, `{"api_status":"400"}` ends up here and the method returns
                        // `(400, ErrorObject)`.
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is logged with the class name, the method name and a numeric
                    // code before being turned into a return value. The same code appears on
                    // several methods in this class.
                    RetryState.LogException(exception, "Payments", "InitializeCashFreeAsync", 1053);
                    // The second element on this path is a plain string, "Error: " plus the
                    // exception message, not an `ErrorObject`.
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Get  Cash Free Payment ######  
            public static async Task<(int Code, object)> CashFreeAsync(string request, Dictionary<string, string> dict)
            {
                // No purchase-state or key check runs here. The form is built entirely from the
                // caller's dictionary and posted to the caller's `request` URL, so no access token
                // is added unless the dictionary carries one.
                try
                {
                    //Sets the HTTP Request 
                    var keyValues = new List<KeyValuePair<string, string>>();
                    // If `dict` is null, the foreach throws and the method returns 404. An empty
                    // dictionary produces an empty form body that is still posted.
                    foreach (KeyValuePair<string, string> item in dict)
                    {
                        // Pairs are copied as they stand, in the dictionary's enumeration order,
                        // with no filtering or renaming.
                        keyValues.Add(item);
                    }

                    // The same content object is captured by the retry lambda below, so each retry
                    // posts this one instance.
                    var formContent = new FormUrlEncodedContent(keyValues);

                    // `request` is passed to `PostAsync` unchanged. Whether it must be absolute or
                    // can be relative depends on the client returned by `GetClient`.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(request, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    // The status branch works as in the other methods: a literal "200" gives a
                    // `MessageObject`, and anything else gives an `ErrorObject`.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        // A body that parses as JSON but lacks `api_status` also lands here as a
                        // 400.
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is logged under this method's own name; the caller receives
                    // only the message text inside the 404 tuple.
                    RetryState.LogException(exception, "Payments", "CashFreeAsync", 1055);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Reques PaySera Payment ######  
            public static async Task<(int Code, object)> InitializePaySeraAsync(string type, Dictionary<string, string> dict)
            {
                // The guards and the request body match `InitializeCashFreeAsync`: only `s` and
                // `server_key` are posted, to the fixed `Update` endpoint, and the `type` and
                // `dict` arguments do not enter the form.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    // The target is the fixed `Update` endpoint, the same one the CashFree
                    // initializer uses.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Update, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    // Success requires the body's `api_status` to read "200" whatever the HTTP
                    // status line says.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // A failure in either guard check also ends up here, logged before the 404
                    // tuple is returned.
                    RetryState.LogException(exception, "Payments", "InitializePaySeraAsync", 1056);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Get  PaySera Payment ######  
            public static async Task<(int Code, object)> PaySeraAsync(string request, Dictionary<string, string> dict)
            {
                // As in `CashFreeAsync`, the form is built only from `dict` and posted to the
                // caller-given URL, with no guard checks or token added.
                try
                {
                    //Sets the HTTP Request 
                    var keyValues = new List<KeyValuePair<string, string>>();
                    // The pairs are copied into a list because `FormUrlEncodedContent` takes a
                    // sequence of key/value pairs; a null dictionary throws here and yields 404.
                    foreach (KeyValuePair<string, string> item in dict)
                    {
                        keyValues.Add(item);
                    }

                    var formContent = new FormUrlEncodedContent(keyValues);

                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(request, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    // A non-JSON reply makes `JObject.Parse` throw, so the caller sees 404 rather
                    // than 400.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // The logged name identifies this method; the caller only sees "Error: "
                    // followed by the message.
                    RetryState.LogException(exception, "Payments", "PaySeraAsync", 1057);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Reques SecurionPay Payment ######  
            public static async Task<(int Code, object)> InitializeSecurionPayAsync(string request, string price)
            {
                // Both guard checks run, but the form carries only `s` and `price`, and no
                // `server_key`. It is posted to the URL in `request`, not to a fixed endpoint.
                try
                {
                    // When the purchase flag is false, the throw skips the key check and the
                    // network call entirely.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("price", price)
                    });

                    // The destination comes from the caller; `price` is sent exactly as given,
                    // with no formatting or validation.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(request, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    // The reply is classified only by the body's `api_status`, so a 200 HTTP
                    // response with a failing status still returns 400.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // The guard exceptions and any network or parse errors share this single
                    // handler.
                    RetryState.LogException(exception, "Payments", "InitializeSecurionPayAsync", 1058);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Get  SecurionPay Payment ######  
            public static async Task<(int Code, object)> SecurionPayAsync(string request, string charge)
            {
                // There are no guard checks and no token. The body holds the single field `charge`
                // and is posted to the caller-given URL.
                try
                {
                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("charge", charge),
                    });

                    // The one-field form is reused for every retry attempt made inside
                    // `SendWithRetry`.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(request, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    // Only the string value "200" counts as success; any other value, or a missing
                    // field, gives the 400 tuple.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is logged here and its message is returned in the 404 tuple.
                    RetryState.LogException(exception, "Payments", "SecurionPayAsync", 1060);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Get  TopWallet AuthorizeNet Payment ######  
            public static async Task<(int Code, object)> TopWalletAuthorizeNetAsync(string cardNumber, string cardMonth, string cardYear, string cardCvc, string price)
            {
                // After both guards pass, the card number, month, year, CVC and price are posted
                // with `s` and `server_key` to the fixed `TopWalletAuthorizeNetAsync` endpoint.
                // The access token is sent twice, as `s` and as `xKey`.
                try
                {
                    // The purchase-state guard comes before the form is built, so no card fields
                    // are encoded when it fails.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("xKey", Current.AccessToken),
                        new KeyValuePair<string, string>("card_number", cardNumber),
                        new KeyValuePair<string, string>("card_month", cardMonth),
                        new KeyValuePair<string, string>("card_year", cardYear),
                        new KeyValuePair<string, string>("card_cvc", cardCvc),
                        new KeyValuePair<string, string>("price", price),
                    });

                    // The endpoint is a fixed value from `ApiEndpoints`, not a caller argument as
                    // in the SecurionPay methods.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.TopWalletAuthorizeNetAsync, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    // The status check reads the body only; the HTTP response code plays no part.
                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // Errors are logged, and the caller receives "Error: " plus the message with
                    // code 404.
                    RetryState.LogException(exception, "Payments", "TopWalletAuthorizeNetAsync", 1053);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Get  TopWallet PayUmoney Payment ######  
            public static async Task<(int Code, object)> TopWalletPayUmoneyAsync(string cardNumber, string cardMonth, string cardYear, string cardCvc, string price)
            {
                // This method has the same shape as the AuthorizeNet wallet call, minus the `xKey`
                // field. Card fields and price go with `s` and `server_key` to the
                // `TopWalletPayUmoneyAsync` endpoint.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("card_number", cardNumber),
                        new KeyValuePair<string, string>("card_month", cardMonth),
                        new KeyValuePair<string, string>("card_year", cardYear),
                        new KeyValuePair<string, string>("card_cvc", cardCvc),
                        new KeyValuePair<string, string>("price", price),
                    });

                    // The form is posted to the fixed PayUmoney wallet endpoint through the
                    // retrying sender.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.TopWalletPayUmoneyAsync, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // Any exception, including a guard failure, returns 404 after being logged.
                    RetryState.LogException(exception, "Payments", "TopWalletPayUmoneyAsync", 1052);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Get Puerchase Track Payment ######  
            public static async Task<(int Code, object)> PurchaseTrackAsync(string trackId, string userId, string via)
            {
                // After the guards, `track_id`, `user_id` and `via` are posted with `s` and
                // `server_key` to the `PurchaseTrackAsync` endpoint. The reply is sorted into 200,
                // 400 or 404 as in the other methods.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("track_id", trackId),
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("via", via),
                    });

                    // The three caller values are sent unchanged; this code does not validate the
                    // track or user ids.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.PurchaseTrackAsync, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is logged under "PurchaseTrackAsync" and returned as a string
                    // in the 404 tuple.
                    RetryState.LogException(exception, "Payments", "PurchaseTrackAsync", 1053);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Get Puerchase Album Payment ######  
            public static async Task<(int Code, object)> PurchaseAlbumAsync(string albumId, string userId, string via)
            {
                // This mirrors `PurchaseTrackAsync`, but sends `album_id` in place of `track_id`
                // and posts to the `PurchaseAlbumAsync` endpoint.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("album_id", albumId),
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("via", via),
                    });

                    // The album form goes to its own fixed endpoint; the reply handling is
                    // identical to the track purchase.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.PurchaseAlbumAsync, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // Guard, network and JSON failures all end here with code 404.
                    RetryState.LogException(exception, "Payments", "PurchaseAlbumAsync", 1052);
                    return (404, "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// After both guards, `token` and `price` are posted with `s` and `server_key` to the
            /// fixed `IyziPayAsync` endpoint; the `type` argument does not enter the form.
            /// </summary>
            public static async Task<(int Code, object)> IyziPayAsync(string type, string token, string price)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("token", token),
                        new KeyValuePair<string, string>("price", price)
                    });

                    // `token` and `price` are sent unchanged. The fixed endpoint means the caller
                    // cannot redirect this request.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.IyziPayAsync, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // The message of whichever step threw is returned after "Error: ", with code
                    // 404.
                    RetryState.LogException(exception, "Payments", "IyziPayAsync", 1052);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Get Aamarpay Payment ######  
            public static async Task<(int Code, object)> GetAamarpayAsync(string amount, string name, string email, string phone)
            {
                // The caller's `amount` is sent under the field name `price` and `phone` under
                // `mobile`, alongside `name`, `email`, `s` and `server_key`, to the
                // `AamarpayAsync` endpoint.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("price", amount),
                        new KeyValuePair<string, string>("name", name),
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("mobile", phone),
                    });

                    // The endpoint is fixed. The field names on the wire differ from the parameter
                    // names, so any server-side change must match `price` and `mobile`, not
                    // `amount` and `phone`.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.AamarpayAsync, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is logged, and the tuple carries code 404 with the message
                    // text.
                    RetryState.LogException(exception, "Payments", "GetAamarpayAsync", 1053);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Send Details Aamarpay API ######  
            public static async Task<(int Code, object)> SuccessAamarPayAsync(string amount, string merTxnid, string payStatus)
            {
                // The result of a payment is reported back to the server here: `amount` goes as
                // `price`, and `merTxnid` and `payStatus` are sent under their own names to the
                // `SuccessAamarPayAsync` endpoint.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("price", amount),
                        new KeyValuePair<string, string>("merTxnid", merTxnid),
                        new KeyValuePair<string, string>("payStatus", payStatus),
                    });

                    // `payStatus` is forwarded as the caller gives it; this method does not
                    // interpret it.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SuccessAamarPayAsync, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // Guard failures and request errors are handled alike, with the message
                    // returned under code 404.
                    RetryState.LogException(exception, "Payments", "SuccessAamarPayAsync", 1053);
                    return (404, "Error: " + exception.Message);
                }
            }

            //###### Send Details Aamarpay API ######  
            public static async Task<(int Code, object)> CancelAamarpayAsync()
            {
                // Only the access token and `server_key` are posted, to the `CancelAamarpayAsync`
                // endpoint; no transaction id is sent.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("The app is disabled"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("Api_key Or Url can't be empty"));

                    //Sets the HTTP Request 
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                    });

                    // The request carries no payment details, so the server can identify the user
                    // only from `s`.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CancelAamarpayAsync, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(respond)["api_status"]?.ToString() == "200")
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.MessageObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(respond);
                        return (400, data);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is logged, and the caller receives a 404 tuple whose second
                    // element is a string rather than an `ErrorObject`.
                    RetryState.LogException(exception, "Payments", "CancelAamarpayAsync", 1053);
                    return (404, "Error: " + exception.Message);
                }
            }
        }
    }
}
