/*
 * Wraps three DeepSound article endpoints as async calls: fetch one article, fetch its comments,
 * and like or unlike it. Each call follows the same sequence. It checks RetryState.PurchaseState
 * and the key that StringDecoder derives from PurchaseVerifier.EncodedKey, posts a URL-encoded
 * form carrying the shared Current.AccessToken and the access key, then routes on the body's
 * api_status field. Results come back as a (Code, Object) tuple: 200 with a typed response object,
 * 400 with an ErrorObject, or 404 with an exception message, so callers must check Code before
 * casting Object.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DeepSoundClient.Classes.Blog;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using App.Support;
using DeepSound.Networking;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Articles
        {
            /// <summary>
            /// Get one article by ID.
            /// </summary>
            public static async Task<(int Code, Object Object)> GetAsync(string articleId)
            {
                // Guard exceptions, network errors and unparsable JSON all reach the catch block
                // below and come back as a 404 result rather than an exception.
                try
                {
                    // The purchase check runs before any network traffic; when it fails, the
                    // thrown message becomes the Object of the 404 result.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("14DE5331A217EBF0677229BAF4CA536026EB6333"));

                    // A null or empty key from GetKey aborts the request the same way, before the
                    // same encoded key is read again to fill the s field.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("943DC70D51D2FFB60F08A06CCFB781D19636B75F"));

                    // The article id is sent exactly as passed in, with no check for null or
                    // empty.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("id", articleId),
                    });

                    // A lambda is passed rather than a started task, so SendWithRetry can invoke
                    // PostAsync more than once. Only the body is read afterward, and the HTTP
                    // status code is never inspected here.
                    var result = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetArticle, formContent), 4);
                    var respond = await result.Content.ReadAsStringAsync();

                    // A missing api_status becomes an empty string and, like any value other than
                    // "200", falls to the error branch. A body that is not a JSON object makes
                    // Parse throw and ends in the catch.
                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "";
                    if (apiStatus == "200")
                    { 
                        // The body is parsed twice: once as a JObject for the status, and again
                        // here into the typed result.
                        var data = JsonConvert.DeserializeObject<GetArticleByIdObject>(respond);  
                        return (200, data);
                    }

                    // Code 400 means the server answered with a non-200 api_status, not that the
                    // HTTP response itself was 400.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, nameof(RequestsAsync), nameof(GetAsync), 89);
                    // Code 404 marks a client-side failure, and Object is then the exception's
                    // message string rather than a response object.
                    return (404, e.Message);
                }
            }
              
            /// <summary>
            /// Get a list of comments in a certain article.
            /// </summary>
            public static async Task<(int Code, Object Object)> GetCommentsByTypeAsync(string id, string type = "lodeComments", string node_type = "article")
            {
                try
                {
                    // Same purchase and key guards as GetAsync, each raising its own encoded
                    // message.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("8B8EB089113B914E4CF7AD653C72A46C3B2AE65F"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("6BF1E36F7BAE754B2CE5EC3AA2BD078C94AC1E25"));

                    // type and node_type default to "lodeComments" and "article" and are sent
                    // verbatim, so a caller can pass another node_type to reuse the same endpoint.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("type", type),
                        new KeyValuePair<string, string>("node_type", node_type),
                    });

                    var result = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetArticleComments, formContent), 4);
                    var respond = await result.Content.ReadAsStringAsync();

                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "";
                    // On success Object is a GetCommentsArticlesObject, which callers may cast to
                    // only after seeing Code 200.
                    if (apiStatus == "200")
                        return (200, JsonConvert.DeserializeObject<GetCommentsArticlesObject>(respond));

                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, nameof(RequestsAsync), nameof(GetCommentsAsync), 129);
                    return (404, e.Message);
                }
            }
             
            /// <summary>
            /// Like or unlike an article.
            /// </summary>
            public static async Task<(int Code, Object Object)> LikeArticleAsync(string articleId, bool like)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("66584ED76A4A30574B9B1C90837331C5B922A26D"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("9770815AE3FD9AC3DB1B3F543309CFCD345A7490"));

                    // The like flag maps to the literal "like" or "unlike" in the type field. The
                    // id goes under article_id here, not under the id field that GetAsync uses.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("article_id", articleId),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("s", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("type", like ? "like" : "unlike"),
                    });

                    var result = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.LikeArticle, formContent), 4);
                    var respond = await result.Content.ReadAsStringAsync();

                    var apiStatus = JObject.Parse(respond)["api_status"]?.ToString() ?? "";
                    // A successful toggle returns only a MessageDataObject, so no updated article
                    // or like count comes back from this call.
                    if (apiStatus == "200")
                        return (200, JsonConvert.DeserializeObject<MessageDataObject>(respond));

                    var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, error);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, nameof(RequestsAsync), nameof(LikeArticleAsync), 208);
                    return (404, e.Message);
                }
            }
        }
    }
}
