/*
 * Wraps the server's event endpoints as static async methods, each returning a status code plus an
 * object that the caller must cast according to that code. Each method builds form content with
 * the current access token, posts it, reads the body as a string, and chooses a type to
 * deserialize from the body's status. A status of 200 gives the endpoint's own result type,
 * anything else gives an ErrorObject paired with 400, and any thrown exception is logged and
 * turned into 404 with a message string. Six of the methods first check connectivity and show a
 * report instead of sending. CreateEventAsync and BuyTicketEventAsync instead require
 * RetryState.PurchaseState.IsPurchased and a non-empty decoded key, throwing otherwise, and send
 * through SendWithRetry with a count of 4.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MimeTypes;
using DeepSoundClient.Classes.Common;
using DeepSoundClient.Classes.Event;
using DeepSoundClient.Classes.Global;
using System.Collections.Generic;
using App.Support;
using DeepSound.Networking;
using InAppBilling.AppCore;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Event
        {
            /// <summary>
            /// Fetches a page of events. Limit and offset are strings sent as form fields exactly
            /// as given, so with the defaults the request asks for 15 events starting at offset 0.
            /// Of the methods here, this is the only one that sends no server_key field.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetEventsAsync(string limit = "15", string offset = "0")
            {
                try
                {
                    // When offline, nothing is sent and the caller gets 404 with the localized
                    // connection message as a plain string rather than a result object.
                    if (Methods.CheckConnectivity())
                    {
                        FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("limit", limit),
                            new KeyValuePair<string, string>("offset", offset)
                        });

                        // ConfigureAwait(false) lets the rest of the method resume on a pool
                        // thread. The response is disposed when the method leaves scope, which is
                        // after the body has been read into respond.
                        using var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetEvents, formContent).ConfigureAwait(false);
                        string respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        // Only the status code from the parser is used. The body is then
                        // deserialized again in full into the type chosen by that code.
                        var (apiStatus, _) = await ResultJsonParser.ParseDataJson(respond);
                        if (apiStatus == 200)
                        {
                            var data = JsonConvert.DeserializeObject< TheEventsObject >(respond);
                            // On success the parsed code is returned unchanged, so callers see 200
                            // paired with a TheEventsObject.
                            return (apiStatus, data);
                        }
                        else
                        {
                            var data = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            // Any status in the body other than 200, whatever its value, reaches
                            // the caller as 400 with the server's error object.
                            return (400, data!);
                        }
                    }
                    else
                    {
                        // This branch runs before any await, so DisplayReportResult is called on
                        // the caller's thread. If the context is null, the return line throws.
                        // The catch then reports that as (404, e.Message) instead of the
                        // connection text.
                        Methods.DisplayReportResult(Android.App.Application.Context!, Android.App.Application.Context?.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                        return (404, Android.App.Application.Context!.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from the network, the body read or JSON parsing all land here.
                    // The caller gets 404 and the exception text, so 404 means either offline or a
                    // local failure, never a server status.
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

            /// <summary>
            /// Creates an event from a multipart form. Dict supplies text fields that are added
            /// under their own keys. Image and video are local file paths, and each is attached
            /// only when it is non-empty.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> CreateEventAsync(Dictionary<string, string> dict, string image, string video)
            {
                try
                {
                    // The purchase flag and the key are checked before any content is built.
                    // Failing either one throws, and the catch below turns that into 404 with a
                    // message prefixed by "Error: ".
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ENCODED_MESSAGE_1"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ENCODED_MESSAGE_2"));

                    // A fresh GUID string is used as the multipart boundary, so it is unlikely to
                    // collide with any part's bytes.
                    Guid boundary = Guid.NewGuid();

                    // Disposing the multipart content when the method ends also disposes the parts
                    // added to it, including the file streams opened below.
                    using var formContent = new MultipartFormDataContent(boundary.ToString())
                    {
                        {new StringContent(Current.AccessToken), "access_token"},
                        {new StringContent(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), "server_key"},
                    };

                    // Keys from dict are appended after access_token and server_key. A dict key
                    // with either of those names would be sent as a second field with the same
                    // name; it would not replace the first.
                    foreach (var item in dict)
                    {
                        formContent.Add(new StringContent(item.Value), item.Key);
                    }

                    // The file is opened for reading here, so a path that does not exist throws
                    // and ends in the catch as 404 before anything is sent.
                    if (!string.IsNullOrEmpty(image))
                    {
                        var imageContent = new StreamContent(System.IO.File.OpenRead(image));
                        // The MIME type lookup gets the text after the last dot: for example, a
                        // path ending in "cover.jpg" passes "jpg". A path with no dot passes the
                        // whole path to the lookup.
                        imageContent.Headers.ContentType = new MediaTypeHeaderValue(MimeTypeMap.GetMimeType(image.Split('.').LastOrDefault()));
                        imageContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "image",
                            FileName = image.Split('\\').LastOrDefault()?.Split('/').LastOrDefault()
                        };
                        formContent.Add(imageContent);
                    }

                    // The video file is sent under the form field name "cover", not "video". Its
                    // MIME type and file name are derived the same way as the image's.
                    if (!string.IsNullOrEmpty(video))
                    {
                        var videoContent = new StreamContent(System.IO.File.OpenRead(video));
                        videoContent.Headers.ContentType = new MediaTypeHeaderValue(MimeTypeMap.GetMimeType(video.Split('.').LastOrDefault()));
                        videoContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "cover",
                            FileName = video.Split('\\').LastOrDefault()?.Split('/').LastOrDefault()
                        };
                        formContent.Add(videoContent);
                    }

                    // The request is built by hand so that the multipart content goes to the
                    // CreateEvent endpoint with POST through SendAsync.
                    var request = new HttpRequestMessage
                    {
                        RequestUri = new Uri(InitializeDeepSound.ApiEndpoints.CreateEvent),
                        Method = HttpMethod.Post,
                        Content = formContent
                    };

                    // The send is started here and its task is passed to SendWithRetry along with
                    // 4. As in BuyTicketEventAsync, no ConfigureAwait(false) is used, so
                    // continuations return to the caller's context when there is one.
                    var response = await DeepSoundApi.SendWithRetry(DeepSoundApi.GetClient().SendAsync(request), 4);
                    string respond = await response.Content.ReadAsStringAsync();

                    // The status is read straight from the JSON as a string and compared with
                    // "200", so both a numeric 200 and a string "200" match. A missing status
                    // gives null and falls into the error branch. A body that is not a JSON object
                    // throws and ends in the catch.
                    var apiStatus = JObject.Parse(respond)["status"]?.ToString();
                    if (apiStatus == "200")
                    {
                        var data = JsonConvert.DeserializeObject<CreateEventObject>(respond);
                        // The code returned here is the literal 200, not a parsed value.
                        return (200, data);
                    }
                    else
                    {
                        var data = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, data!);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // The message is prefixed with "Error: ", whereas the connectivity-checked
                    // methods return the bare message.
                    return (404, "Error: " + e.Message);
                }
            }

            /// <summary>
            /// Fetches a single event. The id is sent in the event_id field together with the
            /// access token and server key.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetEventByIdAsync(string id)
            {
                try
                {
                    if (Methods.CheckConnectivity())
                    {
                        FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("event_id", id)
                        });

                        using var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetEvent, formContent).ConfigureAwait(false);
                        string respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        var (apiStatus, _) = await ResultJsonParser.ParseDataJson(respond);
                        if (apiStatus == 200)
                        {
                            // Same post, read and status check as GetEventsAsync, but a successful
                            // body becomes a GetEventObject.
                            var data = JsonConvert.DeserializeObject<GetEventObject>(respond);
                            return (apiStatus, data);
                        }
                        else
                        {
                            var data = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, data!);
                        }
                    }
                    else
                    {
                        // As in GetEventsAsync, the offline branch shows the connection message
                        // and also returns it with 404.
                        Methods.DisplayReportResult(Android.App.Application.Context!, Android.App.Application.Context?.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                        return (404, Android.App.Application.Context!.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

            /// <summary>
            /// Sends event_id and type to the join endpoint. Type is passed through unchanged, and
            /// nothing here restricts its value.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> JoinEventAsync(string id, string type)
            {
                try
                {
                    if (Methods.CheckConnectivity())
                    {
                        FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("event_id", id),
                            new KeyValuePair<string, string>("type", type),
                        });

                        using var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.JoinEvent, formContent).ConfigureAwait(false);
                        string respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        var (apiStatus, _) = await ResultJsonParser.ParseDataJson(respond);
                        if (apiStatus == 200)
                        {
                            // A successful join is deserialized as a JoinEventObject.
                            var data = JsonConvert.DeserializeObject<JoinEventObject>(respond);
                            return (apiStatus, data);
                        }
                        else
                        {
                            var data = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, data!);
                        }
                    }
                    else
                    {
                        Methods.DisplayReportResult(Android.App.Application.Context!, Android.App.Application.Context?.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                        return (404, Android.App.Application.Context!.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

            /// <summary>
            /// Deletes an event. The id goes in a field named id, not event_id as in the get and
            /// join calls.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> DeleteEventAsync(string id)
            {
                try
                {
                    if (Methods.CheckConnectivity())
                    {
                        FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("id", id),
                        });

                        using var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteEvent, formContent).ConfigureAwait(false);
                        string respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        var (apiStatus, _) = await ResultJsonParser.ParseDataJson(respond);
                        if (apiStatus == 200)
                        {
                            // A successful delete is deserialized into the same JoinEventObject
                            // type that JoinEventAsync uses, so callers cast to that type after
                            // checking for 200.
                            var data = JsonConvert.DeserializeObject<JoinEventObject>(respond);
                            return (apiStatus, data);
                        }
                        else
                        {
                            var data = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, data!);
                        }
                    }
                    else
                    {
                        Methods.DisplayReportResult(Android.App.Application.Context!, Android.App.Application.Context?.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                        return (404, Android.App.Application.Context!.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

            /// <summary>
            /// Buys a ticket for the given event id, behind the same purchase and key checks as
            /// CreateEventAsync. There is no connectivity check here, so any failure that throws
            /// ends in the catch as 404.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> BuyTicketEventAsync(string id)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ENCODED_MESSAGE_1"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ENCODED_MESSAGE_2"));

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("id", id),
                    });

                    // A lambda is passed, so SendWithRetry can call it to start the post. The same
                    // formContent instance is captured, so each call of the lambda posts that same
                    // content object.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.BuyTicketEvent, formContent), 4);
                    string respond = await response.Content.ReadAsStringAsync();

                    // Status handling matches CreateEventAsync: the status is compared as the
                    // string "200", and 200 or 400 is returned as a literal.
                    var apiStatus = JObject.Parse(respond)["status"]?.ToString();
                    if (apiStatus == "200")
                    {
                        var data = JsonConvert.DeserializeObject<BuyTicketEventObject>(respond);
                        return (200, data);
                    }
                    else
                    {
                        var data = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (400, data!);
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    // The exception text is returned with the fixed prefix "SSSS" in front of it.
                    return (404, "SSSS" + e.Message);
                }
            }

            /// <summary>
            /// Requests the ticket for event id. On success it returns a DownloadTicketEventObject
            /// and writes no file itself.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> DownloadTicketEventAsync(string id)
            {
                try
                {
                    if (Methods.CheckConnectivity())
                    {
                        FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("id", id),
                        });

                        // The request goes to the DownloadTicketEvent endpoint. Reading the body
                        // and choosing the result type follow the same steps as the other
                        // connectivity-checked methods.
                        using var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DownloadTicketEvent, formContent).ConfigureAwait(false);
                        string respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        var (apiStatus, _) = await ResultJsonParser.ParseDataJson(respond);
                        if (apiStatus == 200)
                        {
                            var data = JsonConvert.DeserializeObject<DownloadTicketEventObject>(respond);
                            return (apiStatus, data);
                        }
                        else
                        {
                            var data = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, data!);
                        }
                    }
                    else
                    {
                        Methods.DisplayReportResult(Android.App.Application.Context!, Android.App.Application.Context?.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                        return (404, Android.App.Application.Context!.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                    }
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }

            /// <summary>
            /// Pages through one user's events. It sends the same fields as GetEventsAsync plus
            /// server_key and user_id, and on success returns the same TheEventsObject type, so
            /// callers can treat both lists the same way.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> GetUserEventsAsync(string userId, string limit = "15", string offset = "0")
            {
                try
                {
                    if (Methods.CheckConnectivity())
                    {
                        FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("user_id", userId),
                            new KeyValuePair<string, string>("limit", limit),
                            new KeyValuePair<string, string>("offset", offset)
                        });

                        // Only the endpoint and the extra fields differ from GetEventsAsync.
                        // Everything after the post follows the same path.
                        using var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetUserEvents, formContent).ConfigureAwait(false);
                        string respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        var (apiStatus, _) = await ResultJsonParser.ParseDataJson(respond);
                        if (apiStatus == 200)
                        {
                            var data = JsonConvert.DeserializeObject<TheEventsObject>(respond);
                            return (apiStatus, data);
                        }
                        else
                        {
                            var data = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, data!);
                        }
                    }
                    else
                    {
                        Methods.DisplayReportResult(Android.App.Application.Context!, Android.App.Application.Context?.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                        return (404, Android.App.Application.Context!.GetText(Resource.String.Lbl_CheckYourInternetConnection));
                    }
                }
                catch (Exception e)
                {
                    // Failures give 404 with the bare exception message, as in the other
                    // connectivity-checked methods.
                    RetryState.LogException(e);
                    return (404, e.Message);
                }
            }
        }
    }
}
