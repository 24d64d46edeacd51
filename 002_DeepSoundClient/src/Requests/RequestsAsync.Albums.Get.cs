/*
 * Three album requests (delete, fetch details, fetch songs) share one pattern. Each confirms the
 * purchase flag and a non-empty key from the string decoder, then posts a form-encoded body to an
 * endpoint from InitializeDeepSound.ApiEndpoints. The body holds the caller's arguments, the
 * current access token and a "fetch" value. A JSON reply whose api_status reads "200" yields 200
 * with a typed result, and any other reply yields 400 with an ErrorObject. Every exception, guard
 * failures included, is logged through RetryState.LogException and becomes 404 with a message
 * string, so callers get a tuple rather than an exception.
 */
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Albums;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Albums
        {
            //========================================================
            // Delete Album
            //========================================================
            public static async Task<(int apiStatus, object respond)> Delete_Album_Async(string type, string album_id)
            {
                // The try also covers the guards, so a failed purchase or key check ends in the
                // 404 branch below instead of reaching the caller.
                try
                {
                    // Stops before any network call when the purchase state is not set; the thrown
                    // message is built by decoding a stored resource string.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-279479040 ^ -279456154), 61967)));

                    // GetKey must return text for the same encoded key whose access value is sent
                    // below as "fetch"; null or empty aborts the request.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-2092052506 - -1308403073) ^ -783623851), 58936)));

                    // The first field's name comes from a decoded resource string and carries the
                    // caller's type; album_id and type are sent as given, and a null value goes
                    // into the form as is.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1523880658 >> 1 ^ -761980183), 61111), type),
                        new KeyValuePair<string, string>("album_id", album_id),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("fetch", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    });

                    // The send is wrapped in a factory lambda so SendWithRetry can invoke
                    // PostAsync again, handing it the same formContent each time.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteAlbumUrl, formContent), 4);
                    // The body is read whatever the HTTP status code, because the outcome is
                    // decided from the JSON and not from the response status.
                    var responseString = await response.Content.ReadAsStringAsync();
                    // If api_status is missing, a decoded fallback string is compared instead. The
                    // body is parsed twice: JObject reads only the status, then the whole string
                    // is deserialized. For example, {"api_status":"200",...} gives (200,
                    // MessageObject) and {"api_status":"400",...} gives (400, ErrorObject). A body
                    // that is not JSON makes JObject.Parse throw, which lands in the catch.
                    return (JObject.Parse(responseString)["api_status"]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~2058206323 ^ -2058162342), 58477)) == "200" ? (200, JsonConvert.DeserializeObject<MessageObject>(responseString)) : (400, JsonConvert.DeserializeObject<ErrorObject>(responseString));
                }
                catch (Exception exception)
                {
                    // Logs with two decoded strings and the number 109; each method in this class
                    // passes its own number.
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-315448066 ^ -315488236), 60193), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1435431549 + 297271544) ^ -1138121867), 59644), 109);
                    // 404 marks a local failure from a guard, the send or parsing, distinct from
                    // the server-reported 400; the respond item is a string here, not a typed
                    // object.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1919645842 ^ 1919669556), 62619) + exception.Message);
                }
            }

            //========================================================
            // Get Album
            //========================================================
            public static async Task<(int apiStatus, object respond)> GetAlbumAsync(string album_id, string type)
            {
                // Same guard, request and mapping sequence as the delete request, against
                // GetAlbumUrl.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1919645842 ^ 1919669544), 62366)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-244677343 ^ -244700249), 60353)));

                    // Same four fields as the delete request in a different order; here the type
                    // field's name is decoded from a different resource entry.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("fetch", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>("album_id", album_id),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1813046771 ^ 1813007079), 61836), type),
                    });

                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetAlbumUrl, formContent), 4);
                    var responseString = await response.Content.ReadAsStringAsync();
                    // On success the reply becomes a GetAlbumObject; callers must check apiStatus
                    // before casting respond, since it may be a GetAlbumObject, an ErrorObject or
                    // a string.
                    return (JObject.Parse(responseString)["api_status"]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-758526863 ^ -758553787), 58670)) == "200" ? (200, JsonConvert.DeserializeObject<GetAlbumObject>(responseString)) : (400, JsonConvert.DeserializeObject<ErrorObject>(responseString));
                }
                catch (Exception exception)
                {
                    // Logged with 197 as its numeric argument.
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(986561226 + 466659745) ^ 1453247267), 60845), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1897521017 ^ -1897492511), 57945), 197);
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1570358427 << 6 ^ 1718716734), 62701) + exception.Message);
                }
            }

            //========================================================
            // Get Album Songs
            //========================================================
            public static async Task<(int apiStatus, object respond)> GetAlbumSongsAsync(string album_id)
            {
                // Unlike the other two requests, this one takes only album_id and sends no type
                // field.
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1652211658 ^ -1652166620), 58065)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(986561226 + 466659745) ^ 1453249717), 57395)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("album_id", album_id),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("fetch", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    });

                    // Posts to GetAlbumSongsUrl through the same retry wrapper.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetAlbumSongsUrl, formContent), 4);
                    var responseString = await response.Content.ReadAsStringAsync();
                    // A "200" status deserializes into GetAlbumSongsObject; anything else goes
                    // into ErrorObject.
                    return (JObject.Parse(responseString)["api_status"]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(468239237 ^ 468218611), 61061)) == "200" ? (200, JsonConvert.DeserializeObject<GetAlbumSongsObject>(responseString)) : (400, JsonConvert.DeserializeObject<ErrorObject>(responseString));
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1582373887 ^ -1582410357), 63247), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1902058609 ^ -1902095811), 60469), 152);
                    // Same 404 shape: a decoded prefix joined to the exception message.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(285191007 ^ 285153557), 63569) + exception.Message);
                }
            }
        }
    }
}
