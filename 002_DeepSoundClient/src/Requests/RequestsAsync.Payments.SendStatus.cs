/*
 * Reports payment outcomes to the server through three methods that share one flow. Each checks
 * that a purchase state is set and a decoded key is non-empty, then posts a form with the access
 * token, an app id and the transaction id. The post goes through DeepSoundApi.SendWithRetry, and
 * the reply is read as JSON. Each method returns a (status, payload) tuple: 200 with a
 * MessageObject, 400 with an ErrorObject, or 404 with a message string when anything throws.
 * Callers must check the int before casting the dynamic payload.
 */
namespace DeepSoundClient.Requests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using App.Support;
    using DeepSound.Networking;
    using InAppBilling.AppCore;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using DeepSoundClient.Classes.Global;

    public static partial class RequestsAsync
    {
        public static partial class Payments
        {
            /// <summary>
            /// Posts a transaction id plus caller-supplied fields to the PaymentPaypal endpoint and
            /// maps the reply to a status tuple.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> SendPaymentStatus(string transactionId, Dictionary<string, string> data)
            {
                try
                {
                    // The method throws when the purchase state is not set. The catch block below
                    // turns this into a 404 result, so no request is sent.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SendPaymentStatus Exception: ShowSubscriptionPlanSystem >> False !"));

                    // The key decoded from PurchaseVerifier.EncodedKey must be non-empty before
                    // any form data is built. An empty or null result also ends in the 404 path.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SendPaymentStatus Exception: Package Name String Is Null !"));

                    // These fixed fields come first in the form. Entries from the data dictionary
                    // are appended after them.
                    List<KeyValuePair<string, string>> postData = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("app_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("transaction_id", transactionId),
                    };

                    // Appending to a list rather than a dictionary means a data key such as
                    // "transaction_id" is sent twice, not replaced. A null data argument throws
                    // here and yields a 404 result.
                    postData.AddRange(data.Select(item => new KeyValuePair<string, string>(item.Key, item.Value)));

                    var content = new FormUrlEncodedContent(postData);
                    // SendWithRetry receives a lambda, so each attempt calls PostAsync again
                    // instead of awaiting one finished task. Every attempt posts the same content
                    // instance.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.PaymentPaypal, content), 4);

                    // Get the response string.
                    string respond = await response.Content.ReadAsStringAsync();
                    //Convert this string value to JSON code.
                    var messageObject = JsonConvert.DeserializeObject<MessageObject>(respond);
                    // The status is compared as the string "200". A null result from deserializing
                    // an empty body, or any other status, falls through to the ErrorObject branch.
                    if (messageObject?.Status == "200")
                    {
                        // The purchase state is read again after the awaited request. If it is no
                        // longer set, a reply the server accepted still becomes a 404 result.
                        if (!RetryState.PurchaseState.IsPurchased)
                            throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SendPaymentStatus Exception: ShowSubscriptionPlanSystem >> False !"));
                        return (200, messageObject);
                    }

                    // The same response text is deserialized a second time, now as ErrorObject,
                    // and returned with 400.
                    return (400, JsonConvert.DeserializeObject<ErrorObject>(respond));
                }
                catch (Exception e)
                {
                    // The exception is logged with the class and method names and the number 601
                    // before a result is returned.
                    RetryState.LogException(e, "RequestsAsync.Payments", "SendPaymentStatus", 601);
                    // Error detail here is a plain string rather than an ErrorObject, which is why
                    // the tuple's second item is dynamic.
                    return (404, "SendPaymentStatus Exception: " + e.Message);
                }
            }

            /// <summary>
            /// Follows the same steps as SendPaymentStatus but posts to InitializePaymentUrl. The
            /// app_id field comes before "s" in the form order.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> SendPaymentModalStatus(string transactionId, Dictionary<string, string> data)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SendPaymentModalStatus Exception: ShowSubscriptionPlanSystem >> False !"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SendPaymentModalStatus Exception: Package Name String Is Null !"));

                    List<KeyValuePair<string, string>> postData = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("app_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("transaction_id", transactionId),
                    };

                    postData.AddRange(data.Select(item => new KeyValuePair<string, string>(item.Key, item.Value)));

                    var content = new FormUrlEncodedContent(postData);
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.InitializePaymentUrl, content), 4);

                    // Get the response string.
                    string respond = await response.Content.ReadAsStringAsync();
                    //Convert this string value to JSON code.
                    var messageObject = JsonConvert.DeserializeObject<MessageObject>(respond);
                    if (messageObject?.Status == "200")
                    {
                        if (!RetryState.PurchaseState.IsPurchased)
                            throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SendPaymentModalStatus Exception: ShowSubscriptionPlanSystem >> False !"));
                        return (200, messageObject);
                    }

                    return (400, JsonConvert.DeserializeObject<ErrorObject>(respond));
                }
                catch (Exception e)
                {
                    // The logged number is 292 here, so entries from this method can be told apart
                    // from SendPaymentStatus.
                    RetryState.LogException(e, "RequestsAsync.Payments", "SendPaymentModalStatus", 292);
                    return (404, "SendPaymentModalStatus Exception: " + e.Message);
                }
            }

            /// <summary>
            /// Takes no extra dictionary and sends a fixed five-field form to PaymentPaypalRequest.
            /// paymentType travels as the "method" field and requestId as "request_id".
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> SendPaymentRequestStatus(string paymentType, string transactionId, string requestId)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SendPaymentRequestStatus Exception: ShowSubscriptionPlanSystem >> False !"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SendPaymentRequestStatus Exception: Package Name String Is Null !"));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("s", Current.AccessToken),
                        new KeyValuePair<string, string>("app_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("method", paymentType),
                        new KeyValuePair<string, string>("transaction_id", transactionId),
                        new KeyValuePair<string, string>("request_id", requestId)
                    });

                    // Uses the same retry wrapper as the other two methods, again with the
                    // argument 4 and a lambda that re-issues the POST.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.PaymentPaypalRequest, formContent), 4);

                    // Get the response string.
                    string respond = await response.Content.ReadAsStringAsync();

                    //Convert this string value to JSON code.
                    var json = JObject.Parse(respond);
                    // Success is read from the raw "api_status" field instead of
                    // MessageObject.Status. A missing field defaults to "400", so a reply without
                    // it takes the error branch. JObject.Parse throws on a body that is not a JSON
                    // object, which leads to the 404 path.
                    var apiStatus = json["api_status"]?.ToString() ?? "400";
                    if (apiStatus == "200")
                    {
                        // json code to Object Model Mapping
                        var contentResult = JsonConvert.DeserializeObject<MessageObject>(respond);
                        // The MessageObject is built only after api_status has been confirmed as
                        // "200" through the JObject.
                        return (200, contentResult);
                    }

                    var contentResultError = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, contentResultError);
                }
                catch (Exception e)
                {
                    // Logged with the number 895. The returned string prefixes the exception
                    // message with the method name.
                    RetryState.LogException(e, "RequestsAsync.Payments", "SendPaymentRequestStatus", 895);
                    return (404, "SendPaymentRequestStatus Exception: " + e.Message);
                }
            }
        }
    }
}
