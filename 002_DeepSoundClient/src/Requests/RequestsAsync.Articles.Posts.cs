/*
 * Wraps several article endpoints of the DeepSound API as async calls that all follow one pattern.
 * Each checks the purchase state and a decoded key, then builds a form with the current access
 * token and application id. It POSTs that form through DeepSoundApi.SendWithRetry and picks a
 * result type from the JSON api_status field. Each method returns a (Code, Result) tuple: 200 with
 * a typed response object, 400 with an ErrorObject, or, in Create, Update and Get, 404 with an
 * "Error: " string when anything throws. No state is kept between calls, and each call reads
 * Current.AccessToken and RetryState when it runs.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Blog;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DeepSoundClient.Requests;
/// <summary>
/// Class for async requests for DeepSound
/// </summary>
public static partial class RequestsAsync
{
    public static partial class Articles
    {
        /// <summary>
        /// Create a comment on an article
        /// </summary>
        public static async Task<(int Code, object Result)> Create(string text = "", string publish = "")
        {
            // Both guard throws and any parse or request failure land in the catch below, so
            // Create reports them as a 404 tuple instead of throwing to its caller.
            try
            {
                // The guard tests the purchase state, not the token itself. When it fails, the
                // outer exception message is "Error Message", so the caller gets (404, "Error:
                // Error Message").
                if (!RetryState.PurchaseState.IsPurchased)
                {
                    throw new Exception("Error Message", new Exception("AccessToken Can't be empty"));
                }

                // GetKey is only checked for emptiness here; the form below sends the value of
                // GetAccessKey instead.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                {
                    throw new Exception("Error Message", new Exception("ApplicationId Can't be empty"));
                }

                // The empty defaults for text and publish are still sent as empty form fields
                // rather than being left out of the request.
                FormUrlEncodedContent formContent = new(new[]
                {
                   new KeyValuePair<string, string>("access_token", Current.AccessToken),
                   new KeyValuePair<string, string>("application_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                   new KeyValuePair<string, string>("text", text),
                   new KeyValuePair<string, string>("publish", publish)
                });

                // A delegate, not an already started task, is passed, so the POST begins only when
                // SendWithRetry invokes it.
                HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CreatePost, formContent), 4);
                string json = await response.Content.ReadAsStringAsync();

                // JObject.Parse throws on a body that is not JSON, which the catch turns into 404.
                // The null-conditional turns a missing api_status into null, which falls to the
                // default branch. A numeric 200 in the JSON still matches, because ToString yields
                // "200".
                var apiStatus = JObject.Parse(json)["api_status"]?.ToString();
                switch (apiStatus)
                {
                    // Success
                    case "200":
                        {
                            var data = JsonConvert.DeserializeObject<CreateCommentsArticlesObject>(json);
                            return (200, data);
                        }
                    // Any api_status other than "200", including null, is reported as 400 with the
                    // body read as ErrorObject, whatever the HTTP status of the response was.
                    default:
                        {
                            var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                            return (400, error);
                        }
                }
            }
            catch (Exception e)
            {
                // The tag strings and the number are passed only to the log; the tuple returned
                // below is all the caller sees.
                RetryState.LogException(e, "RequestsAsync.Articles", "Create", 168);
                return (404, "Error: " + e.Message);
            }
        }

        /// <summary>
        /// Sends only the article id with the credentials. A success body is read as
        /// MessageDataObject, and failures map to 400 or 404 exactly as in Create.
        /// </summary>
        public static async Task<(int Code, object Result)> Update(string articleId)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                {
                    throw new Exception("Error Message", new Exception("AccessToken Can't be empty"));
                }

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                {
                    throw new Exception("Error Message", new Exception("ApplicationId Can't be empty"));
                }

                FormUrlEncodedContent formContent = new(new[]
                {
                   new KeyValuePair<string, string>("article_id", articleId),
                   new KeyValuePair<string, string>("access_token", Current.AccessToken),
                   new KeyValuePair<string, string>("application_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                });

                HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpdateArticle, formContent), 4);
                string json = await response.Content.ReadAsStringAsync();

                var apiStatus = JObject.Parse(json)["api_status"]?.ToString();
                switch (apiStatus)
                {
                    // Success
                    case "200":
                        {
                            var data = JsonConvert.DeserializeObject<MessageDataObject>(json);
                            return (200, data);
                        }
                    default:
                        {
                            var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                            return (400, error);
                        }
                }
            }
            catch (Exception e)
            {
                RetryState.LogException(e, "RequestsAsync.Articles", "Update", 246);
                return (404, "Error: " + e.Message);
            }
        }

        /// <summary>
        /// Get articles
        /// </summary>
        public static async Task<(int Code, object Result)> Get(string mode, string offset)
        {
            // mode and offset are forwarded unchecked, in the form built below, alongside the
            // credentials; no validation or defaulting happens on this side.
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                {
                    throw new Exception("Error Message", new Exception("AccessToken Can't be empty"));
                }

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                {
                    throw new Exception("Error Message", new Exception("ApplicationId Can't be empty"));
                }

                FormUrlEncodedContent formContent = new(new[]
                {
                   new KeyValuePair<string, string>("access_token", Current.AccessToken),
                   new KeyValuePair<string, string>("application_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                   new KeyValuePair<string, string>("mode", mode),
                   new KeyValuePair<string, string>("offset", offset)
                });

                HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetArticles, formContent), 4);
                string json = await response.Content.ReadAsStringAsync();

                var apiStatus = JObject.Parse(json)["api_status"]?.ToString();
                switch (apiStatus)
                {
                    // Success
                    case "200":
                        {
                            // On success the whole body is deserialized as GetArticlesObject, not
                            // just a nested list, so callers cast Result to that type when Code is
                            // 200.
                            var data = JsonConvert.DeserializeObject<GetArticlesObject>(json);
                            return (200, data);
                        }
                    default:
                        {
                            var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                            return (400, error);
                        }
                }
            }
            catch (Exception e)
            {
                RetryState.LogException(e, "RequestsAsync.Articles", "Get", 51);
                return (404, "Error: " + e.Message);
            }
        }

        /// <summary>
        /// Get article info
        /// </summary>
        public static async Task<(int Code, object Result)> Fetch(string articleId)
        {
            // Unlike the other three methods, Fetch has no try/catch. These guard exceptions, a
            // failed request and a failed JSON parse all propagate to the caller instead of
            // becoming a 404 tuple.
            if (!RetryState.PurchaseState.IsPurchased)
            {
                throw new Exception("Error Message", new Exception("AccessToken Can't be empty"));
            }

            if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
            {
                throw new Exception("Error Message", new Exception("ApplicationId Can't be empty"));
            }

            FormUrlEncodedContent formContent = new(new[]
            {
               new KeyValuePair<string, string>("access_token", Current.AccessToken),
               new KeyValuePair<string, string>("application_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
               new KeyValuePair<string, string>("article_id", articleId)
            });

            // Same endpoint call shape as the other methods, only with the GetArticle endpoint and
            // an article_id field. The delegate is passed to SendWithRetry, which starts the POST
            // when it invokes it.
            HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetArticle, formContent), 4);
            string json = await response.Content.ReadAsStringAsync();

            var apiStatus = JObject.Parse(json)["api_status"]?.ToString();
            switch (apiStatus)
            {
                // Success
                case "200":
                    {
                        // A success body is read as GetOneArticlesObject. Any other api_status
                        // still returns 400 with an ErrorObject, as in the other methods.
                        var data = JsonConvert.DeserializeObject<GetOneArticlesObject>(json);
                        return (200, data);
                    }
                default:
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(json);
                        return (400, error);
                    }
            }
        }
    }
}
