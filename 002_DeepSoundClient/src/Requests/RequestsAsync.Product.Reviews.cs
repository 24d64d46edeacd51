/*
 * Three async methods post form-encoded requests: one fetches a product's data, one fetches a page
 * of its reviews and one creates a review. Each returns a (Code, Respond) tuple. Each first
 * requires RetryState.PurchaseState.IsPurchased and a non-empty key from
 * InitializeDeepSound.StringDecoder; a failed check throws into that method's own catch. Every
 * form carries access_token and hash beside the request fields and is sent through
 * DeepSoundApi.SendWithRetry with 4 as its second argument. Results come back as 200 with a typed
 * object, 400 with an ErrorObject, or 404 with an exception message, except that the review
 * creation leaves parsing to ParseResponseHolder.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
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
            /// The result's code comes from the body's api_status rather than from the HTTP status.
            /// For example, a body whose api_status is "200" yields (200, GetProductDataObject),
            /// and any other body yields (400, ErrorObject).
            /// </summary>
            public static async Task<(int Code, object Respond)> GetProductData(string productId)
            {
                try
                {
                    // Throwing instead of returning sends this case through the catch below, so it
                    // is logged and returned as (404, message) like any other failure.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));
                    
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Please_login_first));

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("product_id", productId),
                    });

                    // The request is passed as a lambda so SendWithRetry can call PostAsync again
                    // itself. Every call reuses the same formContent instance.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.Api.GetProductData, formContent), 4);
                    var result = await response.Content.ReadAsStringAsync();
                    
                    // A missing api_status becomes "400", which sends the body to the error
                    // branch. A body that is not JSON makes Parse throw, and the catch handles it.
                    var apiStatus = JObject.Parse(result)["api_status"]?.ToString() ?? "400";

                    if (apiStatus == "200")
                    {
                        var data = JsonConvert.DeserializeObject<Classes.Product.GetProductDataObject>(result);
                        return (200, data);
                    }

                    // Any status other than "200", including one the server sends as "404", is
                    // returned here under code 400.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // Code 404 marks a local exception rather than a server reply, and the
                    // exception message takes the place of a response object.
                    return (404, e.Message);
                }
            }
            
            /// <summary>
            /// The limit and offset arguments go into the form exactly as given, with no parsing or
            /// range check. Success and failure map to codes the same way as in GetProductData.
            /// </summary>
            public static async Task<(int Code, object Respond)> GetProductReviews(string productId, string limit, string offset)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));
                    
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Please_login_first));

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("product_id", productId),
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.Api.GetProductReviews, formContent), 4);
                    var result = await response.Content.ReadAsStringAsync();
                    
                    var apiStatus = JObject.Parse(result)["api_status"]?.ToString() ?? "400";

                    if (apiStatus == "200")
                    {
                        var data = JsonConvert.DeserializeObject<Classes.Product.GetProductReviewsObject>(result);
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }
            
            /// <summary>
            /// All four review fields are posted as strings under the names rate, company_name,
            /// notes and review. The method reads no reply body itself.
            /// </summary>
            public static async Task<(int Code, object Respond)> CreateProductReviewsObject(string productId, string reviewRate, string reviewCompany, string reviewNotes, string reviewText)
            {
                try
                {
                    // The holder is created before the checks, but its Response is filled only
                    // after a successful send.
                    var holder = new ParseResponseHolder();

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Error_Network));
                    
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_Please_login_first));

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("product_id", productId),
                        new KeyValuePair<string, string>("rate", reviewRate),
                        new KeyValuePair<string, string>("company_name", reviewCompany),
                        new KeyValuePair<string, string>("notes", reviewNotes),
                        new KeyValuePair<string, string>("review", reviewText),
                    });
                    
                    // If every attempt fails and SendWithRetry throws, the catch below returns 404
                    // and the holder is never parsed.
                    holder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.Api.CreateProductReviews, formContent), 4);

                    // ParseResponse runs on a thread-pool thread, and ParseResponseHolder decides
                    // the returned code. Because its exceptions surface through await, they still
                    // reach the catch below.
                    return await Task.Run<(int, object)>(holder.ParseResponse);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }
        }
    }
}
