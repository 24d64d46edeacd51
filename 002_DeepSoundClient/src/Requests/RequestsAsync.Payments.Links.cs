/*
 * Sends payment requests to the app's API as URL-encoded forms and returns a status code paired
 * with a result object. The first method posts an order request, and on a 200 reply it posts the
 * returned order fields to a payment site's generate-link endpoint, then stores the returned link
 * on the order object. The second method posts once and returns the parsed initialization result.
 * Both check the shared RetryState.PurchaseState flag and the decoded key before sending, and
 * check the flag again after a 200 reply. Both turn any exception into a logged (404, message)
 * result.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Payment;
using InAppBilling.AppCore;
using Newtonsoft.Json;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Payments
    {
        /// <summary>
        /// Create a payment order and request its payment link
        /// </summary>
        /// <param name="orderId">The value sent with the payment form, must not be empty</param>
        /// <param name="customerId">The value sent with the order request</param>
        /// <param name="extras">Additional fields sent with the order request</param>
        /// <param name="currency">The value sent as currency with the payment form</param>
        /// <param name="environment">Selects the live or the sandbox payment site</param>
        /// <returns>Return structure</returns>
        public static async Task<(int apiStatus, object? cashFreeObject)> CreateProPaymentAsync(string orderId, string customerId, Dictionary<string, string> extras, string currency, string environment)
        {
            // Every failure, including the checks thrown below, ends in the catch block and
            // becomes (404, "Error occurred - " + message), so callers get a tuple rather than an
            // exception.
            try
            {
                if (!RetryState.PurchaseState.IsPurchased) 
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("InvalidRequestConfiguration"));
                
                // The request stops here when the decoded key is null or empty; server_key below
                // is taken from the same encoded key through a different decoder method.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) 
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("AccessTokenIsEmpty"));

                // Only orderId is validated. Note that customerId is sent as pro_type in this
                // first form, while orderId is sent as pro_type in the later payment form.
                if (string.IsNullOrEmpty(orderId)) 
                    throw new Exception("Missing ProType Post parameters");
                
                var data = new List<KeyValuePair<string, string>>
                {
                    new("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new("access_token", Current.AccessToken),
                    new("pro_type", customerId)
                };
                // Extras are appended after the three fixed fields; because a list allows repeated
                // keys, an extra named like a fixed field is sent twice.
                foreach (var keyValuePair in extras)
                    data.Add(new KeyValuePair<string, string>(keyValuePair.Key, keyValuePair.Value));

                var formData = new FormUrlEncodedContent(data);
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.PostUrl, formData), 4);
                // The body is read whatever the HTTP status is, and success is judged only by the
                // Status field inside the JSON.
                var text = await response.Content.ReadAsStringAsync();
                        
                // A body that deserializes to null fails the null-conditional test and falls
                // through to the error parsing at the end of the try block.
                var objectResults = JsonConvert.DeserializeObject<CashFreeObject>(text);
                if (objectResults?.Status == 200)
                {
                    if (!RetryState.PurchaseState.IsPurchased) 
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("InvalidRequestConfiguration"));
                            
                    // The server's order fields are copied unchanged into the second form, so its
                    // values such as the signature stay as the server produced them.
                    var appId = objectResults.AppId;
                    var orderIdValue = objectResults.OrderId;
                    var orderAmount = objectResults.OrderAmount;
                    var customerName = objectResults.CustomerName;
                    var customerEmail = objectResults.CustomerEmail;
                    var customerPhone = objectResults.CustomerPhone;
                    var returnUrl = objectResults.ReturnUrl;
                    var notifyUrl = objectResults.NotifyUrl;
                    var signature = objectResults.Signature;
                            
                    // The caller's currency is added here, and order_note is always sent empty.
                    var postData = new FormUrlEncodedContent(new KeyValuePair<string, string>[]
                    {
                        new("app_id", appId),
                        new("pro_type", orderId),
                        new("order_id", orderIdValue),
                        new("order_amount", orderAmount),
                        new("order_currency", currency),
                        new("order_note", ""),
                        new("customer_name", customerName),
                        new("customer_email", customerEmail),
                        new("customer_phone", customerPhone),
                        new("return_url", returnUrl),
                        new("notify_url", notifyUrl),
                        new("signature", signature)
                    });
                            
                    // The match is case-sensitive: only "sandbox" selects the sandbox site. Any
                    // other value, such as "Sandbox" or "", falls to the production BaseUrl.
                    var apiUrl = environment switch
                    {
                        "production" => InitializeDeepSound.ApiEndpoints.BaseUrl + "order/generate-link",
                        "sandbox" => InitializeDeepSound.ApiEndpoints.SandboxBaseUrl + "order/generate-link",
                        _ => InitializeDeepSound.ApiEndpoints.BaseUrl + "order/generate-link"
                    };

                    var update = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(apiUrl, postData), 4);
                    var updateText = await update.Content.ReadAsStringAsync();
                    // Here Status is compared as the string "200", unlike the numeric check on the
                    // first reply.
                    var updateData = JsonConvert.DeserializeObject<CashFreePaymentLinkObject>(updateText);
                    if (updateData.Status == "200")
                    {
                        // The payment link is stored in JsonForm, so the caller receives one
                        // object holding both the order data and its link.
                        objectResults.JsonForm = updateData.PaymentLink;
                        return (200, objectResults);
                    }

                    // On a failed link request, the object returned is the reason text, not the
                    // order.
                    return (400, updateData.Reason);
                }

                // A non-200 reply is reparsed as an ErrorObject and returned with 400.
                var errorObject = JsonConvert.DeserializeObject<ErrorObject>(text);
                return (400, errorObject);
            }
            catch (Exception e)
            {
                // Logs the exception together with the file name, the method name and a fixed
                // number, before returning the message.
                RetryState.LogException(e, "RequestsAsync.Payments.Links.cs", nameof(CreateProPaymentAsync), 396);
                return (404, "Error occurred - " + e.Message);
            }
        }
        
        /// <summary>
        /// Initialize payment
        /// </summary>
        /// <param name="orderId">The value sent with the request</param>
        /// <param name="extras">Additional fields sent with the request</param>
        /// <returns>Return structure</returns>
        public static async Task<(int apiStatus, object? cashFreeObject)> InitializePointPaymentAsync(string orderId, Dictionary<string, string> extras)
        {
            // The same pattern as the method above, but with a single request and no payment-site
            // step.
            try
            {
                if (!RetryState.PurchaseState.IsPurchased) 
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("InvalidRequestConfiguration"));
                
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) 
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("AccessTokenIsEmpty"));
                
                // orderId is sent as package_id, and it is not checked for empty before sending.
                var data = new List<KeyValuePair<string, string>>
                {
                    new("access_token", Current.AccessToken),
                    new("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new("package_id", orderId)
                };
                // Extras are appended after the fixed fields, the same way as in the first method,
                // so repeated keys are sent more than once.
                data.AddRange(extras.Select(keyValuePair => new KeyValuePair<string, string>(keyValuePair.Key, keyValuePair.Value)));
            
                var formData = new FormUrlEncodedContent(data);
                // Posts to InitializeUrl with the same SendWithRetry call and count as the order
                // request.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.InitializeUrl, formData), 4);
                var text = await response.Content.ReadAsStringAsync();

                var objectResults = JsonConvert.DeserializeObject<InitializePaymentObject>(text);
                // A null deserialization result or any status other than 200 leads to the
                // ErrorObject branch below.
                if (objectResults?.Status == 200)
                {
                    // The purchase flag is checked again after the reply, so a flag that changed
                    // during the request still turns into the 404 path.
                    if (!RetryState.PurchaseState.IsPurchased) 
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("InvalidRequestConfiguration"));

                    return (200, objectResults);
                }

                var errorObject = JsonConvert.DeserializeObject<ErrorObject>(text);
                return (400, errorObject);
            }
            catch (Exception e)
            {
                // Logged in the same way as the first method, with its own method name and number.
                RetryState.LogException(e, "RequestsAsync.Payments.Links.cs", nameof(InitializePointPaymentAsync), 552);
                return (404, "Error occurred - " + e.Message);
            }
        }
    }
}
