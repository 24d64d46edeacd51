/*
 * Sends three event requests to the DeepSound API: fetch an event, fetch a download ticket for it,
 * and delete it. Each posts the same form of access token, server key and event id. Each method
 * first checks the purchase state and that a key can be decoded, then posts through SendWithRetry
 * with 4, reads the body and branches on its "api_status" field. A "200" status gives the typed
 * response with code 200, and any other or missing status gives an ErrorObject with code 400. Any
 * exception is logged and becomes code 404 with an "Error: " string, so callers must pick the cast
 * from the returned code.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DeepSoundClient.Classes.Event;
using DeepSoundClient.Classes.Global;
using DeepSound.Networking;
using App.Support;
using InAppBilling.AppCore;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Event
    {
        //######################## Get Event info (asynchronous) ############ 

        public static async Task<(int apiStatus, object respond)> GetEventById(string eventId)
        {
            try
            {
                // Both guards throw instead of returning, so a failed check ends in the catch
                // below and the caller gets 404 with the exception message, not a 400 error
                // object.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception("Must Login !");

                // A null or empty decoded key stops the request here, before any client is fetched
                // or network call made.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception("Having trouble purchase, please try again later.");

                var client = DeepSoundApi.GetClient();

                // The token, server key and event id go as a URL-encoded form body.
                var formContent = new FormUrlEncodedContent(
                [
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new KeyValuePair<string, string>("event_id", eventId)
                ]);

                // SendWithRetry receives a delegate rather than a started task, so it can start
                // the post itself; 4 is passed as its retry setting.
                var response = await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.GetEvent, formContent), 4);
                var stringContent = await response.Content.ReadAsStringAsync();
                // A body that is not JSON makes Parse throw and ends as 404; a body without
                // "api_status" falls back to "400" and so takes the default branch.
                switch (JObject.Parse(stringContent)["api_status"]?.ToString() ?? "400")
                {
                    case "200":
                        // Only the 200 branch deserializes into the event type, so callers may
                        // cast respond to GetEventObject only when the code is 200.
                        var respond = JsonConvert.DeserializeObject<GetEventObject>(stringContent);
                        return (200, respond);
                    default:
                        var error = JsonConvert.DeserializeObject<ErrorObject>(stringContent);
                        // Every non-200 server status collapses to 400 here, so the server's
                        // actual status is only readable from the error object.
                        return (400, error);
                }
            }
            catch (Exception e)
            {
                // The logger gets the class name, method name and a fixed number that differs per
                // method.
                RetryState.LogException(e, nameof(Event), nameof(GetEventById), 175);
                // This 404 marks a local failure (guard, network or parse), not an HTTP 404 from
                // the server.
                return (404, "Error: " + e.Message);
            }
        }
         
        //######################## Get Download Ticket (asynchronous) ############ 

        public static async Task<(int apiStatus, object respond)> GetDownloadTicket(string eventId)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception("Must Login !");

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception("Having trouble purchase, please try again later.");
                 
                var client = DeepSoundApi.GetClient();

                var formContent = new FormUrlEncodedContent(
                [
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new KeyValuePair<string, string>("event_id", eventId)
                ]);

                var response = await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.GetDownloadTicket, formContent), 4);
                var stringContent = await response.Content.ReadAsStringAsync();
                switch (JObject.Parse(stringContent)["api_status"]?.ToString() ?? "400")
                {
                    case "200":
                        // On success the body maps to DownloadTicketEventObject rather than the
                        // event type used by GetEventById.
                        var respond = JsonConvert.DeserializeObject<DownloadTicketEventObject>(stringContent);
                        return (200, respond);
                    default:
                        var error = JsonConvert.DeserializeObject<ErrorObject>(stringContent);
                        return (400, error);
                }
            }
            catch (Exception e)
            {
                // Same failure path as GetEventById, with its own method name and number for the
                // log.
                RetryState.LogException(e, nameof(Event), nameof(GetDownloadTicket), 350);
                return (404, "Error: " + e.Message);
            }
        }

        //######################## Delete Event (asynchronous) ############ 

        public static async Task<(int apiStatus, object respond)> DeleteEvent(string eventId)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception("Must Login !");

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception("Having trouble purchase, please try again later.");

                var client = DeepSoundApi.GetClient();

                var formContent = new FormUrlEncodedContent(
                [
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new KeyValuePair<string, string>("event_id", eventId)
                ]);

                var response = await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.DeleteEvent, formContent), 4);
                var stringContent = await response.Content.ReadAsStringAsync();
                switch (JObject.Parse(stringContent)["api_status"]?.ToString() ?? "400")
                {
                    case "200":
                        // A successful delete returns only a MessageObject, with no event data.
                        var respond = JsonConvert.DeserializeObject<MessageObject>(stringContent);
                        return (200, respond);
                    default:
                        var error = JsonConvert.DeserializeObject<ErrorObject>(stringContent);
                        return (400, error);
                }
            }
            catch (Exception e)
            {
                RetryState.LogException(e, nameof(Event), nameof(DeleteEvent), 263);
                return (404, "Error: " + e.Message);
            }
        }
    }
}
