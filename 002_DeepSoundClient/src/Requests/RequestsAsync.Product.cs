/*
 * Wraps seven product and cart calls of the DeepSound API, each returning a (Code, Data) pair.
 * Every method checks Methods.CheckConnectivity and a non-empty PurchaseVerifier.EncodedKey. It
 * then sends its fields with Current.AccessToken and a client_id that GetAccessKey derives from
 * that key. Reads and the cart add use GET with a query string, while create, edit and delete POST
 * a body. A reply with api_status "200" gives 200 with a MessageObject and other replies give 400
 * with an ErrorObject. Exceptions are shown through Methods.DisplayReportResult and returned as
 * strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.PostData;
using InAppBilling.AppCore;
using MimeTypes;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Product
    {
        /// <summary>
        /// Get Products
        /// </summary>
        /// <returns>This method will return if the exhibition was successfully got Products or not!</returns>
        public static async Task<(int Code, object Data)> GetProductsAsync(string limit = "15",string offset = "0", string priceFrom = "0",string priceTo = "0", string category = "0")
        {
            // All arguments are strings, so numbers are passed as text. The defaults ask for limit
            // 15 and offset 0, with price_start, price_end and category all "0".
            try
            {
                // When CheckConnectivity reports no connection, the method throws before building
                // the request. The catch then shows and returns the Lbl_No_Internet_Connection
                // text with code 404.
                if (!Methods.CheckConnectivity())
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));
                   
                // An empty encoded key stops the call here. The client_id is derived from this
                // key.
                if (string.IsNullOrEmpty(PurchaseVerifier.EncodedKey))
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_AppVersion_Not_Correct));
                   
                // FormUrlEncodedContent turns these pairs into a query string. With the defaults
                // it carries limit=15, offset=0, price_start=0, price_end=0 and category=0
                // alongside the token and client_id, each value percent-encoded.
                var request = new Dictionary<string, string>
                {
                    {"limit", limit }, {"offset", offset}, 
                    {"access_token",Current.AccessToken},
                    {"client_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)},
                    {"price_start",priceFrom}, {"price_end",priceTo},
                    {"category", category}
                };

                // The encoded pairs are appended after a '?' to the GetProducts endpoint and sent
                // as a GET on the client from GetClient, directly rather than through
                // SendWithRetry. ConfigureAwait(false) lets the continuation run off the caller's
                // context.
                var response = await DeepSoundApi.GetClient().GetAsync(InitializeDeepSound.ApiEndpoints.GetProducts + '?' + await new FormUrlEncodedContent(request).ReadAsStringAsync()).ConfigureAwait(false);
                switch (response.IsSuccessStatusCode)
                {
                    // A non-success HTTP status is read as an ErrorObject without looking at
                    // api_status. If that body isn't valid JSON, the deserializer throws into the
                    // catch.
                    case false:
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                        return (400, data!);
                    }
                    default:
                    {
                        var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // A missing api_status counts as "400". For example, {"api_status":"404"}
                        // falls to the default case and yields (400, ErrorObject), never a 404
                        // code.
                        var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(json) ["api_status"]?.ToString() ?? "400";
                        switch (apiStatus)
                        {
                            case "200":
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(json);
                                return (200, data!);
                            }
                            default:
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(json);
                                return (400, data!);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The message is shown through Methods.DisplayReportResult and also returned as
                // Data, so a failure here is a plain string, not an ErrorObject.
                Methods.DisplayReportResult(Android.App.Application.Context, e.Message);
                return (404, e.Message);
            }
        }
        
        /// <summary>
        /// Create Products
        /// </summary>
        /// <returns>This method will return if the exhibition was successfully Create Products or not!</returns>
        public static async Task<(int Code, object Data)> CreateProductAsync(string title, string desc, string tags, string price, string units, string related, string category, List<AttachmentsObject> attachments)
        {
            // The attachments list must be non-null, because a null list throws in the Where below
            // and ends in the catch with 399.
            try
            {
                if (!Methods.CheckConnectivity())
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));
                   
                if (string.IsNullOrEmpty(PurchaseVerifier.EncodedKey))
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_AppVersion_Not_Correct));

                var attachmentsFile = new List<KeyValuePair<string, string>>();
                // Only attachments whose IsLink is null or empty count as local files, each kept
                // as its Xname paired with its FileUrl path. Link attachments are left out of the
                // request entirely.
                foreach (var attachment in attachments.Where(attachment => string.IsNullOrEmpty(attachment.IsLink)))
                {
                    attachmentsFile.Add(new KeyValuePair<string, string>(attachment.Xname, attachment.FileUrl));
                }
                
                // These nine fields are sent in both branches. The product id is not among them
                // because the server assigns it.
                var request = new List<KeyValuePair<string, string>>
                {
                    new ("title", title), new ("description", desc), new ("tags", tags),
                    new ("price", price), new ("units", units), new ("related_products", related),
                    new ("category", category),
                    new ("access_token", Current.AccessToken),
                    new ("client_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                };
                
                // With at least one local file the request goes as multipart. Otherwise the fields
                // go urlencoded and no file is sent.
                if (attachmentsFile.Count > 0)
                { 
                    // The name is the text after the last backslash or slash, and the extension
                    // below is the text after the last dot.
                    var fileName = attachmentsFile.FirstOrDefault().Value.Split('\\', '/').Last();
                    // Every use here reads the first file pair, so further local attachments are
                    // not added to the upload.
                    var mimeType = MimeTypeMap.GetMimeType(attachmentsFile.FirstOrDefault().Value.Split('.').Last());
                    using StreamContent streamContent = new StreamContent(File.OpenRead(attachmentsFile.FirstOrDefault().Value)) { Headers = { ContentType = new MediaTypeHeaderValue(mimeType) } };
                    // The file part is named "linked" in its Content-Disposition and carries only
                    // the short file name.
                    streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "linked", FileName = fileName };
                   
                    var guid = Guid.NewGuid();
                    // The boundary is "Upload----" followed by a new GUID, so it changes on every
                    // call.
                    var content = new MultipartFormDataContent($"Upload----{guid}");
                    // Fields whose value is the empty string are skipped here, so an empty tags or
                    // related adds no part. The urlencoded branch below sends such fields as empty
                    // values instead.
                    foreach (var data in request.Where(data => data.Value != ""))
                    {
                        content.Add(new StringContent(data.Value), data.Key);
                    }
                    // The file part goes after all the text parts.
                    content.Add(streamContent);

                    // A separate HttpClient with a fixed 30-minute timeout carries the upload
                    // instead of the client from GetClient.
                    var httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(30) };
                    var httpRequestMessage = new HttpRequestMessage
                    {
                        RequestUri = new Uri(InitializeDeepSound.ApiEndpoints.CreateProduct),
                        Method = HttpMethod.Post,
                        Content = content
                    };
                    httpRequestMessage.Headers.Add("Accept", ["application/json"]);

                    // The HTTP status isn't checked on this path; only api_status in the body
                    // decides 200 or 400. A non-JSON body throws into the catch.
                    var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage).ConfigureAwait(false);
                    var responseAsString = await httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
                    var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(responseAsString) ["api_status"]?.ToString() ?? "400";
                    switch (apiStatus)
                    {
                        case "200":
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(responseAsString);
                            return (200, data!);
                        }
                        default:
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(responseAsString);
                            return (400, data!);
                        }
                    }
                }
                else
                {
                    // With no local file, all nine fields, empty ones included, go as a urlencoded
                    // POST through the client from GetClient, again without a status check.
                    var content = new FormUrlEncodedContent(request);
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CreateProduct, content).ConfigureAwait(false);
                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(json) ["api_status"]?.ToString() ?? "400";
                    switch (apiStatus)
                    {
                        case "200":
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(json);
                            return (200, data!);
                        }
                        default:
                        {
                            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(json);
                            return (400, data!);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Methods.DisplayReportResult(Android.App.Application.Context, e.Message);
                // Failures here return 399 rather than 404. Data is the Lbl_CreateProduct_Failed
                // text, a newline, then e.Message.
                return (399, $"{Android.App.Application.Context.GetText(Resource.String.Lbl_CreateProduct_Failed)}\n{e.Message}");
            }
        }
        
        /// <summary>
        /// Edit Product
        /// </summary>
        /// <returns>This method will return if the exhibition was successfully Edit Product or not!</returns>
        public static async Task<(int Code, object Data)> EditProductAsync(string id,string title, string desc, string tags, string price, string units, string related, string category)
        {
            try
            {
                if (!Methods.CheckConnectivity())
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));
                   
                if (string.IsNullOrEmpty(PurchaseVerifier.EncodedKey))
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_AppVersion_Not_Correct));
                    
                // The product is picked by product_id. Every other field is sent as given, so an
                // empty string goes as an empty value rather than being left out.
                var request = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("product_id", id),
                    new KeyValuePair<string, string>("title", title),
                    new KeyValuePair<string, string>("description", desc),
                    new KeyValuePair<string, string>("tags", tags),
                    new KeyValuePair<string, string>("price", price),
                    new KeyValuePair<string, string>("units", units),
                    new KeyValuePair<string, string>("related_products", related),
                    new KeyValuePair<string, string>("category", category),
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("client_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                });
             
                // The urlencoded body is POSTed to EditProduct. The HTTP status check runs first,
                // and only a success status reaches the api_status check.
                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.EditProduct, request).ConfigureAwait(false);
                switch (response.IsSuccessStatusCode)
                {
                    case false:
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                        return (400, data!);
                    }
                    default:
                    {
                        var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(json) ["api_status"]?.ToString() ?? "400";
                        switch (apiStatus)
                        {
                            case "200":
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(json);
                                return (200, data!);
                            }
                            default:
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(json);
                                return (400, data!);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Methods.DisplayReportResult(Android.App.Application.Context, e.Message);
                // On failure the method returns 404 with the Lbl_UpdateProduct_Failed text, a
                // newline and e.Message.
                return (404, $"{Android.App.Application.Context.GetText(Resource.String.Lbl_UpdateProduct_Failed)}\n{e.Message}");
            }
        }
        
        /// <summary>
        /// Get Product information
        /// </summary>
        /// <returns>This method will return if the exhibition was successfully Get Product information or not!</returns>
        public static async Task<(int Code, object Data)> GetProductByIdAsync(string id)
        {
            try
            {
                if (!Methods.CheckConnectivity())
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));
                   
                if (string.IsNullOrEmpty(PurchaseVerifier.EncodedKey))
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_AppVersion_Not_Correct));
                   
                // The query carries only product_id, access_token and client_id.
                var request = new Dictionary<string, string>
                {
                    {"product_id", id}, { "access_token", Current.AccessToken },
                    {"client_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)}, 
                };

                // FormUrlEncodedContent percent-encodes the id, so characters such as '&' or '='
                // in it stay inside the product_id value instead of splitting the query.
                var response = await DeepSoundApi.GetClient().GetAsync(InitializeDeepSound.ApiEndpoints.GetProductById + '?' + await new FormUrlEncodedContent(request).ReadAsStringAsync()).ConfigureAwait(false);
                switch (response.IsSuccessStatusCode)
                {
                    case false:
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                        return (400, data!);
                    }
                    default:
                    {
                        var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // As in the other readers, a missing api_status counts as "400" and a
                        // non-JSON body throws into the catch.
                        var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(json) ["api_status"]?.ToString() ?? "400";
                        switch (apiStatus)
                        {
                            case "200":
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(json);
                                return (200, data!);
                            }
                            default:
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(json);
                                return (400, data!);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Methods.DisplayReportResult(Android.App.Application.Context, e.Message);
                // The bare exception message is returned with 404, with no resource prefix.
                return (404, e.Message);
            }
        }
        
        /// <summary>
        /// Get Product reviews
        /// </summary>
        /// <returns>This method will return if the exhibition was successfully Get Product reviews or not!</returns>
        public static async Task<(int Code, object Data)> GetProductReviewsAsync(string id, string limit ="20",string offset = "0")
        {
            try
            {
                if (!Methods.CheckConnectivity())
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));
                   
                if (string.IsNullOrEmpty(PurchaseVerifier.EncodedKey))
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_AppVersion_Not_Correct));
                   
                // Reviews are paged by limit and offset, 20 and 0 unless the caller passes others,
                // and both are sent as text.
                var request = new Dictionary<string, string>
                {
                    {"product_id", id }, {"limit", limit},
                    {"offset", offset},{ "access_token", Current.AccessToken },
                    {"client_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)}, 
                };

                // This is a GET to GetProductReviews with the encoded pairs after '?', sent once
                // through the client from GetClient.
                var response = await DeepSoundApi.GetClient().GetAsync(InitializeDeepSound.ApiEndpoints.GetProductReviews + '?' + await new FormUrlEncodedContent(request).ReadAsStringAsync()).ConfigureAwait(false);
                switch (response.IsSuccessStatusCode)
                {
                    case false:
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                        return (400, data!);
                    }
                    default:
                    {
                        var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(json) ["api_status"]?.ToString() ?? "400";
                        // Only an api_status of exactly "200" as text is a success; any other
                        // value, including a missing one, gives 400.
                        switch (apiStatus)
                        {
                            case "200":
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(json);
                                return (200, data!);
                            }
                            default:
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(json);
                                return (400, data!);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Methods.DisplayReportResult(Android.App.Application.Context, e.Message);
                // The bare exception message is returned with 404, as in GetProductByIdAsync.
                return (404, e.Message);
            }
        }
        
        /// <summary>
        /// Delete Product 
        /// </summary>
        /// <returns>This method will return if the exhibition was successfully Delete Product  or not!</returns>
        public static async Task<(int Code, object Data)> DeleteProductAsync(string id)
        {
            try
            {
                if (!Methods.CheckConnectivity())
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));
                   
                if (string.IsNullOrEmpty(PurchaseVerifier.EncodedKey))
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_AppVersion_Not_Correct));
                  
                // Delete is a POST whose body holds only product_id, the token and client_id.
                var request = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("product_id", id),
                    new KeyValuePair<string, string>("access_token", Current.AccessToken),
                    new KeyValuePair<string, string>("client_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey))
                });
             
                // The status check and then the api_status check decide the code, as in
                // EditProductAsync.
                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteProduct, request).ConfigureAwait(false);
                switch (response.IsSuccessStatusCode)
                {
                    case false:
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                        return (400, data!);
                    }
                    default:
                    {
                        var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(json) ["api_status"]?.ToString() ?? "400";
                        switch (apiStatus)
                        {
                            case "200":
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(json);
                                return (200, data!);
                            }
                            default:
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(json);
                                return (400, data!);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Methods.DisplayReportResult(Android.App.Application.Context, e.Message);
                // On failure the method returns 404 with the Lbl_DeleteProduct_Failed text, a
                // newline and e.Message.
                return (404, $"{Android.App.Application.Context.GetText(Resource.String.Lbl_DeleteProduct_Failed)}\n{e.Message}");
            }
        }
        
        /// <summary>
        /// Add Products To Cart
        /// </summary>
        /// <returns>This method will return if the exhibition was successfully Add Products To Cart or not!</returns>
        public static async Task<(int Code, object Data)> AddToCartAsync(string id, string type)
        {
            try
            {
                if (!Methods.CheckConnectivity())
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_No_Internet_Connection));
                   
                if (string.IsNullOrEmpty(PurchaseVerifier.EncodedKey))
                    throw new Exception(Android.App.Application.Context.GetText(Resource.String.Lbl_AppVersion_Not_Correct));
                   
                // Although it changes the cart, this call is a GET: product_id and type travel in
                // the query string with the token and client_id.
                var request = new Dictionary<string, string>
                {
                    {"product_id", id }, {"type", type}, 
                    {"access_token",Current.AccessToken},
                    {"client_id", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)},
                };

                // The encoded pairs follow '?' on the AddToCart endpoint, and the reply is handled
                // like the other GET calls.
                var response = await DeepSoundApi.GetClient().GetAsync(InitializeDeepSound.ApiEndpoints.AddToCart + '?' + await new FormUrlEncodedContent(request).ReadAsStringAsync()).ConfigureAwait(false);
                switch (response.IsSuccessStatusCode)
                {
                    case false:
                    {
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                        return (400, data!);
                    }
                    default:
                    {
                        var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        var apiStatus = Newtonsoft.Json.Linq.JObject.Parse(json) ["api_status"]?.ToString() ?? "400";
                        switch (apiStatus)
                        {
                            case "200":
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageObject>(json);
                                return (200, data!);
                            }
                            default:
                            {
                                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorObject>(json);
                                return (400, data!);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Methods.DisplayReportResult(Android.App.Application.Context, e.Message);
                // On failure the method returns 404 with the Lbl_AddToCart_Failed text, a newline
                // and e.Message, after showing the message through DisplayReportResult.
                return (404, $"{Android.App.Application.Context.GetText(Resource.String.Lbl_AddToCart_Failed)}\n{e.Message}");
            }
        }
    }
}
