/*
 * Three async methods post a five-field form to user-list endpoints and return a status code
 * paired with a response object. Each one first checks the purchase state and a key derived from
 * the encoded purchase key, and throws if either check fails. Those throws land in the same catch
 * as network errors. The form carries the current access token, an access key from the same
 * encoded key, and the caller's three arguments. GetBlocks and GetFavorite hand the HTTP response
 * to a ResponseHolder for parsing, while GetFeed reads the body itself and picks 200 or 400 from a
 * status field.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class User
        {
            /// <summary>
            /// Fetches the blocks list. Its first argument fills the third form field, where the
            /// other two methods pass a title.
            /// </summary>
            public static async Task<(int Code, object Response)> GetBlocks(string FirstArgument, string Body, string Category)
            {
                try
                {
                    // The holder is created before the checks, but it is only used after a
                    // response arrives.
                    ResponseHolder holder = new ResponseHolder();
                    // The purchase check comes first, so no request is sent when it fails. The
                    // thrown exception is caught below and turned into a 404 result.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new System.Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-477112677 + -157459425) ^ -634610230), 57709)));
                    // A null or empty key from GetKey also aborts before any network traffic. The
                    // access key sent in the form comes from the same EncodedKey.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new System.Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(971636171 ^ 971524363), 59218)));

                    // Fields go in this order: access token, access key, then the three caller
                    // values. Each field name is decrypted at call time with its own second
                    // argument.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1530686791 - -1133091609) ^ -397633314), 59834), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1208058752 << 4 ^ 2145811752), 61864), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1987111654 ^ 2013839919 ^ 242779203), 61325), FirstArgument),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-144826698 ^ -144725002), 63113), Body),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1372624250 ^ -1372659768), 57520), Category),
                    });

                    // SendWithRetry posts again, up to 4 more times, while the post fails on the
                    // network.
                    holder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetBlocksUrl, formContent), 4);

                    // ParseResponse runs on a thread-pool thread, and its tuple is returned
                    // unchanged. Whether a reply counts as success is decided there, not in this
                    // method.
                    return await Task.Run(() => holder.ParseResponse());
                }
                catch (System.Exception ex)
                {
                    // Logs the exception with two decrypted labels and a fixed number that differs
                    // in each method, so log entries can be told apart by method.
                    RetryState.LogException(ex, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(424091433)) ^ -424061559), 59418), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1184109655 ^ 1184211241), 60586), 655);
                    // Every failure returns 404, whether it comes from a failed purchase or key
                    // check, a network fault or a parse error. Only the message after the
                    // decrypted prefix tells them apart.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-758526863 ^ -758613405), 61360) + ex.Message);
                }
            }

            /// <summary>
            /// Same flow as GetBlocks against the favourites endpoint, parsed by ResponseHolder.
            /// </summary>
            public static async Task<(int Code, object Response)> GetFavorite(string Title, string Body, string Category)
            {
                try
                {
                    // The holder is used the same way as in GetBlocks, and its parse result
                    // becomes the return value.
                    ResponseHolder holder = new ResponseHolder();
                    // When the purchase check fails, this throws into the catch, so no request is
                    // made.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new System.Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-244677343 ^ -244632825), 57754)));
                    // An empty or null key stops the call before the form is built.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new System.Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~2058206323 ^ -2058095234), 61444)));

                    // The field order matches GetBlocks, with Title in the third slot.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1260757665) ^ 1260747977), 63691), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1015303668 ^ 1015413450), 59619), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(971636171 ^ 971524765), 60713), Title),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-326747685 + 1082633353 ^ 755781946), 60599), Body),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1574215163 << 2 ^ -2001977480), 59099), Category),
                    });

                    // This uses the same retry count of 4 against the favourites URL.
                    holder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFavoriteUrl, formContent), 4);

                    // The result of ParseResponse is passed through without inspection.
                    return await Task.Run(() => holder.ParseResponse());
                }
                catch (System.Exception ex)
                {
                    RetryState.LogException(ex, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2036324697 ^ -2036231717), 61705), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1707318027 - 363348251) ^ -2070571910), 63409), 705);
                    // This returns 404 plus the exception message, just as in GetBlocks.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-247262705 ^ 247289284), 58434) + ex.Message);
                }
            }

            /// <summary>
            /// Fetches the feed. Unlike the other two methods, it parses the reply here: a matching
            /// status string gives (200, GetFeedObject), and anything else gives (400,
            /// ErrorObject).
            /// </summary>
            public static async Task<(int Code, object Response)> GetFeed(string Title, string Body, string Category)
            {
                try
                {
                    // Failing this check skips the request and ends in the catch, which returns
                    // 404.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new System.Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1986015456 + 2137316348) ^ 151285770), 59376)));
                    // The key check runs before the form is built, which reads the same
                    // EncodedKey.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new System.Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-144826698 ^ -144726274), 58999)));

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(424091433)) ^ -424026183), 62237), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-74026306 ^ 1810983861 ^ -1872322145), 60393), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-835134354 ^ 835099453), 61010), Title),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-247262705 ^ 247289156), 62492), Body),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1184109655 ^ 1184214165), 62141), Category),
                    });

                    // The raw HttpResponseMessage is kept, because the body is read directly
                    // instead of through a ResponseHolder.
                    HttpResponseMessage response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetFeedUrl, formContent), 4);

                    // The body is read once as a string and reused for both the status lookup and
                    // deserialization.
                    var content = await response.Content.ReadAsStringAsync();

                    // JObject.Parse throws on a body that is not a JSON object, such as an array
                    // or HTML, and that leads to 404. A missing status field falls back to a
                    // decrypted default string.
                    var apiStatus = JObject.Parse(content)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1133560039 ^ -1133606965), 62103)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-581177128 ^ -581261796), 60250);
                    // Only an exact, case-sensitive match counts as success. Any other value,
                    // including the fallback, takes the error branch.
                    if (apiStatus == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1479800755 ^ 279011811 ^ 1217605298), 58235))
                    {
                        // Json.NET fills GetFeedObject from the same content, and properties it
                        // cannot match stay at their defaults.
                        GetFeedObject data = JsonConvert.DeserializeObject<GetFeedObject>(content);
                        return (200, data);
                    }

                    // The error body is deserialized from the same string. A body that does not
                    // match ErrorObject still yields an object with default fields, not an
                    // exception.
                    ErrorObject errorJson = JsonConvert.DeserializeObject<ErrorObject>(content);
                    // The 400 result carries the server's error payload, which separates it from
                    // local failures reported as 404.
                    return (400, errorJson);
                }
                catch (System.Exception ex)
                {
                    // The log call uses method number 922 to identify GetFeed.
                    RetryState.LogException(ex, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^ -58548644), 63732), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(436697574 ^ -8158726 ^ -444251884), 62409), 922);
                    // Any exception, including a deserialization failure in either branch, returns
                    // 404 with the decrypted prefix and the exception message.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(133680827 ^ 133592871), 61708) + ex.Message);
                }
            }
        }
    }
}
