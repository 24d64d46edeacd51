/*
 * Calls the article and comment endpoints and returns each reply as a tuple of a status code and a
 * result. Every method follows one sequence. It checks the purchase state and decoded key, builds
 * a URL-encoded form with its own fields followed by access_token and hash, and posts it straight
 * through the client rather than SendWithRetry. It then branches on the reply's api_status. The
 * codes are set by this file, not by HTTP: 200 when api_status reads "200", 400 with an
 * ErrorObject for any other reply, and 404 with the message for any exception. The comment methods
 * fix the type field to article.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Articles
        {
            #region  Articles

            public static async Task<(int apiStatus, object respond)> GetArticlesAsync (string limit, string offset)
            {
              try
                {
                    // If either check fails, the thrown message reaches the catch, the caller gets
                    // 404, and nothing is posted.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // limit and offset are sent as the caller's strings with no numeric check
                    // here.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    // ConfigureAwait(false) lets the rest of this method resume off the caller's
                    // context. Code added after these awaits must not touch UI objects.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Get_Articles, formContent).ConfigureAwait(false);
                    var stringResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    // The ?. makes a missing api_status compare as null, so that reply counts as a
                    // failure and not as an exception.
                    if (JObject.Parse(stringResponse)["api_status"]?.ToString() == "200")
                    {
                        var data = JsonConvert.DeserializeObject<Classes.Articles.GetArticles>(stringResponse);
                        return (200, data);
                    }

                    // The error shape is read from the same body. Callers must test the code
                    // before casting respond, because its type depends on it.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(stringResponse);
                    return (400, error);
                }
                catch (Exception e)
                {
                    // The exception goes only to the console. The caller receives 404 and the
                    // message text, never the exception object.
                    Console.WriteLine(e);
                    return (404, "Error: " + e.Message);
                }
            }

            public static async Task<(int apiStatus, object respond)> GetBlogByIdAsync(string id)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // The single article id is sent under the key article_id, alongside the token
                    // and hash.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("article_id", id),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Get_Article, formContent).ConfigureAwait(false);
                    var stringResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    if (JObject.Parse(stringResponse)["api_status"]?.ToString() == "200")
                    {
                        // The single-article reply is read with the same GetArticles type that the
                        // list call uses.
                        var data = JsonConvert.DeserializeObject<Classes.Articles.GetArticles>(stringResponse);
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(stringResponse);
                    return (400, error);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    // The catch handles failures the same way as the list call.
                    return (404, "Error: " + e.Message);
                }
            }
            #endregion

            #region Comment Post

            public static async Task<(int apiStatus, object respond)> GetCommentsAsync(string id, string limit, string offset)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // id names the article whose comments are wanted, and limit and offset page
                    // through them as strings.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("type", "article"),  //article, song
                        new KeyValuePair<string, string>("limit", limit),
                        new KeyValuePair<string, string>("offset", offset),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    // The list endpoint is Get_Comment. Its reply shape differs from the article
                    // calls, so the type read below differs too.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Get_Comment, formContent).ConfigureAwait(false);
                    var stringResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    if (JObject.Parse(stringResponse)["api_status"]?.ToString() == "200")
                    {
                        // Success is read into CommentsObject.
                        var data = JsonConvert.DeserializeObject<Classes.Comments.CommentsObject>(stringResponse);
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(stringResponse);
                    return (400, error);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return (404, "Error: " + e.Message);
                }
            }

            public static async Task<(int apiStatus, object respond)> CreateCommentsAsync(string id, string text)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // The same id and type pair as the fetch call ties the new comment to that
                    // article. text is posted as given.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("type", "article"),  //article, song
                        new KeyValuePair<string, string>("text", text),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Create_Comment, formContent).ConfigureAwait(false);
                    var stringResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    if (JObject.Parse(stringResponse)["api_status"]?.ToString() == "200")
                    {
                        // On success the reply is read as CreateCommentObject rather than the list
                        // type.
                        var data = JsonConvert.DeserializeObject<Classes.Comments.CreateCommentObject>(stringResponse);
                        return (200, data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(stringResponse);
                    return (400, error);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return (404, "Error: " + e.Message);
                }
            }

            public static async Task<(int apiStatus, object respond)> LikeUnLikeCommentAsync(string id, bool requestAction)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // requestAction picks the action. For example, LikeUnLikeCommentAsync("5",
                    // false) posts comment_id=5 and action_type=unlike.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("comment_id", id),
                        new KeyValuePair<string, string>("action_type", requestAction ? "like" : "unlike"),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Comment_Like_Action, formContent).ConfigureAwait(false);
                    var stringResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    // Success carries no payload here. respond is the int 200, not a parsed
                    // object, so callers should test only the code.
                    if (JObject.Parse(stringResponse)["api_status"]?.ToString() == "200")
                        return (200, 200);

                    var error = JsonConvert.DeserializeObject<ErrorObject>(stringResponse);
                    return (400, error);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return (404, "Error: " + e.Message);
                }
            }

            public static async Task<(int apiStatus, object respond)> DeleteCommentAsync(string id)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.DoGetSystemCacheString());

                    // Only the comment id is needed to delete, plus the token and hash.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("comment_id", id),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("hash", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Delete_Comment, formContent).ConfigureAwait(false);
                    var stringResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    // As with the like call, success returns (200, 200), and nothing from the body
                    // is kept.
                    if (JObject.Parse(stringResponse)["api_status"]?.ToString() == "200")
                        return (200, 200);

                    var error = JsonConvert.DeserializeObject<ErrorObject>(stringResponse);
                    return (400, error);
                }
                catch (Exception e)
                {
                    // Failures end here as 404, after being written to the console.
                    Console.WriteLine(e);
                    return (404, "Error: " + e.Message);
                }
            }
            #endregion

        }
        
    }
}
