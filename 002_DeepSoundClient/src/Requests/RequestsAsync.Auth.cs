/*
 * Sends account requests (password reset, registration, logout, two-factor confirmation and
 * unusual-login confirmation) to endpoints in InitializeDeepSound.ApiEndpoints, and turns each
 * reply into a (Code, Data) tuple. Each method first checks RetryState.PurchaseState, and all but
 * LogoutAsync also need a non-empty decoded key before posting a form. The reply body is parsed as
 * JSON and one field is compared with a fixed text: a match gives 200, any other value gives 400
 * with an ErrorObject, and an exception is logged before a 404 result is formed. Field names,
 * status texts and messages all come from IDS.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Auth;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Auth
    {
        /// <summary>
        /// Posts the new password, current password and emailed code, and gives back a LoginObject
        /// on success. The 200/400/404 codes are set by this method, not taken from the HTTP
        /// response.
        /// </summary>
        public static async Task<(int Code, object Data)> ResetPasswordAsync(string password,
            string currentPassword, string emailCode)
        {
            try
            {
                // The purchase check comes first, so no request is built or sent while the state
                // is unpurchased; the throw lands in the catch below and becomes a 404 result.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(IDS("661230", "a492da6f"));
                
                // An empty or null decoded key stops the call before the form is built, because
                // the access-key field below is derived from the same EncodedKey.
                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(IDS("714207", "f214a34b"));
                
                // Null arguments are replaced with empty strings here, so a missing current
                // password or code is sent as an empty field rather than left out.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>(IDS("244196", "103b2e91"), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), 
                    new KeyValuePair<string, string>(IDS("442985", "783450f9"), password??""), 
                    new KeyValuePair<string, string>(IDS("541111", "4274cbfb"), currentPassword??""),
                    new KeyValuePair<string, string>(IDS("318680", "22748acf"), emailCode??"")
                });
                
                // The HTTP status code is never checked; an error response still goes on to body
                // parsing, and only its JSON decides the result.
                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ResetPassword, formContent);
                var responseString = await response.Content.ReadAsStringAsync();
                
                // A body that is not a JSON object makes JObject.Parse throw, which ends in the
                // 404 branch. A reply without the status field falls back to a default text, so it
                // is treated as a failure (400) rather than a crash.
                var status = JObject.Parse(responseString)[IDS("153028", "6a1b493a")]?.ToString() ?? IDS("134956", "86f0fa28");
                if (status == IDS("802680", "34d2e6b7"))
                {
                    // The whole body is deserialized again into the typed object; the JObject
                    // above is used only to read the status.
                    var data = JsonConvert.DeserializeObject<LoginObject>(responseString);
                    return (Code: 200, Data: data);
                }
                
                // Every non-matching status, including the fallback, is read as an ErrorObject,
                // even if the body has none of its fields.
                var error = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                return (Code: 400, Data: error);
            }
            catch (Exception e)
            {
                // Logging happens before the message text is built, so the exception is recorded
                // even if building the result throws.
                RetryState.LogException(e);
                return (Code: 404, Data: IDS("889538", "218b39ce") + e.Message);
            }
        }
        
        /// <summary>
        /// Same flow as ResetPasswordAsync, posting the name, email, username, both passwords and
        /// device id to the Register endpoint and returning a LoginObject on success.
        /// </summary>
        public static async Task<(int Code, object Data)> RegisterWithNameAsync(string name,string email, string username, string password, string currentPassword, string deviceId)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(IDS("556040", "8b048b36"));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(IDS("970631", "caeb7b83"));
                
                // Unlike ResetPasswordAsync, arguments are passed through as given, with no
                // empty-string substitution for null.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>(IDS("428964", "4687c159"), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), 
                    new KeyValuePair<string, string>(IDS("891044", "e610f685"), name), 
                    new KeyValuePair<string, string>(IDS("576221", "ff503cf5"), email),
                    new KeyValuePair<string, string>(IDS("641393", "3e1ecea3"), username),
                    new KeyValuePair<string, string>(IDS("114943", "a09b5c8f"), password),
                    new KeyValuePair<string, string>(IDS("466841", "dd21dd2f"), currentPassword),
                    new KeyValuePair<string, string>(IDS("254251", "e29726a1"), deviceId)
                });
                
                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Register, formContent);
                var responseString = await response.Content.ReadAsStringAsync();
                
                var status = JObject.Parse(responseString)[IDS("237299", "743cd3d7")]?.ToString() ?? IDS("862063", "e7d701bd");
                if (status == IDS("851314", "5ad4be2f"))
                {
                    var data = JsonConvert.DeserializeObject<LoginObject>(responseString);
                    return (Code: 200, Data: data);
                }
                
                var error = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                return (Code: 400, Data: error);
            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (Code: 404, Data: IDS("792149", "4b1fbd2e") + e.Message);
            }
        }

        /// <summary>
        /// Ends the session tied to the current access key and returns a MessageObject on success
        /// rather than a LoginObject.
        /// </summary>
        public static async Task<(int Code, object Data)> LogoutAsync()
        {
            try
            {
                // Only the purchase state is checked here; there is no empty-key check, so the
                // access key is sent as whatever GetAccessKey returns.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(IDS("313043", "3f1fa423"));
                
                // The form has a single field, the access key, because the server identifies the
                // session from it alone.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>(IDS("716683", "177f7d67"), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                });
                
                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.Logout, formContent);
                var responseString = await response.Content.ReadAsStringAsync();
                
                var status = JObject.Parse(responseString)[IDS("436107", "2798d9c2")]?.ToString() ?? IDS("203789", "35d44d03");
                if (status == IDS("334094", "af7f21c8"))
                {
                    // Success yields a MessageObject, so callers must cast Data by Code and by
                    // which method they called.
                    var data = JsonConvert.DeserializeObject<MessageObject>(responseString);
                    return (Code: 200, Data: data);
                }
                
                var error = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                return (Code: 400, Data: error);
            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (Code: 404, Data: IDS("588116", "4b2fbded") + e.Message);
            }
        }

        /// <summary>
        ///   Two factor authentication
        /// </summary>
        public static async Task<(int Code, object Data)> TwoFactorAsync(string userId,string confirmCode)
        {
            try
            {
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(IDS("820885", "f0ddaa9e"));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(IDS("319331", "c84d7ba3"));
                
                // The user id and confirmation code go first and the access key last; field order
                // does not change meaning in a URL-encoded form.
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>(IDS("570657", "05eb1e80"), userId), 
                    new KeyValuePair<string, string>(IDS("936914", "a3616af8"), confirmCode),
                    new KeyValuePair<string, string>(IDS("529267", "097fde40"), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                });
                
                var response = await DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.TwoFactor, formContent);
                var responseString = await response.Content.ReadAsStringAsync();
                
                // Same status test as the other methods: a match gives 200 with a LoginObject,
                // anything else gives 400.
                var status = JObject.Parse(responseString)[IDS("925118", "8d1fa3ca")]?.ToString() ?? IDS("168743", "c32bcfaa");
                if (status == IDS("764586", "9f1c0ad1"))
                {
                    var data = JsonConvert.DeserializeObject<LoginObject>(responseString);
                    return (Code: 200, Data: data);
                }

                var error = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                return (Code: 400, Data: error);
            }
            catch (Exception e)
            {
                RetryState.LogException(e);
                return (Code: 404, Data: IDS("672105", "36174a80") + e.Message);
            }
        }

        /// <summary>
        ///   Confirm user unusal login
        /// </summary>
        public static async Task<(int Code, object Data)> ConfirmUserUnusalLoginAsync(string userId,string confirmCode)
        {
            try
            {
                // The thrown messages here pass through StringDecoder.BinaryD before use, unlike
                // the plain IDS messages in the other methods.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(IDS("349668", "fcbf5bd9")));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(IDS("972474", "011ddedf")));
                
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>(IDS("428924", "1f66bad4"), InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), 
                    new KeyValuePair<string, string>(IDS("436096", "dbca9288"), userId), 
                    new KeyValuePair<string, string>(IDS("966651", "8edc27c8"), confirmCode),
                });
                
                // This is the only request sent through DeepSoundApi.SendWithRetry, with 4 passed
                // as its second argument. The lambda re-creates the PostAsync call on each attempt
                // but reuses the same formContent instance.
                var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.ConfirmUserUnusal, formContent), 4);
                var responseString = await response.Content.ReadAsStringAsync();
                
                var status = JObject.Parse(responseString)[IDS("104636", "e343b150")]?.ToString() ?? IDS("306979", "d49e9f0a");
                // The explicit else does the same as the fall-through in the other methods: any
                // status other than the expected text returns 400.
                if (status == IDS("674238", "7a5bbf01"))
                {
                    var data = JsonConvert.DeserializeObject<LoginObject>(responseString);
                    return (Code: 200, Data: data);
                }
                else
                {
                    // The ErrorObject is returned with Code 400 whether or not the body had error
                    // fields.
                    var error = JsonConvert.DeserializeObject<ErrorObject>(responseString);
                    return (Code: 400, Data: error);
                }
            }
            catch (Exception e)
            {
                // The caller still receives a 404 tuple with the exception message.
                RetryState.LogException(e, "", "", 382);
                return (Code: 404, Data: IDS("466152", "130d9cda") + e.Message);
            }
        }

        /// <summary>
        /// Reads the text hidden under this id, which the hash checks. The hidden texts are not
        /// part of this build, so every read fails and says so.
        /// </summary>
        private static string IDS(string id, string hash)
        {
            // Only the id goes into the message; the hash argument is not used.
            throw new InvalidOperationException("Hidden text " + id + " is not in this build.");
        }
    }
}
