/*
 * Sends payment-related form posts to the DeepSound API and turns each reply into a status tuple.
 * All three methods follow the same path. Two guard checks throw on failure. A url-encoded form
 * carries the caller's values plus credentials and is posted through DeepSoundApi.SendWithRetry.
 * The reply is then sorted by the body's api_status field. Data is a MessageObject with code 200,
 * an ErrorObject with 400, or a plain message string with 404 when anything threw, so callers must
 * check Code before casting Data.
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
        public static partial class Payments
        {
            /// <summary>
            /// Posts an amount, a target user id and a type to the points endpoint; the arguments
            /// go into the form unchanged, with no validation here.
            /// </summary>
            public static async Task<(int Code, object Data)> SendPointsPayments(string paymentAmount , string userId ,string type)
            {
                try
                {
                    // Both guards throw rather than return, so the catch below logs them and they
                    // reach the caller as a 404 tuple carrying the exception message.
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("OfflineMode"));
                    }
                     
                    // Only GetKey is tested for null or empty here, while the form below sends the
                    // result of GetAccessKey on the same EncodedKey.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                       throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("EmptyAccessToken"));
                    }

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("user_id", Current.AccessToken),
                        new KeyValuePair<string, string>("access_token", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("amount", paymentAmount),
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("type", type),
                    });

                    // The HTTP status code of the response is never checked; success or failure is
                    // decided only from the JSON body below. The 4 is passed through to
                    // SendWithRetry as given.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SendPointsUrl, formContent), 4);

                    var respond = await response.Content.ReadAsStringAsync();

                    // JObject.Parse throws on a body that is not a JSON object, for example an
                    // HTML error page, and that case lands in the catch as a 404.
                    var json = JObject.Parse(respond);
                    // ToString on the token makes a numeric 200 and a string "200" both match; a
                    // missing api_status gives null and falls through to the error branch.
                    if (json["api_status"]?.ToString() == "200")
                    {
                        var dataObject = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (200, dataObject);
                    }

                    // Any other api_status, such as 400 or 500, is reported to the caller as 400
                    // whatever its actual value was.
                    ErrorObject error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);

                }
                catch (Exception e)
                {
                    // The last argument is a numeric tag handed to the logger; each method in this
                    // class passes its own.
                    RetryState.LogException(e, "RequestsAsync.Payments", "SendPointsPayments", 1016);
                    // 404 here marks a local failure such as a guard, network or parse exception,
                    // not an HTTP 404, and Data is a string in this case.
                    return (404, "Request failed: " + e.Message);
                }
            }

            /// <summary>
            /// Follows the same flow as SendPointsPayments, with the Stripe token, currency and
            /// description added to the form and a different endpoint.
            /// </summary>
            public static async Task<(int Code, object Data)> SendStripePayments(string paymentAmount, string paymentCurrency, string stripeToken, string userId, string description)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("OfflineMode"));
                    }

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("EmptyAccessToken"));
                    }

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("user_id", Current.AccessToken),
                        new KeyValuePair<string, string>("access_token", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("amount", paymentAmount),
                        new KeyValuePair<string, string>("currency", paymentCurrency),
                        new KeyValuePair<string, string>("token", stripeToken),
                        new KeyValuePair<string, string>("user_id", userId),
                        new KeyValuePair<string, string>("description", description),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SendStripeUrl, formContent), 4);

                    var respond = await response.Content.ReadAsStringAsync();

                    var json = JObject.Parse(respond);
                    if (json["api_status"]?.ToString() == "200")
                    {
                        MessageObject dataObject = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (200, dataObject);
                    }

                    ErrorObject error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, "RequestsAsync.Payments", "SendStripePayments", 750);
                    return (404, "Request failed: " + e.Message);
                }
            }

            /// <summary>
            /// Sends a Google Play order id, package name, product id and purchase token to the
            /// server; the product id goes out under the item key and the token under code.
            /// </summary>
            public static async Task<(int Code, object Data)> VerifyGooglePayment(string orderId, string productPackageName, string productId, string purchaseToken, string paymentType)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("OfflineMode"));
                    }

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    {
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("EmptyAccessToken"));
                    }

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("user_id", Current.AccessToken),
                        new KeyValuePair<string, string>("access_token", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("order_id", orderId),
                        new KeyValuePair<string, string>("package_name", productPackageName),
                        new KeyValuePair<string, string>("item", productId),
                        new KeyValuePair<string, string>("code", purchaseToken),
                        new KeyValuePair<string, string>("type", paymentType)
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SendInappGoogleUrl, formContent), 4);

                    var respond = await response.Content.ReadAsStringAsync();

                    var json = JObject.Parse(respond);
                    if (json["api_status"]?.ToString() == "200")
                    {
                        MessageObject dataObject = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (200, dataObject);
                    }

                    // A non-200 reply comes back as (400, ErrorObject) only if the body also
                    // deserializes; if that throws, the catch turns it into a 404 string.
                    ErrorObject error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, "RequestsAsync.Payments", "VerifyGooglePayment", 801);
                    return (404, "Request failed: " + e.Message);
                }
            }
        }
    }
}
