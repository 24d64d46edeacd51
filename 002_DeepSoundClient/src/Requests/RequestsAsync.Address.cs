/*
 * Wraps the address endpoints of the server API (list, create, edit and delete) as async calls
 * that each return an (apiStatus, respond) tuple instead of throwing. Each method runs the same
 * guards, builds a form-encoded body with the session's access token and a server key decoded from
 * PurchaseVerifier.EncodedKey, and posts it to a path appended to the base string decoded from
 * that same key. The reply's "status" field picks the outcome: 200 with a typed object, 400 with
 * an ErrorObject, or 404 with an "Error: ..." string when anything throws. Callers must switch on
 * apiStatus before casting respond.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DeepSoundClient.Classes.Address;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        //========================= Address  ==========================

        public static partial class Address
        {
            /// <summary>
            /// Fetches one page of the user's addresses. Limit and offset are strings and go to the
            /// server unchanged, so the defaults ask for the first 15 rows; a caller wanting the
            /// second page would pass offset "15".
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetAddressListAsync(string limit = "15", string offset = "0")
            {
                try
                {
                    // Both guards throw inside the try, so a missing purchase or an empty base
                    // string never reaches the network and comes back as apiStatus 404 with the
                    // localized message after "Error: ".
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_account_text));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text));


                    // The form is sent in this order: user id, access token, server key, then the
                    // paging values. Null values from UserDetails or Current are passed straight
                    // into the form.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("offset", offset),
                        new KeyValuePair<string, string>("limit", limit),
                    });
                    // The request URL is the decoded base string followed by the endpoint path.
                    // PostRequestApi returns the body as a string, which the status check below
                    // reads directly.
                    var respond = await DeepSoundTools.PostRequestApi(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey) + "/fetch-address-list", formContent);
                    // The status is compared as text: a numeric 200 in the JSON turns into "200"
                    // and matches. A missing "status" gives null and takes the error branch. A
                    // body that is not JSON makes Parse throw, which ends in the 404 branch.
                    if (JObject.Parse(respond)["status"]?.ToString() == "200")
                    {
                        var data = JsonConvert.DeserializeObject<DataAddressList>(respond);
                        // The element name apiStatus matches the declared (apiStatus, respond)
                        // return tuple; elements still bind by position.
                        return (apiStatus: 200, data);
                    }
                    else
                    {
                        // Any non-200 reply is read as an ErrorObject and reported as 400,
                        // whatever status the server actually sent.
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (apiStatus: 400, error);
                    }
                }
                catch (Exception exception)
                {
                    // The failure is only printed to the console and the exception message is
                    // returned, so the caller sees a string rather than a typed object under 404.
                    DeepSoundTools.PrintConsole(exception.Message, Console.ForegroundColor, 3034);
                    return (apiStatus: 404, respond: "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Creates an address from the given fields and returns the new record as a
            /// CreateAddressObject under 200.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> CreateAddressAsync(string name,
                string phone, string country, string city, string zip, string address)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_account_text));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text));


                    // Unlike the list and edit forms, this one carries no user_id field; the token
                    // and key identify the caller.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("name", name),
                        new KeyValuePair<string, string>("phone", phone),
                        new KeyValuePair<string, string>("country", country),
                        new KeyValuePair<string, string>("city", city),
                        new KeyValuePair<string, string>("zip", zip),
                        new KeyValuePair<string, string>("address", address),
                    });
                    // SendWithRetry posts again while the post fails on the network.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey) + "/create-address", formContent), 4);
                    // SendWithRetry yields the HttpResponseMessage, so the body still has to be
                    // read here before the status can be checked.
                    var respond = await response.Content.ReadAsStringAsync();
                    if (JObject.Parse(respond)["status"]?.ToString() == "200")
                    {
                        var data = JsonConvert.DeserializeObject<CreateAddressObject>(respond);
                        return (apiStatus: 200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (apiStatus: 400, error);
                    }
                }
                catch (Exception exception)
                {
                    // This path logs through RetryState.LogException with the class and method
                    // names, whereas the list and edit paths print to the console.
                    RetryState.LogException(exception, "RequestsAsync.Address", "CreateAddressAsync", 110);
                    return (apiStatus: 404, respond: "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Edits the address named by id with the given fields. The reply is parsed as the same
            /// CreateAddressObject used for creation.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> EditAddressAsync(string id,string name,
                string phone,string country,string city,string zip,string address)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_account_text));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text));


                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("user_id", UserDetails.UserId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("name", name),
                        new KeyValuePair<string, string>("phone", phone),
                        new KeyValuePair<string, string>("country", country),
                        new KeyValuePair<string, string>("city", city),
                        new KeyValuePair<string, string>("zip", zip),
                        new KeyValuePair<string, string>("address", address),
                    });
                    // The edit goes through PostRequestApi, like the list call, rather than the
                    // retrying client used by create and delete.
                    var respond = await DeepSoundTools.PostRequestApi(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey) + "/edit-address", formContent);
                    if (JObject.Parse(respond)["status"]?.ToString() == "200")
                    {
                        var data = JsonConvert.DeserializeObject<CreateAddressObject>(respond);
                        return (apiStatus: 200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (apiStatus: 400, error);
                    }
                }
                catch (Exception exception)
                {
                    DeepSoundTools.PrintConsole(exception.Message, Console.ForegroundColor, 3034);
                    return (apiStatus: 404, respond: "Error: " + exception.Message);
                }
            }

            /// <summary>
            /// Deletes the address with the given id; only the token, key and id are posted.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> DeleteAddressesAsync(string id)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_account_text));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text));


                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("id", id),
                    });
                    // As in CreateAddressAsync, the post is wrapped in SendWithRetry with a count
                    // of 4 and the body is read afterwards.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey) + "/delete-address", formContent), 4);
                    var respond = await response.Content.ReadAsStringAsync();
                    if (JObject.Parse(respond)["status"]?.ToString() == "200")
                    {
                        // A successful delete returns only a MessageObject, not the removed
                        // address.
                        var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (apiStatus: 200, data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (apiStatus: 400, error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, "RequestsAsync.Address", "DeleteAddressesAsync", 208);
                    return (apiStatus: 404, respond: "Error: " + exception.Message);
                }
            }
        }
    }
}
