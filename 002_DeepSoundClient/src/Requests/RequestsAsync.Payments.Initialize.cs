/*
 * Three payment calls share one flow: each checks a purchase-state flag and a decoded key, builds
 * a form-encoded body with the access token and a currency value, posts it through the retrying
 * API sender, and maps the reply to a status tuple. A successful reply gives 200 with the typed
 * object. Any other parsed reply gives 400 with the body read as an error object. Any thrown
 * exception, including the guard failures, is logged and returned as 404 with a localized error
 * label followed by the message.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using App.Support;
using DeepSound.Networking;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Payment;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Payments
    {
        /// <summary>
        /// Starts a payment for the given method type. The caller's fields are added after the
        /// three fixed fields, so a duplicate key such as "currency" adds a second form entry
        /// rather than replacing the first.
        /// </summary>
        public static async Task<(int apiStatus, object respond)> InitializePayment(string paymentMethod, Dictionary<string, string> sendWebData)
        { 
            try
            {
                // The guards throw so that the catch below turns them into the 404 tuple with the
                // localized text, and no request is sent.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                // A null or empty decoded key stops the request before any network call, giving
                // 404 with the currency error text.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_CheckCurrencyUser));

                //Insert data to api
                var data = new List<KeyValuePair<string, string>>
                {
                    new("currency", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new("server_key", Current.AccessToken),
                    new("type", paymentMethod)
                };

                foreach (var item in sendWebData)
                {
                    data.Add(new KeyValuePair<string, string>(item.Key, item.Value));
                }

                FormUrlEncodedContent formContent = new FormUrlEncodedContent(data);
                // The post is passed as a lambda so the sender can invoke it itself. Each
                // invocation posts the same formContent instance created above.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.InitializePaymentUrl, formContent), 4);
                var respond = await response.Content.ReadAsStringAsync();
                // A body that deserializes to null, or to any status other than 200, falls to the
                // error path. Text that isn't valid JSON throws and ends in the catch as 404.
                var respondObject = JsonConvert.DeserializeObject<InitializePaymentObject>(respond);
                if (respondObject?.Status == 200)
                {
                    //Auth Api Successfully. 

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                    // Reached only if the flag check just above still passes after the await, so a
                    // 200 reply can still end as 404.
                    return (200, respondObject);
                }

                var errorObject = JsonConvert.DeserializeObject<ErrorObject>(respond);
                // The 400 code is set here and is not taken from the server reply.
                return (400, errorObject);
            }
            catch (Exception e)
            {
                // The numeric argument goes to the logger as-is, next to the class and method
                // names.
                RetryState.LogException(e, nameof(Payments), nameof(InitializePayment), 243);
                // The label and the exception message are joined with no separator.
                return (404, Application.Context.GetText(Resource.String.Lbl_Error)+ e.Message);
            }
        }

        /// <summary>
        /// Follows the same flow as InitializePayment but sends only fixed fields. The card token
        /// and price are passed through as given, with no check that they are non-empty.
        /// </summary>
        public static async Task<(int apiStatus, object respond)> InitializeSecurionPay(string cardPaymentToken, string price)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_CheckCurrencyUser));

                //Insert data to api
                var data = new List<KeyValuePair<string, string>>
                {
                    new("server_key", Current.AccessToken),
                    new("currency", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new("token", cardPaymentToken),
                    new("price", price),
                };

                // Here the content is built inside the lambda, so each invocation gets a new
                // content object.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SecurionPayUrl, new FormUrlEncodedContent(data)), 4);
                var respond = await response.Content.ReadAsStringAsync();
                var respondObject = JsonConvert.DeserializeObject<InitializeSecurionPayObject>(respond);
                if (respondObject?.Status == 200)
                {
                    //Auth Api Successfully. 

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                    return (200, respondObject);
                }

                var errorObject = JsonConvert.DeserializeObject<ErrorObject>(respond);
                return (400, errorObject);
            }
            catch (Exception e)
            {
                RetryState.LogException(e, nameof(Payments), nameof(InitializeSecurionPay), 650);
                return (404, Application.Context.GetText(Resource.String.Lbl_Error) + e.Message);
            }
        }

        /// <summary>
        /// Reports a store purchase with its purchase token, product id and order id. Success is
        /// judged by the reply's "error" field rather than a status code.
        /// </summary>
        public static async Task<(int apiStatus, object respond)> ApiKeyPaymentGooglePlay(string google_play_purchase_token, string google_play_product_id, string google_play_order_id)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(Application.Context.GetText(Resource.String.Lbl_CheckYourInternetConnection));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(Application.Context.GetText(Resource.String.Lbl_Error_CheckCurrencyUser));

                //Insert data to api
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("server_key", Current.AccessToken),
                    new KeyValuePair<string, string>("currency", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new KeyValuePair<string, string>("google_play_purchase_token", google_play_purchase_token),
                    new KeyValuePair<string, string>("google_play_product_id", google_play_product_id),
                    new KeyValuePair<string, string>("google_play_order_id", google_play_order_id),
                });

                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.MessageUrl, formContent), 4);
                var respond = await response.Content.ReadAsStringAsync();
                // JObject.Parse throws on text that isn't a JSON object, which ends in the 404
                // path.
                var json = JObject.Parse(respond);
                // A missing "error" field counts as "False", so a reply without it is treated as
                // success. Any other value, for example "True", leads to 400.
                string error = json["error"]?.ToString() ?? "False";
                if (error == "False")
                {
                    //Auth Api Successfully. 
                    var respondObject = JsonConvert.DeserializeObject<MessageObject>(respond);
                    return (200, respondObject);
                }
                
                var errorObject = JsonConvert.DeserializeObject<ErrorObject>(respond);
                return (400, errorObject);
            }
            catch (Exception e)
            {
                RetryState.LogException(e, nameof(Payments), nameof(ApiKeyPaymentGooglePlay), 935);
                return (404, Application.Context.GetText(Resource.String.Lbl_Error) + e.Message);
            }
        }
    }
}
