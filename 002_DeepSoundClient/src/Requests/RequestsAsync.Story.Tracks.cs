/*
 * Wraps the server's story, track and purchase calls as static async methods that return a (Code,
 * Response) tuple instead of throwing. Some methods build a FormUrlEncodedContent form with the
 * access token and post it to an endpoint from InitializeDeepSound.ApiEndpoints. Others hand their
 * arguments to request helpers on the client from DeepSoundApi.GetClient. Every response goes to a
 * DeepSoundApi parse method, except the purchase lookup, which reads and deserializes the body
 * inline. The form-building methods first check RetryState.PurchaseState and their inputs,
 * throwing inside the try. That rejection, like any transport or parse exception, is logged
 * through RetryState.LogException and turned into a 404 tuple.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Products;
using InAppBilling.AppCore;
using static DeepSoundClient.InitializeDeepSound.Exceptions;
using Newtonsoft.Json;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        /// <summary>
        /// Holds a single request, which fetches the story through the same form-and-parse pattern
        /// the track lookups use.
        /// </summary>
        public static class Story
        {
            /// <summary>
            /// Posts the access token plus a value taken from PurchaseVerifier.EncodedKey and
            /// returns the parsed tuple; both checks below must pass before any request is built.
            /// </summary>
            public static async Task<(int Code, object Response)> GetStoryAsync()
            {
                try
                {
                    // The exception is thrown inside the try, so a false IsPurchased returns (404,
                    // "Error -> " plus the text from BinaryD) instead of propagating to the
                    // caller.
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(ErrorsException.ErrorNoInternet));

                    // GetKey must give a non-empty result; the form below reads the same encoded
                    // key again through GetAccessKey, so an empty result stops the call before the
                    // form exists.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(ErrorsException.ErrorTextEmpty));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>
                        (
                            "access_token", Current.AccessToken
                        ),
                        new KeyValuePair<string, string>
                        (
                            "offset", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)
                        ),
                    });
                    // The post is passed as a lambda rather than started here, so SendWithRetry
                    // decides when to invoke it; 4 goes along as the helper's second argument.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetStory, formContent), 4);

                    // Parsing runs through Task.Run, and the tuple it produces becomes this
                    // method's result unchanged.
                    return await Task.Run(() => DeepSoundApi.ParseProductResponse(response));
                }
                catch (Exception e)
                {
                    // Logging happens before the tuple is built, so the failure is recorded even
                    // though the caller only sees a code and a message.
                    RetryState.LogException(e);
                    // Validation, transport and parse failures all end here as 404, so callers
                    // cannot tell them apart by code; only the message carries the detail.
                    return new(404, "Error -> " + e.Message);
                }
            }
        }

        public static partial class Tracks
        {
            /// <summary>
            /// The upload, edit, delete and toggle calls below use the client's own requests and have
            /// no purchase check. Only the calls that build a form and post it themselves check
            /// RetryState.PurchaseState.
            /// </summary>
            public static async Task<(int Code, object Response)> UploadTrackUncheckedAsync(string path)
            {
                try
                {
                    // UploadFileAsync takes the endpoint URL and the local file path;
                    // ConfigureAwait(false) lets the parsing step continue without returning to
                    // the caller's context.
                    var response = await DeepSoundApi.GetClient()
                        .UploadFileAsync(InitializeDeepSound.ApiEndpoints.GetUploadTrackUrl, path).ConfigureAwait(false);

                    return await DeepSoundApi.ParseUploadTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// The track id is used to build the convert URL, so it selects the endpoint rather
            /// than travelling as a form field.
            /// </summary>
            public static async Task<(int Code, object Response)> ConvertTrackFileAsync(string id, string file)
            {
                try
                {
                    var response = await DeepSoundApi.GetClient()
                        .UploadFileAsync(InitializeDeepSound.ApiEndpoints.GetConvertTrackUrl(id), file).ConfigureAwait(false);

                    return await DeepSoundApi.ParseConvertTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// Follows the track upload flow step for step, against the thumbnail endpoint and with
            /// its own parser.
            /// </summary>
            public static async Task<(int Code, object Response)> UploadThumbnailUncheckedAsync(string path)
            {
                try
                {
                    var response = await DeepSoundApi.GetClient().UploadFileAsync(InitializeDeepSound.ApiEndpoints.GetUploadThumbnailUrl, path).ConfigureAwait(false);

                    return await DeepSoundApi.ParseUploadThumbnailResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// Every song field is passed as a string to the client's UploadTrackAsync; songPrice
            /// and albumId default to empty strings when the caller leaves them out.
            /// </summary>
            public static async Task<(int Code, object Response)> SubmitSongAsync(string title, string description, string lyrics, string tags, string songThumbnail, string songLocation, string categoryId, string privacy,
                string ageRestriction, string allowDownloads, string songPrice = "", string albumId = "")
            {
                try
                {
                    var response = await DeepSoundApi.GetClient().UploadTrackAsync(
                        InitializeDeepSound.ApiEndpoints.GetUploadSong, title, description, lyrics, tags,
                        songThumbnail, songLocation, categoryId, privacy, ageRestriction, allowDownloads, songPrice, albumId);

                    return await DeepSoundApi.ParseSubmitTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// Passes the song id, the spotlight flag and the settings dictionary straight to the
            /// client's EditTrack; which keys the dictionary may hold is decided there, not here.
            /// </summary>
            public static async Task<(int Code, object Response)> EditTrackAsync(string songId, bool spotLight, Dictionary<string, string> settings)
            {
                try
                {
                    var response = await DeepSoundApi.GetClient().EditTrack(InitializeDeepSound.ApiEndpoints.GetEditTrackInfoUrl,
                        songId, spotLight, settings);

                    return await DeepSoundApi.ParseEditTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// Deletes by id through the client's DeleteTrack helper; the id is not checked here,
            /// so a null or empty id reaches the helper as given.
            /// </summary>
            public static async Task<(int Code, object Response)> DeleteTrackAsync(string id)
            {
                try
                {
                    var response = await DeepSoundApi.GetClient().DeleteTrack(InitializeDeepSound.ApiEndpoints.GetDeleteTrackUrl, id);

                    return await DeepSoundApi.ParseDeleteTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// Adding and removing a favorite share this one call and its parser; the client helper
            /// receives only the id.
            /// </summary>
            public static async Task<(int Code, object Response)> AddOrRemoveFavoriteTrackAsync(string id)
            {
                try
                {
                    var response = await DeepSoundApi.GetClient().AddOrRemoveFavoriteTrackAsync(id);

                    return await DeepSoundApi.ParseFavoriteTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// Like, dislike and repost below follow one pattern: a single client call with the id,
            /// a dedicated parser, and exceptions mapped to 404.
            /// </summary>
            public static async Task<(int Code, object Response)> LikeUnLikeTrackAsync(string id)
            {
                try
                {
                    var response = await DeepSoundApi.GetClient().LikeUnLikeAsync(id);

                    return await DeepSoundApi.ParseLikeTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            public static async Task<(int Code, object Response)> DislikeUnDislikeTrackAsync(string id)
            {
                try
                {
                    var response = await DeepSoundApi.GetClient().DislikeUnDislikeAsync(id);

                    return await DeepSoundApi.ParseDislikeTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            public static async Task<(int Code, object Response)> RePostTrackAsync(string id)
            {
                try
                {
                    var response = await DeepSoundApi.GetClient().RePostAsync(id);

                    return await DeepSoundApi.ParseRePostTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// The description and the requestAction flag go through unchanged to
            /// ReportUnReportAsync; nothing here validates the description.
            /// </summary>
            public static async Task<(int Code, object Response)> ReportUnReportTrackAsync(string id, string trackDescription, bool requestAction)
            {
                try
                {
                    var response = await DeepSoundApi.GetClient().ReportUnReportAsync(id, trackDescription, requestAction);

                    return await DeepSoundApi.ParseReportTrackResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// Pages genre tracks by posting limit and offset as strings; a call with only an id
            /// posts that id with limit=15 and offset=0.
            /// </summary>
            public static async Task<(int Code, object Response)> GetTracksByGenresAsync(string id, string limit = "15", string offset = "0")
            {
                try
                {
                    // Here the error texts are passed to the exception as they are, without going
                    // through BinaryD as the story and purchase calls do.
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(ErrorsException.ErrorNoInternet);

                    // A null or empty id is rejected before any request and comes back as a 404
                    // tuple through the catch.
                    if (string.IsNullOrEmpty(id))
                        throw new Exception(ErrorsException.ErrorTextEmpty);

                    // A null access token becomes an empty string, so the access_token field is
                    // still present in the form.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>
                        (
                            "access_token", Current.AccessToken ?? ""
                        ),
                        new KeyValuePair<string, string>
                        (
                            "id", id
                        ), 
                        new KeyValuePair<string, string>
                        (
                            "limit", limit
                        ),
                        new KeyValuePair<string, string>
                        (
                            "offset", offset
                        ),
                    });

                    // A plain PostAsync without the SendWithRetry wrapper that the story and
                    // purchase requests use.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetGenres, formContent).ConfigureAwait(false);

                    return await DeepSoundApi.ParseGenresTracksResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// Fetches the spotlight list with only the access token in the form and no other
            /// inputs to check.
            /// </summary>
            public static async Task<(int Code, object Response)> GetSpotlightAsync()
            {
                try
                {
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(ErrorsException.ErrorNoInternet);

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>
                        (
                            "access_token", Current.AccessToken ?? ""
                        ),
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetSpotlight, formContent).ConfigureAwait(false);

                    return await DeepSoundApi.ParseSpotlightResponse(response);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }

            /// <summary>
            /// Requests one track by id; the fetch field names the related objects the reply should
            /// include alongside the song.
            /// </summary>
            public static async Task<(int Code, object Response)> GetTrackInfoAsync(string id)
            {
                try
                {
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(ErrorsException.ErrorNoInternet);

                    if (string.IsNullOrEmpty(id))
                        throw new Exception(ErrorsException.ErrorTextEmpty);

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>
                        (
                            "access_token", Current.AccessToken ?? ""
                        ),
                        new KeyValuePair<string, string>
                        (
                            "fetch", "song.category,song.publisher,song.user.genre,song.ratings"
                        ),
                        new KeyValuePair<string, string>
                        (
                            "id", id
                        )
                    
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetTrackInfo, formContent).ConfigureAwait(false);

                    // As in GetStoryAsync, parsing is moved onto the thread pool with Task.Run.
                    return await Task.Run(() => DeepSoundApi.ParseTrackResponse(response));
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }
        }

        public static partial class Product
        {
            /// <summary>
            /// Looks up a store purchase by token, product id and package name, and deserializes
            /// the reply into a PurchaseInfoObject itself instead of using a DeepSoundApi parser.
            /// </summary>
            public static async Task<(int Code, object Response)> GetPurchaseProductAsync(string purchaseToken, string productId, string packageName)
            {
                try
                {
                    // Same purchase-state gate as the story request: a false flag returns a 404
                    // tuple before the key is read.
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(ErrorsException.ErrorNoInternet));

                    // The encoded key must resolve to non-empty before its access key is placed in
                    // the form.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(ErrorsException.ErrorTextEmpty));

                    // Sends five fields: the access token, the access key from GetAccessKey, and
                    // the three purchase values passed in unchanged.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>
                        (
                            "access_token", Current.AccessToken
                        ),
                        new KeyValuePair<string, string>
                        (
                            "access_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)
                        ),
                        new KeyValuePair<string, string>
                        (
                            "purchaseToken", purchaseToken
                        ),
                        new KeyValuePair<string, string>
                        (
                            "product_id", productId
                        ),
                        new KeyValuePair<string, string>
                        (
                            "package_name", packageName
                        ),
                    });
                     
                    // Uses the same retry wrapper and argument as the story request.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetPurchaseInf, formContent), 4);
                     
                    // The body checks run inside Task.Run, and each branch below returns a tuple
                    // of its own.
                    return await Task.Run<(int Code, object Response)>(async () =>
                    {
                        // A failing status is handed to HandleStatusCode; if that call returns,
                        // reading goes on with the same response.
                        if (!response.IsSuccessStatusCode)
                            DeepSoundApi.HandleStatusCode(response.StatusCode);

                        // The body is read synchronously with Result inside the Task.Run delegate.
                        var content = response.Content.ReadAsStringAsync().Result;

                        // Each bad body yields 400 rather than 404: empty text, text that
                        // Json.IsJson rejects, or JSON that deserializes to null.
                        if (string.IsNullOrEmpty(content))
                            return new(400, "Bad Request");

                        if (!Json.IsJson(content))
                            return new(400, "Error -> Bad Json PurchaseInfo");

                        var result = JsonConvert.DeserializeObject<PurchaseInfoObject>(content);

                        if (result == null)
                            return new(400, "Error -> Bad Request");

                        // This is the only branch that returns 200, with the deserialized
                        // PurchaseInfoObject as Response.
                        return new(200, result);
                    });
                }
                catch (Exception e)
                {
                    RetryState.LogException(e);
                    return new(404, "Error -> " + e.Message);
                }
            }
        }
    }
}
