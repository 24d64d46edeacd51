/*
 * Three async calls post form-encoded requests to the DeepSound API: registering a purchase of a
 * product, sending product details to the products endpoint, and fetching a page of purchases.
 * Each one checks two preconditions first: RetryState.PurchaseState.IsPurchased, and a non-empty
 * key from InitializeDeepSound.StringDecoder. It then sends the access token, a hash and its own
 * fields through DeepSoundApi.SendWithRetry. Every result is a tuple: 200 with a parsed object,
 * 400 with an ErrorObject, or 404 with an exception message. The tuple comes back instead of an
 * exception being thrown, so callers must switch on apiStatus and cast respond to match.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Product;
using System.Net.Http;
using Newtonsoft.Json.Converters;
using App.Support;
using DeepSound.Networking;
using InAppBilling.AppCore;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Product
        {
            #region Product

            /// <summary>
            /// Posts productId to Post_Registered_Purchase_API and returns (200, MessageObject)
            /// when the body's api_status is "200".
            /// </summary>
            public static async Task<(int apiStatus, object respond)> RegisteredPurchase(string productId)
            {
                // Each failure below is turned into (404, message) by the catch, including the two
                // validation throws, so a failed precondition looks the same to callers as a
                // network or parse error.
                try
                {
                    //Validate
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));

                    // The check uses GetKey, but the hash sent below comes from GetAccessKey, both
                    // on PurchaseVerifier.EncodedKey.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Please_login_first));

                    //Sent Api
                    var list = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("product_id", productId),
                    };
                    var formContent = new FormUrlEncodedContent(list);
                    // SendWithRetry gets a lambda so it can issue the post again, with 4 as its
                    // second argument; each call of the lambda passes the same formContent
                    // instance.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Post_Registered_Purchase_API, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    // A body without api_status counts as "400". A body that is not JSON makes
                    // JObject.Parse throw, which ends in the 404 branch.
                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";
                    // The check is a string comparison, so a numeric 200 in the JSON also matches,
                    // because ToString gives "200".
                    if (apiStatus == "200")
                    {
                        var message = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (200, message);
                    }

                    // Every api_status other than "200" is reported as 400, whatever code the
                    // server sent. For example, "404" from the server still returns (400,
                    // ErrorObject).
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

            #endregion

            #region Get Product

            /// <summary>
            /// Despite its name, this posts eight product fields to Get_Products_API alongside the
            /// token and hash, and returns (200, GetProductDataObject) on success.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetProducts(string name, string description, string category, string tags, string price, string quantity, string currency, string notes)
            {
                try
                {
                    //Validate
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Please_login_first));

                    //Sent Api
                    var list = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("name", name),
                        new KeyValuePair<string, string>("description", description),
                        new KeyValuePair<string, string>("category", category),
                        new KeyValuePair<string, string>("tags", tags),
                        new KeyValuePair<string, string>("price", price),
                        new KeyValuePair<string, string>("quantity", quantity),
                        new KeyValuePair<string, string>("currency", currency),
                        new KeyValuePair<string, string>("notes", notes),
                    };
                    // FormUrlEncodedContent URL-encodes each value, so free text in description,
                    // tags or notes can contain spaces and symbols.
                    var formContent = new FormUrlEncodedContent(list);
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Get_Products_API, formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();

                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "400";
                    if (apiStatus == "200")
                    {
                        var productData = JsonConvert.DeserializeObject<GetProductDataObject>(respond);
                        return (200, productData);
                    }

                    // Error handling matches RegisteredPurchase: any non-"200" status becomes
                    // (400, ErrorObject).
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

            #endregion

            #region Get Product

            /// <summary>
            /// Requests a page of purchases from Get_Purchase_API. limit is the page size, and
            /// loadMoreFrom is sent as load_more_from, the value the server pages from.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetProduct(string limit, string loadMoreFrom)
            {
                try
                {
                    //Validate
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Please_login_first));

                    //Sent Api
                    var list = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("load_more_from", loadMoreFrom),
                    };
                    var formContent = new FormUrlEncodedContent(list);
                    // The same retry count of 4 is used as in the other two methods.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Get_Purchase_API, formContent), 4);

                    // Unlike the other calls, parsing and the status mapping are left to
                    // DeepSoundApi.ParseProductResponse, run through Task.Run.
                    return await Task.Run(() => DeepSoundApi.ParseProductResponse(response));
                }
                catch (Exception e)
                {
                    // Only exceptions thrown before or during the awaited Task.Run end up here,
                    // including any raised inside ParseProductResponse. They are logged and
                    // returned as (404, message).
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

            #endregion
        }
    }
}
