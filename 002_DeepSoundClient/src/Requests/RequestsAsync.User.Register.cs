/*
 * Sends three kinds of authenticated form POSTs to the API (one to the SignIn endpoint with
 * caller-supplied extra fields, a user-data update with a recipient, and a membership upgrade by
 * plan) and turns each reply into a status code and a typed object. Every method follows the same
 * sequence: two guard checks on purchase state and the decoded key, URL-encoded form data that
 * includes Current.AccessToken and an access key derived from PurchaseVerifier.EncodedKey, a post
 * through DeepSoundApi.SendWithRetry, then a read of one status field from the JSON. The methods
 * keep no state of their own; they read the global purchase flag, token and key at call time, so
 * those must be set before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Global;
using DeepSoundClient.Classes.User;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class User
    {
        /// <summary>
        /// Returns 200 with a MessageObject when the reply's status field equals the expected
        /// success value. Any other status value gives 400 with an ErrorObject. If anything throws,
        /// it returns 404 with a text prefix plus the exception message.
        /// </summary>
        public static async Task<(int apiStatus, object respond)> RegisterAsync(string Message, Dictionary<string, string> ExtraFields)
        {
            // The guard exceptions below are thrown inside this try, so a failed purchase or key
            // check never reaches the caller as an exception; it ends in the catch and comes back
            // as a 404 tuple.
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                {
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(201983573 ^ 202106623), 59642)));
                }

                // A null or empty result from GetKey stops the request before any form data is
                // built, so GetAccessKey below runs only once a key decodes.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                {
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(971636171 ^ 971513021), 61500)));
                }

                // The three fixed pairs come first, in this order, ahead of any caller fields.
                var formData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-427859458 ^ -427917252), 61130), Message),
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2023330784 ^ -2023256588), 60086), Current.AccessToken),
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(424091433)) ^ -424083161), 59796), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                };
                // Extra fields are appended as they are; a key that repeats a fixed name does not
                // replace it, so FormUrlEncodedContent encodes both pairs. A null ExtraFields
                // throws from Select and ends in the 404 path.
                formData.AddRange(ExtraFields.Select(pair => new KeyValuePair<string, string>(pair.Key, pair.Value)));
                var formContent = new FormUrlEncodedContent(formData);
                // A delegate is passed rather than a started task, so SendWithRetry decides when
                // PostAsync runs, with 4 passed alongside it; every invocation captures the same
                // formContent instance. The HTTP status code is not checked here; only the body's
                // status field decides the outcome.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.SignIn, formContent), 4);
                var json = await response.Content.ReadAsStringAsync();
                // The JObject indexer yields null for a missing field, and ?. with ?? substitutes
                // a fallback string, so a reply without the field still reaches the comparison
                // below. A body that is not a JSON object makes Parse throw, which gives 404.
                var apiStatus = JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1749508568 >> 4 ^ 109417493), 63366)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-274605625 << 5 ^ -197469448), 58158);
                if (apiStatus == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1018461195 ^ 1018472865), 63509))
                {
                    // The whole body is deserialized again into the typed result; the JObject
                    // above serves only the status check.
                    var respond = JsonConvert.DeserializeObject<MessageObject>(json);
                    return (200, respond);
                }
                var respondError = JsonConvert.DeserializeObject<ErrorObject>(json);
                return (400, respondError);
            }
            catch (Exception ex)
            {
                // Logs the exception with two decoded labels and a fixed number before returning,
                // so the failure is recorded even though the caller only sees a tuple.
                RetryState.LogException(ex, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1652211658 ^ -1652252140), 60022), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(424091433)) ^ -424082787), 60272), 156);
                // The 404 result carries a string rather than an ErrorObject, so callers must
                // check the code before casting respond.
                return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1199082716 ^ -1199140358), 63360) + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same flow as RegisterAsync, posting the token, access key, Message and
        /// Recipient to ApiEndpoints.UpdateUserData; success yields a MessageDataObject. The form
        /// is a fixed array, so no caller fields can be added.
        /// </summary>
        public static async Task<(int apiStatus, object respond)> UpdateUserData(string Message, string Recipient)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                {
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1814799912 - 309596172) ^ -2124305602), 58253)));
                }

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                {
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1919645842 ^ 1919589164), 62175)));
                }

                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(424091433) ^ -424059439), 61978), Current.AccessToken),
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1530686791 - -1133091609 ^ -397620776), 61776), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(1065338539) ^ -1065230985), 61174), Message),
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-244677343 ^ -244621035), 60929), Recipient)
                });

                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpdateUserData, formContent), 4);
                var json = await response.Content.ReadAsStringAsync();
                // Each method decodes its own field name, fallback and success constants, so a
                // change to the reply format has to be made in each method separately.
                var apiStatus = JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1020027525 + -736886522) ^ 283215815), 57964)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1592333262 ^ -1592326034), 63039);
                if (apiStatus == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1381637512 - -407662646) ^ 1789356504), 57997))
                {
                    var respond = JsonConvert.DeserializeObject<MessageDataObject>(json);
                    return (200, respond);
                }
                var respondError = JsonConvert.DeserializeObject<ErrorObject>(json);
                return (400, respondError);
            }
            catch (Exception ex)
            {
                RetryState.LogException(ex, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-247262705 ^ 247269760), 63675), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-741030652 ^ -741006952), 61284), 1159);
                return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1372624250 ^ -1372693084), 59574) + ex.Message);
            }
        }

        /// <summary>
        /// Posts the token, access key and PlanId to ApiEndpoints.UpgradeMembership; a matching
        /// status returns an UpgradeMembershipObject, and otherwise the same 400 and 404 paths as
        /// in the other methods apply. PlanId is sent without local validation, so a null or empty
        /// plan is left to the server to reject.
        /// </summary>
        public static async Task<(int apiStatus, object respond)> UpgradeMembership(string PlanId)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                {
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(4452803 ^ -1980212768 ^ -1984279277), 57822)));
                }

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                {
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1518306958 ^ -1518232434), 61867)));
                }

                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1172441131 - -585365400) ^ -587200219), 59556), Current.AccessToken),
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2023330784 ^ -2023257532), 60361), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(286524704 << 1 ^ 573172796), 59283), PlanId)
                });

                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.UpgradeMembership, formContent), 4);
                var json = await response.Content.ReadAsStringAsync();
                var apiStatus = JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1919645842 ^ 1919589910), 63059)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(286524704 << 1 ^ 573172948), 59679);
                if (apiStatus == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(974785092 ^ 974908634), 59837))
                {
                    // UpgradeMembershipObject is the only success type specific to this method;
                    // the error and exception paths use the same shapes as the other two methods.
                    var respond = JsonConvert.DeserializeObject<UpgradeMembershipObject>(json);
                    return (200, respond);
                }
                var respondError = JsonConvert.DeserializeObject<ErrorObject>(json);
                return (400, respondError);
            }
            catch (Exception ex)
            {
                RetryState.LogException(ex, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(983240220 ^ 983230644), 61382), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(~-835134354 ^ 835110217), 58425), 748);
                // As in the other methods, the message from the exception is appended after a
                // decoded prefix, so callers can show or log it but should not parse it.
                return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1437135637 ^ -1437144185), 59184) + ex.Message);
            }
        }
    }
}
