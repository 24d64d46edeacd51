/*
 * Sends coin-purchase payment requests to the DeepSound API through three endpoints and reports
 * each outcome as a status code plus a response object. Every method first checks the purchase
 * flag read through RetryState and a key decoded from PurchaseVerifier.EncodedKey. It then posts a
 * form carrying the current access token, a payment_method value decoded from that same encoded
 * key, and the dollar amount. Replies are read as JSON: success yields 200 with a parsed body, a
 * server refusal yields 400 with an ErrorObject, and any thrown exception yields 404 with a
 * localized error string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Payment;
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
            /// Posts the amount and receipt data to InitializePaymentUrl. It returns (200,
            /// MessageObject) when api_status is 200, (400, ErrorObject) otherwise, and (404,
            /// string) if anything throws, so callers must check the code before casting respond.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> CreateCoinPaymentIntent(string amount, string receiptData)
            {
                var respond = new object();

                try
                {
                    // Both guards throw into the catch below, so a failed check surfaces as 404
                    // with the localized message rather than as 400.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_You_are_not));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_You_are_not));

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("payment_method", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("amount_dollar", amount),
                        new KeyValuePair<string, string>("receipt_data", receiptData)
                    });

                    // The request is passed as a lambda so SendWithRetry can invoke PostAsync
                    // itself, with 4 as its second argument; the form content is built once,
                    // outside the lambda.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.InitializePaymentUrl, formContent), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // api_status is compared as text, so a JSON number 200 and a string "200" both
                    // match. A missing field falls back to "400" and takes the error path. A body
                    // that is not a JSON object makes JObject.Parse throw, which gives 404.
                    var apiStatus = JObject.Parse(json)["api_status"]?.ToString() ?? "400";
                    if (apiStatus is "200")
                    {
                        respond = JsonConvert.DeserializeObject<MessageObject>(json);

                        return (200, respond);
                    }

                    // Any non-200 status, including the "400" fallback, is deserialized as
                    // ErrorObject; fields absent from the body stay at their defaults.
                    respond = JsonConvert.DeserializeObject<ErrorObject>(json);

                    return (400, respond);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // On failure the reply becomes a plain string: the localized error prefix
                    // followed by the exception message.
                    respond = Android.App.Application.Context.GetText(Resource.String.Lbl_error_occurred) + e.Message;

                    return (404, respond);
                }
            }

            /// <summary>
            /// Same flow as CreateCoinPaymentIntent, but it sends email and user_name instead of
            /// receipt data and posts to CoinbaseUrl.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> CreateCoinPaymentCoinbase(string amount, string email, string username)
            {
                var respond = new object();

                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_You_are_not));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_You_are_not));

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("payment_method", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("amount_dollar", amount),
                        new KeyValuePair<string, string>("email", email),
                        new KeyValuePair<string, string>("user_name", username)
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CoinbaseUrl, formContent), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    var apiStatus = JObject.Parse(json)["api_status"]?.ToString() ?? "400";
                    if (apiStatus is "200")
                    {
                        respond = JsonConvert.DeserializeObject<MessageObject>(json);

                        return (200, respond);
                    }

                    respond = JsonConvert.DeserializeObject<ErrorObject>(json);

                    return (400, respond);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    respond = Android.App.Application.Context.GetText(Resource.String.Lbl_error_occurred) + e.Message;

                    return (404, respond);
                }
            }

            /// <summary>
            /// Uses the same guards and form as the other methods, plus email, and posts to
            /// SecurionPayUrl. Unlike them, success is read from
            /// InitializeSecurionPayObject.Status, and the whole parsed object is returned instead
            /// of a MessageObject.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> CreateCoinPaymentSecurionPay(string amount, string email)
            {
                var respond = new object();

                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_You_are_not));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_You_are_not));

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                       new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("payment_method", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("amount_dollar", amount),
                        new KeyValuePair<string, string>("email", email)
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SecurionPayUrl, formContent), 4);
                    var json = await response.Content.ReadAsStringAsync();
                    // A null deserialization result, for example from a body of "null", fails the
                    // check below and goes to the ErrorObject path.
                    var data = JsonConvert.DeserializeObject<InitializeSecurionPayObject>(json);
                    if (data != null && data.Status == 200)
                    {
                        // The purchase flag is checked again after the awaited request because it
                        // is shared state read through RetryState. If it has changed meanwhile,
                        // the parsed success is discarded and the catch returns 404.
                        if (!RetryState.PurchaseState.IsPurchased)
                            throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_You_are_not));

                        respond = data;
                        return (200, respond);
                    }

                    respond = JsonConvert.DeserializeObject<ErrorObject>(json);

                    return (400, respond);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    respond = Android.App.Application.Context.GetText(Resource.String.Lbl_error_occurred) + e.Message;

                    return (404, respond);
                }
            }
        }
    }
}
