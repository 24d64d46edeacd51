/*
 * Sends chat requests to the API and turns each reply into a tuple of a status code and a payload.
 * Both methods first run two guards: a purchase check on RetryState.PurchaseState, then a check
 * that StringDecoder.GetKey returns a non-empty key. They then build form fields from
 * Current.AccessToken, the access key and the caller's values, post them through
 * DeepSoundApi.SendWithRetry with a count of 4, and read the reply as text. A reply whose status
 * field matches the expected string is deserialized into the method's success type and returned
 * with 200, and any other parsed reply becomes an ErrorObject with 400. Anything thrown, guard
 * failures included, is logged through RetryState.LogException and returned as 404 with the
 * exception message appended.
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
using DeepSoundClient.Classes.Chat;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using MimeTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Chat
    {
        /// <summary>
        /// Returns the conversation list of a specific chat.
        /// </summary>
        public static async Task<(int apiStatus, dynamic respond)> GetConversationListByChatAsync(string chatId, string cursor, string fileHash)
        {
            // The whole method runs inside one try, so guard exceptions, network failures and
            // unparseable replies all end in the same 404 branch below.
            try
            {
                // The purchase guard runs before the key guard, and if either one fails, no
                // request is built or sent.
                if (!RetryState.PurchaseState.IsPurchased) 
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-2092052506 - -1308403073) ^ -783635837), 63213)));

                // A null or empty key from GetKey stops the call; the exception text is built
                // through StringDecoder.BinaryD and reaches the caller only as part of the 404
                // message.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) // apiDeepSoundV1
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-136868680 ^ -136877048), 63545)));

                // Five URL-encoded fields are sent: the current access token, the access key
                // derived from PurchaseVerifier.EncodedKey, then chatId, cursor and fileHash in
                // that order, each passed through unchanged with no check on its value.
                FormUrlEncodedContent formContent = new FormUrlEncodedContent([
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-595983310) ^ 595925810), 61906), Current.AccessToken), // access_token
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(636132298 ^ 636123858), 63198), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), // server_key
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(133680827 ^ 133640075), 58292), chatId),
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1742371148 >> 3 ^ 217820695), 57960), cursor),
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1020027525 + -736886522 ^ 283148997), 57437), fileHash)
                ]);

                // A delegate is passed rather than a started task, so each call of it issues a
                // fresh PostAsync on the shared client with the same formContent instance; the
                // retry count given is 4.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetConversationList, formContent), 4);

                var result = await response.Content.ReadAsStringAsync();
                // JObject.Parse throws on an empty or non-JSON body, which lands in the catch as a
                // 404. When the status field is absent, the ?? fallback string takes its place in
                // the comparison.
                if ((JObject.Parse(result)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1707318027 - 363348251) ^ -2070625606), 59936)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(-1260757665)) ^ 1260733393), 60031)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(556763863 >> 1 ^ 278340625), 58809)) // api_status
                {
                    // The body is deserialized a second time into the typed object; the JObject
                    // above serves only for the status test.
                    var data = JsonConvert.DeserializeObject<GetConversationListObject>(result);
                    return (apiStatus: 200, respond: data);
                }

                // Any reply whose status does not match is returned as 400, with the body read as
                // an ErrorObject.
                var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                return (apiStatus: 400, respond: error);
            }
            catch (Exception e)
            {
                // The log call gets two stored strings and a number, and the returned 404 text is
                // a stored prefix followed by e.Message.
                RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(286524704 << 1 ^ 573107140), 58224), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(285191007 ^ 285166311), 62577), 63);
                return (apiStatus: 404, respond: StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(647059625 ^ 527558131 ^ 971006602), 58981) + e.Message);
            }
        }

        /// <summary>
        /// Sends a Message to a specific user. With Media as Formdata
        /// </summary>
        public static async Task<(int apiStatus, dynamic respond)> SendMessageWithMediaAsync(string chatId, string text, string replyId, string filePath)
        {
            // Same result contract as GetConversationListByChatAsync: 200 with SendMessageObject, 400
            // with ErrorObject, and 404 with error text for anything thrown, guard failures
            // included.
            try
            {
                // Same two guards, in the same order, as GetConversationListByChatAsync.
                if (!RetryState.PurchaseState.IsPurchased) 
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-104008616 ^ -104065516), 63546)));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) // apiDeepSoundV1
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(1402936982)) ^ -1402994062), 59012)));

                // The fields go into a mutable list because an optional reply id may be appended,
                // and the same list feeds either the multipart form or the URL-encoded form below.
                List<KeyValuePair<string, string>> keyValues =
                [
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1749508568 >> 4 ^ 109352313), 62659), Current.AccessToken), // access_token
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2114608991 >> 3 ^ 264349803), 60275), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), // server_key
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(994383292 - 1856266892) ^ -861908824), 62128), chatId), // recipient_id
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-741030652 ^ -741071196), 57732), text) // text
                ];

                // A null or empty replyId leaves that field out entirely instead of sending an
                // empty value.
                if (!string.IsNullOrEmpty(replyId))
                {
                    keyValues.Add(new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(-778613203)) ^ 778588783), 62382), replyId)); // reply_id
                }

                // With a file path, the message goes as multipart form data through a dedicated
                // HttpClient. Without one, the same fields go URL-encoded through the shared
                // client with a retry delegate.
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The using declaration keeps the stream open until this branch exits, which
                    // is after the response has been read, so StreamContent can still read from it
                    // while sending. A file that cannot be opened throws here and ends as a 404.
                    using var fileStream = File.OpenRead(filePath);
                    // The file name is the text after the last backslash or slash, and the MIME
                    // type is looked up from the text after the last dot; a path containing
                    // neither passes the whole path to both.
                    var fileName = filePath.Split('\\', '/').Last();
                    // For example, C:\music\song.mp3 gives the file name song.mp3, and mp3 is the
                    // text looked up for the MIME type.
                    var mimetype = MimeTypeMap.GetMimeType(filePath.Split('.').Last());

                    var streamContent = new StreamContent(fileStream);
                    // The type string from MimeTypeMap becomes the Content-Type header of the file
                    // part itself, not of the whole multipart body.
                    streamContent.Headers.ContentType = new MediaTypeHeaderValue(mimetype);
                    // The disposition is set by hand, with both Name and FileName, because the
                    // part is added to formData below without a name argument; without this header
                    // the file part would carry no field name.
                    streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(575431533 - -284326885) ^ 859716764), 57850)) // "form-data"
                    {
                        Name = StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(436697574 ^ -8158726 ^ -444326920), 59617), // file
                        FileName = fileName
                    };

 
                    // A new Guid string is the multipart boundary, so each request gets a fresh
                    // boundary that is unlikely to appear inside the file bytes.
                    MultipartFormDataContent formData = new MultipartFormDataContent(Guid.NewGuid().ToString());
                    // Every text field, replyId included when present, becomes its own string part
                    // named by its key, and all of them come ahead of the file part.
                    foreach (var keyPair in keyValues)
                    {
                        formData.Add(new StringContent(keyPair.Value), keyPair.Key);
                    }

                    formData.Add(streamContent);
                     
                    // This upload gets its own HttpClient, set to the API's timeout in minutes,
                    // instead of DeepSoundApi.GetClient(). The request is built as an
                    // HttpRequestMessage so the extra header applies to it alone.
                    HttpClient httpClient = new HttpClient
                    {
                        Timeout = TimeSpan.FromMinutes(DeepSoundApi.timeoutMinutes)
                    };

                    var requestMessage = new HttpRequestMessage
                    {
                        RequestUri = new Uri(InitializeDeepSound.ApiEndpoints.SendMessage),
                        Method = HttpMethod.Post,
                        Content = formData,
                    };

                    // The header goes on this request only, not on the client's defaults. The send
                    // that follows hands SendWithRetry the task already started by SendAsync,
                    // rather than a delegate, with the same count of 4.
                    requestMessage.Headers.Add(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(333362000 ^ -1799881491 ^ -2023117745), 60894), [StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1987111654 ^ 2013839919 ^ 242797763), 62892)]); //"Connection", "close"

                    //Sending request
                    var response = await DeepSoundApi.SendWithRetry(httpClient.SendAsync(requestMessage), 4);

                    var result = await response.Content.ReadAsStringAsync();
                    // The empty body is checked before JObject.Parse, so it returns 404 with the
                    // stored prefix alone, since result is empty, and skips the log call in the
                    // catch.
                    if (string.IsNullOrEmpty(result))
                    {
                        return (apiStatus: 404, respond: StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1666517729 ^ -542134517 ^ -1124449848), 58573) + result); // Error 
                    }

                    // Same status test as the conversation list, where an absent field falls back
                    // to a stored string for the comparison.
                    if ((JObject.Parse(result)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(636132298 ^ 636125102), 60577)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(47268644 - -817866746) ^ 865079146), 62563)) ==
                        StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(575431533 - -284326885) ^ 859716396), 61256)) // api_status
                    {
                        var data = JsonConvert.DeserializeObject<SendMessageObject>(result);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                        return (apiStatus: 400, respond: error);
                    }
                }
                else
                {
                    // The list built above, with or without replyId, is URL-encoded as it stands.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(keyValues);

                    // This path uses the shared client and a delegate, as
                    // GetConversationListByChatAsync does.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SendMessage, formContent), 4);

                    var result = await response.Content.ReadAsStringAsync();
                    // Unlike the multipart branch, an empty body here is not checked first, so it
                    // throws in JObject.Parse and ends as a logged 404.
                    if ((JObject.Parse(result)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2026746539 ^ 2026723023), 60577)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^ -58473788), 62563)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1372624250 ^ -1372614920), 61256)) // api_status
                    {
                        var data = JsonConvert.DeserializeObject<SendMessageObject>(result);
                        return (apiStatus: 200, respond: data);
                    }

                    var error = JsonConvert.DeserializeObject<ErrorObject>(result);
                    return (apiStatus: 400, respond: error);
                }
            }
            catch (Exception e)
            {
                // Logging and the 404 text follow the same pattern as the conversation list
                // method, with a different set of stored strings and number.
                RetryState.LogException(e, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-997854311 ^ -997910767), 61358), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~502910346 ^ -502868263), 59843), 291);
                return (apiStatus: 404, respond: StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-581177128 ^ -581233256), 62508) + e.Message); // Error 
            }
        }
    }
}
