/*
 * Sends four shop requests to the DeepSound server: list the cart, change an item's quantity, list
 * a user's products and buy for an address. Each method runs the same sequence: two guards on
 * RetryState.PurchaseState and the decoded PurchaseVerifier key, a form body with the current
 * access token and a derived access key, a POST through DeepSoundApi.SendWithRetry, then parsing.
 * The two list calls hand the response to DeepSoundApi parsers, while the two action calls read
 * the JSON message field themselves. Any exception inside a method is caught and returned as a
 * Code 404 tuple instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {

        public static partial class Product
        {
            /// <summary>
            /// Pages through the cart with limit and offset, which are passed as strings unchanged;
            /// the defaults ask for the first 20 entries.
            /// </summary>
            public static async Task<(int Code, object Data)> GetCartsAsync(string limit = "20", string offset = "0")
            {
                try
                {
                    // Checked before anything else, so a not-purchased state never reaches the
                    // network; the thrown text is the same generic error the catch block prepends,
                    // so the caller sees that text twice, separated by a newline.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Application.Context.Resources.GetString(Resource.String.Lbl_There_was_an_error_processing_your_request));

                    // A null or empty decoded key is treated as not logged in; the same EncodedKey
                    // also feeds GetAccessKey for the form body below.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Application.Context.Resources.GetString(Resource.String.Lbl_Please_login_first));

                    // Current.AccessToken is read at call time, so a token changed between calls
                    // is picked up by the next request.
                    var dictionary = new Dictionary<string, string>
                    {
                        { "access_token", Current.AccessToken },
                        { "UNREADABLE_PARAMETER_NAME", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey) },
                        { "limit", limit },
                        { "offset", offset },
                    };

                    // The lambda builds a new FormUrlEncodedContent each time SendWithRetry
                    // invokes it, so every attempt posts its own body; 4 is passed to
                    // SendWithRetry as is.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetCartsEndpoint, new FormUrlEncodedContent(dictionary)), 4);
                    // Code and Data come straight from ParseCartsResponse; this method adds
                    // nothing on the success path.
                    return await DeepSoundApi.ParseCartsResponse(response);
                }
                catch (Exception exception)
                {
                    // The label is fixed, so the log names Product.GetCartsAsync even when the
                    // exception came from a helper it called.
                    RetryState.LogException(exception, nameof(RequestsAsync), "Product.GetCartsAsync");
                    // 404 here stands for any local or transport failure, not an HTTP 404; Data is
                    // a string while success paths return parsed objects, so callers must check
                    // Code before casting Data.
                    return (Code: 404, Data: Application.Context.Resources.GetString(Resource.String.Lbl_There_was_an_error_processing_your_request) + "\n" + exception.Message);
                }
            }

            /// <summary>
            /// productId and qty go to the server as given; no range or format check is done here,
            /// so a qty of "0" or "-1" is sent unchanged.
            /// </summary>
            public static async Task<(int Code, object Data)> ChangeQtyProductAsync(string productId, string qty)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Application.Context.Resources.GetString(Resource.String.Lbl_There_was_an_error_processing_your_request));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Application.Context.Resources.GetString(Resource.String.Lbl_Please_login_first));

                    var dictionary = new Dictionary<string, string>
                    {
                        { "access_token", Current.AccessToken },
                        { "UNREADABLE_PARAMETER_NAME", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey) },
                        { "product_id", productId },
                        { "qty", qty },
                    };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ChangeQtyProductEndpoint, new FormUrlEncodedContent(dictionary)), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    // Success is read from the JSON "message" field being the string "200", not
                    // from the HTTP status. A non-JSON body throws here and becomes Code 404.
                    // A missing message field becomes an empty string and so falls to the error
                    // branch.
                    var resultMessage = JObject.Parse(respond)["message"]?.ToString() ?? "";
                    if (resultMessage == "200")
                    {
                        // The body is parsed a second time, now into MessageObject, only after the
                        // message test passed.
                        var respondObject = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (Code: 200, Data: respondObject);
                    }
                    else
                    {
                        // Any message other than "200", such as "400" or an absent field, lands
                        // here and is returned with Code 400 whatever the HTTP status was.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (Code: 400, Data: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(RequestsAsync), "Product.ChangeQtyProductAsync");
                    return (Code: 404, Data: Application.Context.Resources.GetString(Resource.String.Lbl_There_was_an_error_processing_your_request) + "\n" + exception.Message);
                }
            }

            /// <summary>
            /// Same request shape as GetCartsAsync plus user_id, with a smaller default page of 15;
            /// parsing is left to ParseProductResponse.
            /// </summary>
            public static async Task<(int Code, object Data)> GetUserProductsAsync(string userId, string limit = "15", string offset = "0")
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Application.Context.Resources.GetString(Resource.String.Lbl_There_was_an_error_processing_your_request));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Application.Context.Resources.GetString(Resource.String.Lbl_Please_login_first));

                    var dictionary = new Dictionary<string, string>
                    {
                        { "access_token", Current.AccessToken },
                        { "UNREADABLE_PARAMETER_NAME", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey) },
                        { "user_id", userId },
                        { "limit", limit },
                        { "offset", offset },
                    };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetUserProductsEndpoint, new FormUrlEncodedContent(dictionary)), 4);
                    return await DeepSoundApi.ParseProductResponse(response);
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(RequestsAsync), "Product.GetUserProductsAsync");
                    return (Code: 404, Data: Application.Context.Resources.GetString(Resource.String.Lbl_There_was_an_error_processing_your_request) + "\n" + exception.Message);
                }
            }

            /// <summary>
            /// Sends only the address id with the credentials; no cart or product id is sent from
            /// here, and success is judged from the JSON body as in ChangeQtyProductAsync.
            /// </summary>
            public static async Task<(int Code, object Data)> BuyProductAsync(string addressId)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Application.Context.Resources.GetString(Resource.String.Lbl_There_was_an_error_processing_your_request));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Application.Context.Resources.GetString(Resource.String.Lbl_Please_login_first));

                    var dictionary = new Dictionary<string, string>
                    {
                        { "access_token", Current.AccessToken },
                        { "UNREADABLE_PARAMETER_NAME", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey) },
                        { "address_id", addressId },
                    };

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.BuyProductEndpoint, new FormUrlEncodedContent(dictionary)), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    // For example, a body of {"message":"200"} gives Code 200, and {"message":200}
                    // matches too, because ToString on the numeric token yields "200".
                    var resultMessage = JObject.Parse(respond)["message"]?.ToString() ?? "";
                    if (resultMessage == "200")
                    {
                        var respondObject = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (Code: 200, Data: respondObject);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (Code: 400, Data: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(RequestsAsync), "Product.BuyProductAsync");
                    // A reply that is not JSON makes JObject.Parse throw above, so it also ends
                    // here with Code 404.
                    return (Code: 404, Data: Application.Context.Resources.GetString(Resource.String.Lbl_There_was_an_error_processing_your_request) + "\n" + exception.Message);
                }
            }
        }
    }
}
