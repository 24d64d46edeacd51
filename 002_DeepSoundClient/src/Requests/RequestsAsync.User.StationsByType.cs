/*
 * Fetches a user's albums, latest songs or stations by posting a form to one of three endpoints
 * and returns a pair of an integer status code and a result object. Each method follows the same
 * order: check that RetryState.PurchaseState.IsPurchased is set and that the key from
 * PurchaseVerifier.EncodedKey is non-empty, build the five-field form, then send it through
 * DeepSoundApi.SendWithRetry. The album method reads the JSON itself and picks 200 or 400. The
 * other two hand the response to a ResponseHolder and return whatever its ParseResponse yields.
 * Any exception, including a failed guard, is logged through RetryState.LogException and becomes a
 * 404 whose object is a prefixed message string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.User;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

#nullable enable

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {

        public static partial class User
        {
            /// <summary>
            /// Returns (200, AlbumsObject) when the body's status field matches the expected value,
            /// (400, ErrorObject) for any other parseable JSON body, and (404, string) when
            /// anything throws.
            /// </summary>
            public static async Task<(int apiStatus, object? res)> GetUserAlbumsByTypeAsync(string id, string type, string value)
            {
                // The guards sit inside the try, so a failed purchase or key check goes to the
                // catch and is returned as a 404 rather than reaching the caller.
                try
                {
                    // The purchase flag is checked before any form or request is built, so an
                    // unpurchased state never sends a request.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(983240220 ^ 983221302), 57404)));

                    // The key must be non-empty, not just non-null; an empty string also aborts
                    // the call before the access key is read for the form.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(556763863 >> 1 ^ 278269853), 58233)));

                    // The form always carries five fields: the current access token, the access
                    // key derived from the same encoded key checked above, and the caller's id,
                    // type and value unchanged.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(570066548 ^ 570117430), 60238), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-109831290 - -1463405798) ^ 1353505368), 57894), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1987111654 ^ 2013839919 ^ 242869143), 61911), id),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1297923363 ^ -1297970771), 63162), type),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1213471800 ^ 1213585222), 63106), value)
                    });

                    // The post is passed as a lambda, so SendWithRetry receives a way to start the
                    // request rather than a task that is already running.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UserAlbums, formContent), 4);

                    // The HTTP status code is not checked; only the body decides the outcome, so
                    // an error page that is not JSON makes JObject.Parse throw and ends in the 404
                    // branch.
                    string responseContent = await response.Content.ReadAsStringAsync();
                    // If the status field is missing, the ?? fallback string is used for the
                    // comparison instead of null, so a body without the field goes to the error
                    // branch rather than throwing.
                    if ((JObject.Parse(responseContent)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1749508568 >> 4 ^ 109428115), 57434)]
                             ?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1479800755 ^ 279011811 ^ 1217617358), 58407)) ==
                         StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(974785092 ^ 974897644), 61049))
                    {
                        // The same text is parsed a second time, now into the typed albums object.
                        var albums = JsonConvert.DeserializeObject<AlbumsObject>(responseContent);
                        return (200, albums);
                    }

                    // Every body that does not match the expected status ends here with 400, even
                    // if ErrorObject fills none of its fields.
                    var errorMessage = JsonConvert.DeserializeObject<ErrorObject>(responseContent);
                    return (400, errorMessage);
                }
                catch (Exception exception)
                {
                    // Logs the exception with two fixed strings and the number 1304, which differs
                    // from the numbers used by the other methods.
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-581177128 ^ -581289110), 58789), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(125544184 ^ 491818211 ^ 439017921), 60065), 1304);
                    // The returned object here is a string, not an ErrorObject, so callers must
                    // check its type before casting.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-741030652 ^ -741036108), 57412) + exception.Message);
                }
            }

            /// <summary>
            /// Same checks and form fields as GetUserAlbumsByTypeAsync. Here the holder chooses the
            /// result code and object, and exceptions still map to 404.
            /// </summary>
            public static async Task<(int apiStatus, object? res)> GetUserLatestSongByTypeAsync(string id, string type, string value)
            {
                // Exceptions thrown by ParseResponse inside Task.Run come back through the await
                // and are also turned into 404s here.
                try
                {
                    // The holder is created before the guards, so when a guard throws it is
                    // discarded unused.
                    var holder = new ResponseHolder();

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1478820228 ^ -1478807022), 59161)));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(983240220 ^ 983221030), 62378)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1381637512 - -407662646) ^ 1789345848), 62676), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1015303668 ^ 1015382102), 57813), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-293267608 ^ -293283118), 63334), id),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(1657915100) ^ -1657801496), 58089), type),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~502910346 ^ -502792273), 61505), value)
                    });

                    holder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UserLatestSong, formContent), 4);
                    // ParseResponse takes no arguments, so the response has to reach the holder
                    // through the Response property above.

                    return await Task.Run<(int, object)>(holder.ParseResponse);
                }
                catch (Exception exception)
                {
                    // Uses the number 1356 in the log call to set this method's entries apart from
                    // those of the other methods.
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-104008616 ^ -103990862), 57426), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1037770967 ^ -1037758157), 60521), 1356);
                    // The catch-branch result is a message string, like the album method's 404,
                    // whatever type ParseResponse returns on success.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1381637512 - -407662646) ^ 1789346576), 61795) + exception.Message);
                }
            }

            /// <summary>
            /// Same flow as GetUserLatestSongByTypeAsync, posted to the stations endpoint, with the
            /// parsing done by a ResponseHolder.
            /// </summary>
            public static async Task<(int apiStatus, object? res)> GetUserStationsByTypeAsync(string id, string type, string value)
            {
                try
                {
                    // Each call creates its own holder, so concurrent calls do not share a
                    // Response.
                    var holder = new ResponseHolder();

                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~2058206323 ^ -2058121906), 63256)));

                    // An empty or null key aborts the call through the catch below before any
                    // network call is made.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1633332159 ^ -1633379377), 62653)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1819104245 >> 4 ^ 113711845), 60939), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1846069188 ^ -1846142860), 60801), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2019116728 ^ 2019068238), 60516), id),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-741030652 ^ -741010164), 59719), type),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1479800755 ^ 279011811 ^ 1217611334), 60436), value)
                    });

                    // The response must be stored on the holder before ParseResponse runs;
                    // changing this order would parse a missing response.
                    holder.Response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UserStations, formContent), 4);

                    // Task.Run moves the parsing onto the thread pool, and its tuple is returned
                    // as it is without remapping the code.
                    return await Task.Run<(int, object)>(holder.ParseResponse);
                }
                catch (Exception exception)
                {
                    // Logs with the number 1462, again distinct from the values used by the two
                    // other methods.
                    RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1381637512 - -407662646) ^ 1789353368), 62795), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1372624250 ^ -1372669228), 59023), 1462);
                    // As in the other methods, exception.Message is appended to a fixed prefix,
                    // and the result is a 404 with a string object.
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1523880658 >> 1 ^ -762026383), 59335) + exception.Message);
                }
            }
        }
    }
}
