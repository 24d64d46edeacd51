/*
 * Sends two product requests to the DeepSound API: one changes an item's quantity and one creates
 * a product with uploaded files. Both methods first check a purchase flag and a key taken from
 * PurchaseVerifier.EncodedKey. They then build a form body carrying the access token and an
 * app_version value, post it through the shared client from DeepSoundApi, and read api_status from
 * the JSON reply. Each returns a tuple: 200 with the parsed data object, 400 with an ErrorObject,
 * or 404 after logging an exception, with a stored prefix plus the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using DeepSoundClient.Classes;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.PostData;
using DeepSoundClient.Classes.Product;
using App.Support;
using DeepSound.Networking;
using SecureResources;
using StringDecoding;
using MimeTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {  
        public static partial class Product
        {
            /// <summary>
            /// Posts a post id and a quantity as URL-encoded form fields; both strings are sent as
            /// given, with no parsing or range check in this method.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> ChangeQtyAsync(string postId, string quantity)
            {
                try
                {
                    // The guards throw instead of returning, so a failed check lands in the catch
                    // below and is reported with status 404 like any other failure.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1666517729 ^ -542134517 ^ -1124347458), 58582)));

                    // A null or empty result from GetKey counts as failure; GetAccessKey on the
                    // same encoded key supplies the app_version field.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(1402936982)) ^ -1402891190), 57717)));

                    // The quantity goes under a field name read from the resource table rather
                    // than a literal.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("app_version", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("post_id", postId),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1934221242 << 3 ^ 1706063788), 61089), quantity)
                    });

                    // The lambda lets SendWithRetry start a new PostAsync call each time it
                    // invokes it, always on the client returned by GetClient.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ChangeQty, formContent), 4);
                    var result = await response.Content.ReadAsStringAsync();
                    // A reply without api_status falls back to "400" and takes the error branch; a
                    // numeric 200 in the JSON becomes the string "200" through ToString and takes
                    // the success branch.
                    var apiStatus = JObject.Parse(result)["api_status"]?.ToString() ?? "400";
                    if (apiStatus == "200")
                    {
                        var dataObject = JsonConvert.DeserializeObject<MessageObject>(result);
                        return (200, dataObject);
                    }
                    else
                    {
                        var errorDescription = JsonConvert.DeserializeObject<ErrorObject>(result);
                        return (400, errorDescription);
                    }
                }
                catch (Exception exception)
                {
                    // Any exception, including one from JObject.Parse on a non-JSON body, is
                    // logged here with two resource strings and a fixed number before the 404
                    // tuple is returned.
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1199082716 ^ -1199176044), 57656), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(570066548 ^ 570160042), 62422), 459);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(201983573 ^ 202076205), 57952) + exception.Message);
                }
            }

            //create product by upload
            public static async Task<(int apiStatus, object respond)> CreateProductByUpload(string TitleText, string DescriptionText, string TagsText, string CategoryText, string PrivacyText, string LicenseText, string OwnerText, List<AttachmentsObject> Attachments)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(986561226 + 466659745) ^ 1453265639), 61457)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-478281569 ^ -478185529), 59605)));

                    // The boundary is a fresh GUID per call, and the using declaration disposes
                    // the multipart content at method exit, which also disposes the parts added to
                    // it, including the file streams.
                    using var multiContent = new MultipartFormDataContent(Guid.NewGuid().ToString())
                    {
                        {new StringContent(Current.AccessToken), "access_token"},
                        {new StringContent(InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)), "app_version"},
                        {new StringContent(TitleText), "title"},
                        {new StringContent(DescriptionText), "description"},
                        {new StringContent(TagsText), "tags"},
                        {new StringContent(CategoryText), "category"},
                        {new StringContent(PrivacyText), "privacy"},
                        {new StringContent(LicenseText), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1516210299 ^ 1516171361), 61173)},
                        {new StringContent(OwnerText), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-1787274504 ^ 1787223339), 57472)},
                    };

                    // A null list gives null > 0, which is false, so both null and empty lists
                    // skip the loop and send only the text fields.
                    if (Attachments?.Count > 0)
                    {
                        foreach (var attachment in Attachments)
                        {
                            // Each attachment's FileUrl is opened as a local file path and
                            // streamed into the body.
                            var streamContent = new StreamContent(System.IO.File.OpenRead(attachment.FileUrl));
                            // The MIME type comes from the text after the last dot, so
                            // "/storage/pics/a.b.png" yields "png".
                            streamContent.Headers.ContentType = new MediaTypeHeaderValue(MimeTypeMap.GetMimeType(attachment.FileUrl?.Split('.').LastOrDefault()));
                            // Every file is sent under the part name "thumbnail", so several
                            // attachments share that name; FileName is the text after the last
                            // backslash or slash, "a.b.png" in the example above.
                            streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                            {
                                Name = "thumbnail", FileName = attachment.FileUrl?.Split('\\').LastOrDefault()?.Split('/').LastOrDefault()
                            };
                            multiContent.Add(streamContent);
                        }
                    }

                    var request = new HttpRequestMessage
                    {
                        RequestUri = new Uri(InitializeDeepSound.ApiEndpoints.CreateProductByUpload),
                        Method = HttpMethod.Post,
                        Content = multiContent
                    };

                    // SendAsync starts as this line runs, and its running task is what
                    // SendWithRetry receives.
                    var response = await DeepSoundApi.SendWithRetry(DeepSoundApi.GetClient().SendAsync(request), 4);
                    var result = await response.Content.ReadAsStringAsync();
                    // The same status rule as in ChangeQtyAsync applies, but a successful reply is
                    // parsed as GetProductDataObject.
                    var apiStatus = JObject.Parse(result)["api_status"]?.ToString() ?? "400";
                    if (apiStatus == "200")
                    {
                        var dataObject = JsonConvert.DeserializeObject<GetProductDataObject>(result);
                        return (200, dataObject);
                    }
                    else
                    {
                        var errorDescription = JsonConvert.DeserializeObject<ErrorObject>(result);
                        return (400, errorDescription);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2023330784 ^ -2023287646), 62890), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(1065338539)) ^ -1065270785), 60561), 136);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-136868680 ^ -136907268), 60746) + exception.Message);
                }
            }
        }
        
    }
}
