/*
 * Sends album requests (create, delete, the songs of one album, a page of albums and a bulk
 * update) and maps each JSON reply to a result tuple. Every method first checks that GetAccessKey
 * of PurchaseVerifier.EncodedKey is not empty, and all but the delete also require
 * ListUtils.SettingsSiteList.ActiveSellingSong. Each request is posted once through
 * DeepSoundApi.GetClient with no retry, and one field of the reply is compared with a decoded
 * constant. A match returns 200 with the typed object, anything else returns 400 with an
 * ErrorObject, and any exception is logged and returned as 404 with a decoded prefix before its
 * message. Unlike the advertisement calls, a missing status field gets no fallback, so its null
 * value simply fails the comparison.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Albums;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Albums
        {
            /// <summary>
            /// Creates an album in a category. songPrice defaults to an empty string, which is
            /// still sent as a field rather than left out. On a match the reply is read as
            /// SubmitAlbumObject.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> SubmitAlbumWithCategoryAsync(string title, string description, string songThumbnail, string categoryId, string songPrice = "")
            {
                try
                {
                    // The null-forgiving ! only silences the compiler. If SettingsSiteList is
                    // null, the property access throws and the catch turns it into a 404 tuple
                    // instead of the administrator message.
                    if (!ListUtils.SettingsSiteList!.ActiveSellingSong)
                        throw new Exception("This action has been disabled by the administrator");
                    
                    // Only emptiness is tested here; the same GetAccessKey call is made again
                    // below to fill the body.
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1918 - -12187), 1726 ^ 30793));

                    // Field order is token, access key, title, description, thumbnail, category
                    // id, then price.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2048199664 - -2048200416), 30163), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-228514255 ^ -228493877), 60557), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(452334265 - 452314967), 39156), title),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(177844131 ^ 177844049), 21193), description),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1451541102 ^ 1451535438), 7623), songThumbnail),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1588979864 ^ 1588980969), 6234), categoryId),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1034387637 - 1034375146), 59815), songPrice)
                    });

                    // This is a single attempt with no SendWithRetry wrapper, so a network failure
                    // becomes a 404 tuple straight away.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.CreateAlbum, formContent).ConfigureAwait(false);
                    var respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // With no fallback, a missing field makes ?.ToString() yield null and the
                    // comparison false, so that reply is deserialized as ErrorObject below.
                    if (JObject.Parse(respond)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1136730226 - 1136739044), 30595)]?.ToString() == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1699495694)-506731), 63731))
                    {
                        var respondObject = JsonConvert.DeserializeObject<SubmitAlbumObject>(respond);
                        return (200, respondObject);
                    }

                    var dataJson = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, dataJson);

                }
                catch (Exception e)
                {
                    // This log call passes only the exception and two decoded labels, without the
                    // extra number used by the advertisement requests.
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1879122336 - -1879149496), 45864), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1527138130 << 3 ^ -1290887525 << 1 ^ 2072682508), 16096));
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1812268057 << 1 ^ -299336913), 5866) + e.Message);
                }
            }

            /// <summary>
            /// Deletes an album by type and id. It is the only method here without the
            /// ActiveSellingSong check, so it still runs when selling is switched off. Both strings
            /// are passed through as given.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> DeleteAlbumAsync(string type, string id)
            {
                try
                {
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1917 - -12188), 31739 ^ 1725));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1423282197 ^ -1423286456), 38046), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-216544274 ^ -216521091), 34240), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1141273423 ^ -1141277104), 61576), type),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2138942889 - 2138933228), 11608), id),
                    });

                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.DeleteAlbum, formContent);
                    var respond = await response.Content.ReadAsStringAsync();
                    // A 200 here carries a MessageObject. Any other parsed reply is read as an
                    // ErrorObject.
                    if (JObject.Parse(respond)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1352108371 ^ 1352114114), 910)]?.ToString() == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1699897236 ^ -1699882113), 17969))
                    {
                        var respondObject = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (200, respondObject);
                    }

                    var dataJson = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, dataJson);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1161841932 - 1161851685), 38717), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1472271395 ^ 488418821 ^ 1197553898), 12869));
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(901329388 << 1 ^ 962224158), 44766) + e.Message);
                }
            }

            /// <summary>
            /// Fetches the songs of one album. Only albumId is sent after the token and access key,
            /// and a match yields GetAlbumSongsObject.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> GetAlbumSongsForSaleAsync(string albumId)
            {
                try
                {
                    if (!ListUtils.SettingsSiteList!.ActiveSellingSong)
                        throw new Exception("This action has been disabled by the administrator");
                    
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1503369327)+488260), 5067));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-808453659 - -808477874), 32761), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-396767474 << 2 ^ 1119296751), 61047), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1507118803 ^ 1507141610), 19697), albumId),
                    });

                    // As in SubmitAlbumWithCategoryAsync, the continuation is not tied to the
                    // caller's context.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetAlbumSongs, formContent).ConfigureAwait(false);
                    var respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // If the comparison fails, the body is read as ErrorObject even when the HTTP
                    // request itself succeeded, because the response status is never read.
                    if (JObject.Parse(respond)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1498037805) ^ 211664), 15917)]?.ToString() == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1025182061 - -1025201055), 50801))
                    {
                        var respondObject = JsonConvert.DeserializeObject<GetAlbumSongsObject>(respond);
                        return (200, respondObject);
                    }

                    var dataJson = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, dataJson);

                }
                catch (Exception e)
                {
                    RetryState.LogException(e,StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-2048185107)-29612), 27749) , StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1570212542 ^ 1606254678), 26933));
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(925775691 ^ 925750076), 16257) + e.Message);
                }
            }

            /// <summary>
            /// Pages through albums. Paging values travel as strings, and the defaults ask for 15
            /// items from offset 0. This method keeps the caller's context after each await, unlike
            /// SubmitAlbumWithCategoryAsync.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> GetAlbumPageAsync(string limit = "15", string offset = "0")
            {
                try
                {
                    if (!ListUtils.SettingsSiteList!.ActiveSellingSong)
                        throw new Exception("This action has been disabled by the administrator");
                    
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1913 - -12186), 56261 ^ 31420));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1705251350 - 1705255235), 59103), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1172306320 ^ -1172281548), 20559), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(422395924 ^ 422388041), 27596), limit),
                        new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1184774478) ^ -1184758239), 55128), offset)
                    });

                    // limit and offset are sent as given without parsing, so a non-numeric value
                    // is left for the server to handle.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetAlbum, formContent);

                    var respond = await response.Content.ReadAsStringAsync();

                    // A match yields GetAlbumObject; a missing field or a different value falls
                    // through to ErrorObject.
                    if (JObject.Parse(respond)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1641854427 ^ -1641888002), 11881)]?.ToString() == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1121162731 ^ 1121133224), 48334))
                    {
                        var respondObject = JsonConvert.DeserializeObject<GetAlbumObject>(respond);
                        return (200, respondObject);
                    }

                    var dataJson = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, dataJson);
                }
                catch (Exception e)
                {
                    RetryState.LogException(e,StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1455215270) ^ -1455191239), 46977) , StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-606600547 ^ 782565153 ^ 227406509), 22277));
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1326716927 - -1326742254), 48155) + e.Message);
                }
            }

            /// <summary>
            /// Posts a field set the caller builds. Unlike the other methods it adds neither the
            /// access token nor the access key to the body, so the dictionary must hold every field
            /// the endpoint needs. The access-key check below still runs against
            /// PurchaseVerifier.EncodedKey.
            /// </summary>
            public static async Task<(int apiStatus, dynamic respond)> UpdateAlbumSongsAsync(Dictionary<string, string> settings)
            {
                try
                {
                    if (!ListUtils.SettingsSiteList!.ActiveSellingSong)
                        throw new Exception("This action has been disabled by the administrator");
                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)))
                        throw new Exception(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1915 - -12186), 32013 + 32498));

                    // Copies each entry into a list in the dictionary's enumeration order. A null
                    // dictionary throws here and ends as a 404, while an empty one gives an empty
                    // body that is still posted.
                    var keyValue = new List<KeyValuePair<string, string>>();
                    foreach (var (key, value) in settings)
                        keyValue.Add(new KeyValuePair<string, string>(key, value));

                    var formContent = new FormUrlEncodedContent(keyValue);

                    // Posted once and, like GetAlbumPageAsync, resumes on the caller's context
                    // after each await.
                    var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpdateAlbumSongs, formContent);
                    var respond = await response.Content.ReadAsStringAsync();
                    // A match yields UpdateAlbumSongsObject; any other value, or a missing field,
                    // yields ErrorObject.
                    if (JObject.Parse(respond)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(886309827 << 2 ^ -1851740706), 4573)]?.ToString() == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(369826633 << 1 ^ 1100713717 ^ 178750341), 38312))
                    {
                        var respondObject = JsonConvert.DeserializeObject<UpdateAlbumSongsObject>(respond);
                        return (200, respondObject);
                    }

                    var dataJson = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, dataJson);
                }
                catch (Exception e)
                {
                    // Logs with its own pair of decoded labels and no extra number, then returns
                    // the 404 tuple with the exception message appended.
                    RetryState.LogException(e,StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-438066873 ^ 774893927 << 4 ^ 12227878), 62338) ,StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1546235906 - -951971417) ^ -2099799390), 10299));
                    return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-1905346356)-584145), 35175) + e.Message);
                }
            }
        }
    }
}
