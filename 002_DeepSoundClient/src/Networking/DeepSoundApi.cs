using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using DeepSoundClient;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.Product;
using DeepSoundClient.Classes.Tracks;
using InAppBilling.AppCore;
using MimeTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSound.Networking
{
    /// <summary>
    /// The HTTP client that the calls share, configured once the licence is granted.
    /// </summary>
    internal static class DeepSoundApi
    {
        private static HttpClient client;

        /// <summary>
        /// The timeout of the clients built for an upload.
        /// </summary>
        internal static double timeoutMinutes = 30;

        /// <summary>
        /// openSsl picks the managed handler, whose TLS runs on OpenSSL, over the platform's
        /// handler. Gives the website URL that the encoded key names, against which the client
        /// resolves relative paths.
        /// </summary>
        internal static string ConfigureClient(string encodedKey, bool openSsl)
        {
            HttpMessageHandler handler = openSsl ? new SocketsHttpHandler() : new HttpClientHandler();
            var website = InitializeDeepSound.StringDecoder.GetKey(encodedKey);
            client = new HttpClient(handler) { BaseAddress = new Uri(website.TrimEnd('/') + "/") };
            return website;
        }

        /// <summary>
        /// Null until the client is configured.
        /// </summary>
        internal static HttpClient GetClient() => client;

        /// <summary>
        /// Sends the request, and sends it again, up to retries more times, while it fails on the
        /// network or times out. The last failure is thrown.
        /// </summary>
        internal static async Task<HttpResponseMessage> SendWithRetry(Func<Task<HttpResponseMessage>> send, int retries)
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    return await send();
                }
                catch (Exception e) when (attempt < retries && e is HttpRequestException or TaskCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// A request message can be sent once: it is already running when it gets here, so its
        /// one answer is awaited whatever the retry setting.
        /// </summary>
        internal static async Task<HttpResponseMessage> SendWithRetry(Task<HttpResponseMessage> request, int retries)
        {
            return await request;
        }

        /// <summary>
        /// The reply of the carts call: 200 and the cart items when api_status is "200", else 400
        /// and the ErrorObject. A body that is not JSON throws.
        /// </summary>
        internal static Task<(int Code, object Data)> ParseCartsResponse(HttpResponseMessage response) => ParseReply<GetCartsObject>(response);

        /// <summary>
        /// The reply of a products page, read like the carts reply.
        /// </summary>
        internal static Task<(int Code, object Data)> ParseProductResponse(HttpResponseMessage response) => ParseReply<GetProductsObject>(response);

        /// <summary>
        /// 200 and the typed reply when api_status is "200", else 400 and the ErrorObject. A body
        /// that is not JSON throws.
        /// </summary>
        internal static async Task<(int Code, object Data)> ParseReply<T>(HttpResponseMessage response)
        {
            var json = await response.Content.ReadAsStringAsync();
            if ((JObject.Parse(json)["api_status"]?.ToString() ?? "400") == "200")
                return (200, JsonConvert.DeserializeObject<T>(json));
            return (400, JsonConvert.DeserializeObject<ErrorObject>(json));
        }

        /// <summary>
        /// A reply whose HTTP status is not a success fails with that status.
        /// </summary>
        internal static void HandleStatusCode(HttpStatusCode statusCode) =>
            throw new HttpRequestException("HTTP " + (int)statusCode + " " + statusCode, null, statusCode);

        internal static Task<(int Code, object Response)> ParseUploadTrackResponse(HttpResponseMessage response) => ParseReply<UploadTrackObject>(response);

        internal static Task<(int Code, object Response)> ParseConvertTrackResponse(HttpResponseMessage response) => ParseReply<ConvertTrackObject>(response);

        internal static Task<(int Code, object Response)> ParseUploadThumbnailResponse(HttpResponseMessage response) => ParseReply<UploadThumbnailObject>(response);

        internal static Task<(int Code, object Response)> ParseSubmitTrackResponse(HttpResponseMessage response) => ParseReply<SubmitTrackObject>(response);

        internal static Task<(int Code, object Response)> ParseEditTrackResponse(HttpResponseMessage response) => ParseReply<EditTrackObject>(response);

        internal static Task<(int Code, object Response)> ParseDeleteTrackResponse(HttpResponseMessage response) => ParseReply<MessageObject>(response);

        internal static Task<(int Code, object Response)> ParseFavoriteTrackResponse(HttpResponseMessage response) => ParseReply<UserResponseObject>(response);

        internal static Task<(int Code, object Response)> ParseLikeTrackResponse(HttpResponseMessage response) => ParseReply<UserResponseObject>(response);

        internal static Task<(int Code, object Response)> ParseDislikeTrackResponse(HttpResponseMessage response) => ParseReply<UserResponseObject>(response);

        internal static Task<(int Code, object Response)> ParseRePostTrackResponse(HttpResponseMessage response) => ParseReply<UserResponseObject>(response);

        internal static Task<(int Code, object Response)> ParseReportTrackResponse(HttpResponseMessage response) => ParseReply<UserResponseObject>(response);

        internal static Task<(int Code, object Response)> ParseGenresTracksResponse(HttpResponseMessage response) => ParseReply<GetTracksByGenresObject>(response);

        internal static Task<(int Code, object Response)> ParseSpotlightResponse(HttpResponseMessage response) => ParseReply<SpotLightObject>(response);

        internal static Task<(int Code, object Response)> ParseTrackResponse(HttpResponseMessage response) => ParseReply<MessageDataObject>(response);

        /// <summary>
        /// Posts the file as "file", with the access token and the server key.
        /// </summary>
        internal static Task<HttpResponseMessage> UploadFileAsync(this HttpClient client, string url, string path)
        {
            var content = new MultipartFormDataContent();
            foreach (var field in Fields())
                content.Add(new StringContent(field.Value), field.Key);

            var file = new StreamContent(File.OpenRead(path));
            file.Headers.ContentType = new MediaTypeHeaderValue(MimeTypeMap.GetMimeType(path));
            content.Add(file, "file", Path.GetFileName(path));
            return client.PostAsync(url, content);
        }

        internal static Task<HttpResponseMessage> UploadTrackAsync(this HttpClient client, string url, string title, string description, string lyrics, string tags,
            string songThumbnail, string songLocation, string categoryId, string privacy, string ageRestriction, string allowDownloads, string songPrice, string albumId) =>
            Post(client, url, Fields(("title", title), ("description", description), ("lyrics", lyrics), ("tags", tags), ("song_thumbnail", songThumbnail),
                ("song_location", songLocation), ("category_id", categoryId), ("privacy", privacy), ("age_restriction", ageRestriction),
                ("allow_downloads", allowDownloads), ("song_price", songPrice), ("album_id", albumId)));

        /// <summary>
        /// The settings follow the track's id and its spotlight flag ("1" or "0").
        /// </summary>
        internal static Task<HttpResponseMessage> EditTrack(this HttpClient client, string url, string songId, bool spotLight, Dictionary<string, string> settings) =>
            Post(client, url, Fields(("id", songId), ("spotlight", spotLight ? "1" : "0")).Concat(settings));

        internal static Task<HttpResponseMessage> DeleteTrack(this HttpClient client, string url, string id) => Post(client, url, Fields(("id", id)));

        internal static Task<HttpResponseMessage> AddOrRemoveFavoriteTrackAsync(this HttpClient client, string id) =>
            Post(client, InitializeDeepSound.ApiEndpoints.AddOrRemoveFavoriteTrack, Fields(("id", id)));

        internal static Task<HttpResponseMessage> LikeUnLikeAsync(this HttpClient client, string id) => Post(client, InitializeDeepSound.ApiEndpoints.LikeUnLike, Fields(("id", id)));

        internal static Task<HttpResponseMessage> DislikeUnDislikeAsync(this HttpClient client, string id) =>
            Post(client, InitializeDeepSound.ApiEndpoints.DislikeUnDislike, Fields(("id", id)));

        internal static Task<HttpResponseMessage> RePostAsync(this HttpClient client, string id) => Post(client, InitializeDeepSound.ApiEndpoints.RePost, Fields(("id", id)));

        /// <summary>
        /// requestAction false reports the track with the text; true takes the report back.
        /// </summary>
        internal static Task<HttpResponseMessage> ReportUnReportAsync(this HttpClient client, string id, string trackDescription, bool requestAction) =>
            Post(client, InitializeDeepSound.ApiEndpoints.ReportUnReport, Fields(("id", id), ("text", trackDescription), ("type", requestAction ? "unreport" : "report")));

        private static Task<HttpResponseMessage> Post(HttpClient client, string url, IEnumerable<KeyValuePair<string, string>> fields) =>
            client.PostAsync(url, new FormUrlEncodedContent(fields));

        /// <summary>
        /// The access token and the server key, then the call's own fields.
        /// </summary>
        private static List<KeyValuePair<string, string>> Fields(params (string Key, string Value)[] fields)
        {
            var list = new List<KeyValuePair<string, string>>
            {
                new("access_token", Current.AccessToken),
                new("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
            };
            list.AddRange(fields.Select(field => new KeyValuePair<string, string>(field.Key, field.Value)));
            return list;
        }
    }
}
