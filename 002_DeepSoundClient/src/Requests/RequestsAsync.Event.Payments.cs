/*
 * Wraps the DeepSound HTTP API calls for event submission, event joining, in-app purchase, wallet
 * top-up and Paystack payments, and returns a (status, payload) tuple instead of throwing. Most
 * methods build a FormUrlEncodedContent whose first two fields carry Current.AccessToken and the
 * key from StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey). They post it through
 * DeepSoundApi.GetClient(), read the body as JSON and compare one field with a fixed string to
 * choose between a MessageObject (200) and an ErrorObject (400). Field names and messages are
 * rebuilt on every call from StringDecoding.StringDecryptor.Decrypt over
 * SecureResources.ResourceDecoder.ReadUnicodeString. Every method sends any exception to
 * RetryState.LogException and returns 404 with a text message.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using static DeepSoundClient.InitializeDeepSound;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Exception = System.Exception;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Event
        {
            /// <summary>
            /// Posts eventId and text to ApiEndpoints.EventSubmit and maps the reply to one of
            /// three results: 200 with a MessageObject, 400 with an ErrorObject, or 404 with a
            /// prefixed exception message. The runtime type of respond depends on apiStatus, so
            /// callers must branch on the status before casting.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> EventSubmitAsync(string eventId, string text)
            {
                // The gate checks, the send and the JSON parsing all sit inside this try. Any
                // failure, such as a non-JSON body that makes JObject.Parse throw, therefore
                // becomes a 404 result and never reaches the caller as an exception.
                try
                {
                    // The purchase-state gate runs before any form is built. The exception thrown
                    // here is caught below, so when IsPurchased is false the method returns (404,
                    // prefix + message) and makes no network call.
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~-835134354 ^ 835062039), 59718)));

                    // A null or empty result from StringDecoder.GetKey is handled like a failed
                    // purchase gate: the exception is logged, converted to 404 and nothing is
                    // sent. Because this check comes second, the purchase-state message wins when
                    // both checks fail.
                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) throw new Exception(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1479800755 ^ 279011811 ^ 1217641730), 60819)));

                    // The four fields are sent in this order: session token, access key derived
                    // from PurchaseVerifier.EncodedKey, eventId, then text. FormUrlEncodedContent
                    // percent-encodes each value, so text may hold spaces, ampersands or non-ASCII
                    // characters without breaking the body.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1121220637 + -492190048) ^ 629085475), 63625), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~2058206323 ^ -2058166592), 60582), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1518306958 ^ -1518251320), 58083), eventId),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~2058206323 ^ -2058131388), 60947), text),
                    });
                    // SendWithRetry receives a lambda rather than a started task, so it controls
                    // when PostAsync is invoked. The 4 is passed through unchanged as its second
                    // argument.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(ApiEndpoints.EventSubmit, formContent), 4);
                    // Reading and classifying the body runs inside Task.Run, so the JSON work
                    // happens on a thread-pool thread. The awaited value is the tuple that the
                    // inner lambda returns.
                    return await Task.Run<(int, object)>(async () =>
                    {
                        // The body is read whatever the HTTP status code was. Only the JSON
                        // content decides between success and error, unlike TopWalletPaypalAsync,
                        // which inspects StatusCode first.
                        var respond = await response.Content.ReadAsStringAsync();
                        // error is true when one named top-level field, turned into text with
                        // ToString, equals a fixed string. If the field is absent, ?. yields null
                        // and ?? substitutes a fallback literal, which is then compared instead.
                        // The ! after Parse only silences a nullable warning and has no runtime
                        // effect.
                        var error = (JObject.Parse(respond)! [StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(959051356 >> 4 ^ 261792433 ^ 1111601847), 63289)]?.ToString() ?? StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1592271880 - -683694070) ^ 1836768668), 62061)) == StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1543761421 << 4 ^ -257025894), 63549);
                        if (!error)
                        {
                            // On success the whole body is deserialized as MessageObject. Under
                            // Json.NET's default settings, JSON members that MessageObject does
                            // not declare are ignored rather than causing an error.
                            var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                            // This 200 comes from the JSON check above, not from the HTTP status
                            // line; an HTTP error status with a non-matching field still lands
                            // here.
                            return (200, data);
                        }
                        else
                        {
                            // The error branch reuses the same body string as ErrorObject and
                            // reports 400, whatever HTTP status the server actually sent.
                            var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, errorData);
                        }
                    });
                }
                catch (Exception exception)
                {
                    // LogException receives the exception, two resource strings and the number 50.
                    // Each method in this file passes a different number at this point.
                    RetryState.LogException(exception, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(1657915100)) ^ -1657859332), 58941), StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(506264255 ^ 506319175), 62514), 50);
                    // The 404 payload is a string, not an ErrorObject: a resource prefix joined to
                    // exception.Message. Callers handling 404 must therefore treat respond as
                    // text.
                    return (404, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1018461195 ^ 1018515589), 60533) + exception.Message);
                }
            }

            /// <summary>
            /// Follows the same flow as EventSubmitAsync, against ApiEndpoints.EventSubmitExtended.
            /// After the token and key it sends three caller fields: itemId, itemType and extra.
            /// The result mapping is identical: 200, 400 or 404.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> EventSubmitExtendedAsync(string itemId, string itemType, string extra)
            {
                try
                {
                    // The gates run in the same order as in EventSubmitAsync: purchase state
                    // first, then the key. A failure at either gate ends in the catch below and no
                    // request is made.
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-427432272 ^ -427505134), 59120)));
                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) throw new Exception(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(742510712 ^ 742456598), 62864)));

                    // There are five fields. The caller's values follow the parameter order after
                    // the two credential fields, so the server-side names line up with itemId,
                    // itemType and extra in that sequence.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(974785092 ^ 974826786), 63718), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1666517729 ^ -542134517 ^ -1124366256), 60552), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1574215163 << 2 ^ -2001951290), 63369), itemId),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1020027525 + -736886522) ^ 283201135), 61260), itemType),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-279479040 ^ -279555854), 60073), extra),
                    });
                    // This is also wrapped in SendWithRetry with the argument 4. The endpoint is
                    // the only difference in the send step from EventSubmitAsync.
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(ApiEndpoints.EventSubmitExtended, formContent), 4);
                    return await Task.Run<(int, object)>(async () =>
                    {
                        var respond = await response.Content.ReadAsStringAsync();
                        // This uses the same equality test as EventSubmitAsync. A match sets error
                        // to true and selects the ErrorObject branch; any other value selects
                        // MessageObject.
                        var error = (JObject.Parse(respond)! [StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(925258564 ^ -318351578 ^ 1411661400), 63414)]?.ToString() ?? StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-329717144 - -1454233694) ^ 1124610016), 58142)) == StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1459594653 >> 4 ^ 1059714760), 62426);
                        if (!error)
                        {
                            var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                            return (200, data);
                        }
                        else
                        {
                            var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, errorData);
                        }
                    });
                }
                catch (Exception exception)
                {
                    // The exception is logged with the number 387 and then returned as the 404
                    // text result, so this method never throws to its caller.
                    RetryState.LogException(exception, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1813046771 ^ 1813105649), 59444), StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1749508568 >> 4 ^ 109402167), 63157), 387);
                    return (404, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(2072464435 ^ 2072404723), 58670) + exception.Message);
                }
            }

            /// <summary>
            /// Posts itemId and itemType to ApiEndpoints.JoinEvent, with the same credential fields
            /// and gates as the other Event methods. Unlike them, it reads and classifies the body
            /// directly after the await instead of inside Task.Run.
            /// </summary>
            public static async Task<(int apiStatus, object respond)> JoinEventItemAsync(string itemId, string itemType)
            {
                try
                {
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-453639600 ^ -453563260), 62335)));
                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) throw new Exception(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(333362000 ^ -1799881491 ^ -2023202787), 62134)));

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-109831290 - -1463405798) ^ 1353500544), 63167), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1637288936 >> 2 ^ -409262690), 58258), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-888513870 ^ -888444230), 60361), itemId),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(436697574 ^ -8158726 ^ -444217336), 60186), itemType),
                    });
                    var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(ApiEndpoints.JoinEvent, formContent), 4);
                    // No ConfigureAwait(false) is applied in this method. After each await, the
                    // continuation therefore resumes on the captured synchronization context if
                    // there is one.
                    var respond = await response.Content.ReadAsStringAsync();
                    // The test runs the other way from the rest of the file. Here equality with
                    // the fixed string selects the MessageObject branch, and any other value falls
                    // through to ErrorObject.
                    if ((JObject.Parse(respond)[StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(125544184 ^ 491818211 ^ 438966791), 63296)]?.ToString() ?? StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(125544184 ^ 491818211 ^ 439079905), 61542)) == StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1381637512 - -407662646) ^ 1789377938), 62412))
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                        return (200, data);
                    }

                    // This line is reached only when the check above fails. No else is needed
                    // because the success branch returns.
                    var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                    return (400, errorData);
                }
                catch (Exception exception)
                {
                    // The exception is logged with the number 220, and the method then returns the
                    // 404 text built from exception.Message.
                    RetryState.LogException(exception, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1297923363 ^ -1297976597), 61809), StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-427859458 ^ -427929176), 63559), 220);
                    return (404, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1465357782 - -1602575797) ^ 137164595), 62392) + exception.Message);
                }
            }
        }

        public static partial class Payments
        {
            #region InAppBilling

            /// <summary>
            /// Posts a purchase of the given type and id to ApiEndpoints.Purchase after the same
            /// purchase-state and key gates as the Event methods. Unlike them, it calls PostAsync
            /// once directly, without SendWithRetry, and adds ConfigureAwait(false).
            /// </summary>
            public static async Task<(int apiStatus, object respond)> PurchaseAsync(string type, string id)
            {
                try
                {
                    if (RetryState.PurchaseState.IsPurchased == false)
                        throw new Exception(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-740004506 + 1499982212) ^ 255964325), 58702)));
                    if (string.IsNullOrEmpty(StringDecoder.GetKey(PurchaseVerifier.EncodedKey))) throw new Exception(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-159396254 + 1081110428) ^ unchecked((int)2157946620)), 59717)));

                    // type precedes id in the form, after the two credential fields. Both are sent
                    // exactly as the caller passed them.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1060477725 ^ -1616919833 ^ 1212096760), 60570), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(299023477 ^ -1076368439 ^ 1376906846), 62362), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(696863012 ^ -1587873966 ^ 891661877), 61131), type),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1719049375 << 2 ^ 1011275401 ^ -1160267431), 60257), id)
                    });
                    // ConfigureAwait(false) lets the continuation, including the Task.Run below,
                    // proceed on any thread instead of returning to the caller's synchronization
                    // context.
                    var response = await DeepSoundApi.GetClient().PostAsync(ApiEndpoints.Purchase, formContent).ConfigureAwait(false);

                    // The inner lambda is synchronous and calls .Result on ReadAsStringAsync, so
                    // its thread-pool thread blocks until the body is read. A failed read surfaces
                    // wrapped in an AggregateException, which the outer catch still turns into
                    // 404.
                    return await Task.Run<(int, object)>(() =>
                    {
                        var respond = response.Content.ReadAsStringAsync().Result;
                        // This is the same one-field comparison as in the Event methods: a match
                        // means error and yields 400 with an ErrorObject.
                        var error = (JObject.Parse(respond)! [StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-612540100 ^ -194614776 ^ -447706596), 60985)]?.ToString() ?? StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1593225548 - -1239974790) ^ -1643940214), 63746)) == StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1952114189 << 2 ^ 1629380718 ^ -878407658), 60428);
                        if (!error)
                        {
                            var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                            return (200, data);
                        }
                        else
                        {
                            var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, errorData);
                        }
                    });
                }
                catch (Exception exception)
                {
                    // The exception is logged with the number 331 and then returned as the 404
                    // string result.
                    RetryState.LogException(exception, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-125818112 ^ 1474843360 ^ 1437353882), 59553), StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1514582007 >> 1 ^ 698907266 ^ -1591818074), 60171), 331);
                    return (404, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(936575212 - -1232368444 - 646827241) ^ -823280164), 60626) + exception.Message);
                }
            }
            #endregion

            #region Payments


            //TopWallet
            public static async Task<(int apiStatus, object respond)> TopWalletPaypalAsync(string price)
            {
                // The PayPal top-up sends a hand-built HttpRequestMessage instead of form content.
                // It is the only method here that branches on the HTTP status code: 200 leads to
                // the JSON check, 401 to an ErrorObject returned with 401, and any other code to
                // (400, ReasonPhrase).
                try
                {
                    // The URI comes from StringDecoder.BinaryD over a resource string, not from
                    // ApiEndpoints, so editing the endpoint table does not affect this call. The
                    // body is a single UTF-8 string: a fixed prefix, Current.PaypalCurrency
                    // upper-cased, a fixed middle piece, price verbatim, then a fixed suffix. For
                    // example, currency "usd" and price "9.99" put "USD" and "9.99" into those two
                    // slots. A null PaypalCurrency makes ToUpper throw, which becomes 404.
                    var request = new HttpRequestMessage
                    {
                        Method = HttpMethod.Post,
                        RequestUri = new Uri(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(971530816 - 853501467) ^ -1453220196), 60003))),
                        Content = new StringContent(StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1224246764 >> 2 ^ 14530548), 59733)) + Current.PaypalCurrency.ToUpper() + StringDecoder.BinaryD(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-409721682 - -867600063 ^ 447879044), 59506)) + price + StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1929337843 - -803726381) ^ 1831789076), 63718), Encoding.UTF8, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1892500258 << 2 ^ -865053304 ^ -491537568), 62358)),
                    };

                    // SendAsync is called once, without SendWithRetry. ConfigureAwait(false) keeps
                    // the status checks and body reads below off the caller's context.
                    var response = await DeepSoundApi.GetClient().SendAsync(request).ConfigureAwait(false);

                    // Only an exact 200 OK takes the JSON path. Other success codes, such as 201
                    // or 204, fall through to the final else and return 400.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The body is read with await, not .Result, because this method does not
                        // go through Task.Run.
                        var respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // This repeats the one-field check from the form-based methods. A match
                        // still yields 400 with an ErrorObject even though HTTP returned 200.
                        var error = (JObject.Parse(respond)! [StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(478170904 - 21823037) ^ 659875291), 64057)]?.ToString() ?? StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-173383966 - -1628084092) ^ -1454600630), 60171)) == StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1657570535 << 1 ^ 1615829190), 63066);
                        if (!error)
                        {
                            var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                            return (200, data);
                        }
                        else
                        {
                            var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, errorData);
                        }
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized) // 401 
                    {
                        // For 401 the body is parsed straight as ErrorObject without the field
                        // check, and 401 is kept as apiStatus. A non-JSON body makes
                        // DeserializeObject throw, which turns the result into 404.
                        var respond = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                        return (401, errorData);
                    }
                    else
                    {
                        // Any other status returns the HTTP reason phrase as a string payload
                        // without reading the body, so respond is text in this 400 case, not an
                        // ErrorObject.
                        return (400, response.ReasonPhrase);
                    }
                }
                catch (Exception exception)
                {
                    // The exception is logged with the number 367 and then returned as 404 with
                    // the exception message appended to a resource prefix.
                    RetryState.LogException(exception, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1137840516 + -378602461 + 1516660962) ^ -757606989), 59047), StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(482379487 ^ -1806278027 - 1359045108) ^ -1189464873), 57577), 367);
                    return (404, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(122892615 ^ 1106043066 ^ -2072318044) ^ -1064108157), 59953) + exception.Message);
                }
            }

            //TopWallet
            public static async Task<(int apiStatus, object respond)> TopWalletStripeAsync(string token, string price)
            {
                // The Stripe top-up posts token and price, after the two credential fields, to
                // ApiEndpoints.TopWalletStripe with a single PostAsync call. The reply is
                // classified the same way as in PurchaseAsync: 200 with MessageObject, 400 with
                // ErrorObject, or 404 on exception.
                try
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-342373681 + -401746041) ^ 1102652224), 64270), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-466700939 - 2141646986) ^ -176835114), 59093), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-50611254 + 260191010 ^ 211899318), 59457), token),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1002436211 - -716697054) ^ -286661760), 58787), price),
                    });

                    // ConfigureAwait(false) means the Task.Run below may start from a thread-pool
                    // thread rather than the caller's context.
                    var response = await DeepSoundApi.GetClient().PostAsync(ApiEndpoints.TopWalletStripe, formContent).ConfigureAwait(false);
                    return await Task.Run<(int, object)>(() =>
                    {
                        // .Result blocks the pool thread that Task.Run supplied until the body
                        // string is available; the outer await keeps the caller itself from
                        // blocking.
                        var respond = response.Content.ReadAsStringAsync().Result;
                        // A match between the named field and the fixed string marks the reply as
                        // an error. When the field is missing, the fallback literal is compared in
                        // its place.
                        var error = (JObject.Parse(respond)! [StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-443919406 - -1430539420 - 420935507) ^ -1446355279), 60224)]?.ToString() ?? StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-621683101 - -1326284939 ^ 241738754), 64255)) == StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1761280881 << 3 ^ -1464053174), 59709);
                        if (!error)
                        {
                            var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                            return (200, data);
                        }
                        else
                        {
                            var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, errorData);
                        }
                    });
                }
                catch (Exception exception)
                {
                    // The exception is logged with the number 388 before the 404 string result is
                    // built.
                    RetryState.LogException(exception, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1433274953 >> 4 ^ 33044972), 57180), StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-341632921 - -1215303159 ^ -821686464), 61501), 388);
                    return (404, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(147360899 - -1453960454 ^ 1154216775), 59650) + exception.Message);
                }
            }

            //TopWallet
            public static async Task<(int apiStatus, object respond)> TopWalletRazorpayAsync(string payment_id, string price)
            {
                // The Razorpay top-up follows the Stripe pattern against
                // ApiEndpoints.TopWalletRazorpay. payment_id takes the place of the Stripe token
                // as the third field, and price is the fourth.
                try
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-91330815 - -1436229190 ^ 1379730014), 61672), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1861841818 - 1293004866) ^ 991511344), 63311), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1617128618 ^ -2007859387 ^ 1470133093), 60722), payment_id),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1738536435 << 1 ^ 2001670314 ^ 2030596282), 63947), price),
                    });

                    // This is a single POST with no SendWithRetry wrapper, so a transport failure
                    // goes straight to the catch and returns 404.
                    var response = await DeepSoundApi.GetClient().PostAsync(ApiEndpoints.TopWalletRazorpay, formContent).ConfigureAwait(false);
                    return await Task.Run<(int, object)>(() =>
                    {
                        var respond = response.Content.ReadAsStringAsync().Result;
                        // This is the same single-field equality test used throughout: a match
                        // selects ErrorObject and 400, anything else MessageObject and 200.
                        var error = (JObject.Parse(respond)! [StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1844246078 ^ -1780793040 ^ -23175435), 64089)]?.ToString() ?? StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1259366240 - -1762976607) ^ 1911723686), 58294)) == StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-992433636 + -487854419) ^ -484613899), 60505);
                        if (!error)
                        {
                            var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                            return (200, data);
                        }
                        else
                        {
                            var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, errorData);
                        }
                    });
                }
                catch (Exception exception)
                {
                    // The exception is logged with the number 316, then the 404 text result is
                    // returned.
                    RetryState.LogException(exception, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-2001188112 ^ -192049200 ^ 1857016749), 60567), StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1428036492 << 2 ^ -81908497), 57568), 316);
                    return (404, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1171555010 ^ 1675786262 ^ -976284587), 63796) + exception.Message);
                }
            }

            //Paystack
            public static async Task<(int apiStatus, object respond)> InitializePayStackAsync(string type, Dictionary<string, string> dict)
            {
                // Starts a Paystack flow by posting type, after the token and access key, to
                // ApiEndpoints.Paystack. The form carries three fields in total, and the reply is
                // mapped the same way as in the other Payments methods.
                try
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-444243082 - -1414005529 ^ 990809387), 61627), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-432166232 - 378454227) ^ -1400123056), 62565), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-323042760 + 1872667707 - 1525758202) ^ 301659355), 58196), type),
                    });

                    // This is one direct PostAsync with ConfigureAwait(false); there is no gate
                    // check before it, unlike PurchaseAsync.
                    var response = await DeepSoundApi.GetClient().PostAsync(ApiEndpoints.Paystack, formContent).ConfigureAwait(false);
                    return await Task.Run<(int, object)>(() =>
                    {
                        var respond = response.Content.ReadAsStringAsync().Result;
                        // The success branch is chosen when the named field's text differs from
                        // the fixed string. A missing field is replaced by the fallback literal
                        // before the comparison.
                        var error = (JObject.Parse(respond)! [StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1386444828 ^ 1373958166) ^ 344578929), 61323)]?.ToString() ?? StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-591830220 - 746322281) ^ 1604117457), 60421)) == StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1843055639 >> 3 ^ -797688318), 63245);
                        if (!error)
                        {
                            var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                            return (200, data);
                        }
                        else
                        {
                            var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, errorData);
                        }
                    });
                }
                catch (Exception exception)
                {
                    // The exception is logged with the number 256, and the caller receives 404
                    // with the prefixed exception message.
                    RetryState.LogException(exception, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1842470124 + -2036090566) ^ 122864297), 57339), StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(2145920418 - 38150341) ^ -1455633702), 59945), 256);
                    return (404, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(-1386986501)) ^ -1683283394), 57558) + exception.Message);
                }
            }

            //PayStack
            public static async Task<(int apiStatus, object respond)> PayStackAsync(string request, Dictionary<string, string> dict)
            {
                // Posts the caller's request string as the third form field to
                // ApiEndpoints.paystack_request, after the token and access key. It shares the
                // Task.Run classification and the 200/400/404 mapping of the other Payments
                // methods.
                try
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(711390623 - -1020807540 - -1252042357) ^ -1109076906), 64283), Current.AccessToken),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(134954727 + 1034331004 - -427538430) ^ 663756687), 58337), StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                        new KeyValuePair<string, string>(StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1535112887 + 1312920105 - 120709432) ^ -338915113), 59489), request),
                    });

                    // A single PostAsync sends the form. Any network or HTTP client exception is
                    // caught below rather than returned as a status.
                    var response = await DeepSoundApi.GetClient().PostAsync(ApiEndpoints.paystack_request, formContent).ConfigureAwait(false);
                    return await Task.Run<(int, object)>(() =>
                    {
                        var respond = response.Content.ReadAsStringAsync().Result;
                        // The body is treated as an error when the named field equals the fixed
                        // string. Json.NET then deserializes the same text into ErrorObject
                        // instead of MessageObject.
                        var error = (JObject.Parse(respond)! [StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1289116587 ^ -758240599 - -1585917197) ^ -254260138), 58544)]?.ToString() ?? StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1794476420 - -1808773640) ^ -64098508), 60431)) == StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1461367260 + -84827158 ^ -1431546744), 60747);
                        if (!error)
                        {
                            var data = JsonConvert.DeserializeObject<MessageObject>(respond);
                            return (200, data);
                        }
                        else
                        {
                            var errorData = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            return (400, errorData);
                        }
                    });
                }
                catch (Exception exception)
                {
                    // The exception is logged with the number 378 and the two resource strings
                    // before the fallback result is built.
                    RetryState.LogException(exception, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1315148908 << 3 ^ 1519200607 ^ 115550001), 57128), StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-90372464 + 0) ^ 1936987605), 57130), 378);

                    // As in the other methods, 404 carries a string payload of a resource prefix
                    // followed by exception.Message, never a deserialized object.
                    return (404, StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1042344132 - -1663994363) ^ 635214644), 56988) + exception.Message);
                }
            }

            #endregion
        }
    }
}
