/*
 * Posts comment requests for a song or an audio item and turns the server's reply into a status
 * tuple. Both methods run the same steps: two local gates that throw when they fail, a
 * form-encoded body, and a POST through DeepSoundApi.SendWithRetry. The POST goes to one of two
 * endpoints chosen by isSong, and the reply is classified by the JSON api_status field. Every
 * exception is caught, whether it comes from a gate, the network or the JSON parse. It is logged
 * through RetryState.LogException and reported as status 404 with an "Error: " string, so neither
 * method throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DeepSoundClient.Classes.Global;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Comments
        {
            //########################## Show Comments ##########################
            public static async Task<(int apiStatus, object respond)> GetCommentsAsync(string id, bool isSong)
            {
                try
                {
                    // The purchase gate runs first, so when it fails the key is never decoded.
                    // Either failure message comes from BinaryD, and the catch below turns it into
                    // a 404 result.
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // No user_id is posted here, unlike the Common requests. Current.AccessToken
                    // and the server key are read once, when this form is built.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("id", id),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });

                    var client = DeepSoundApi.GetClient();

                    // When isSong is true the request goes to ShowCommentsSongs, otherwise to
                    // ShowCommentsAudios. Either way SendWithRetry receives a lambda that reuses
                    // this one form instance, with 4 as its second argument.
                    HttpResponseMessage response = isSong ? await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.ShowCommentsSongs, formContent), 4) : await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.ShowCommentsAudios, formContent), 4);
                    var contents = await response.Content.ReadAsStringAsync();

                    // Success is judged from the api_status text in the body, not from the HTTP
                    // status. If the field is absent, the null result takes the error branch, and
                    // a body that is not a JSON object makes JObject.Parse throw into the catch.
                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200")
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        // The element names match the declared return type, so callers read
                        // the status as apiStatus.
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    RetryState.LogException(exception, nameof(Comments), nameof(GetCommentsAsync), 196);
                    // The 404 result carries a plain string made of "Error: " plus the exception
                    // message, so respond is a string here, not an ErrorObject.
                    return (apiStatus: 404, respond: "Error: " + exception.Message);
                }
            }

            //########################## Create Comment ##########################

            public static async Task<(int apiStatus, object respond)> CreateCommentsAsync(string typeId, string text, bool isSong)
            {
                try
                {
                    if (!RetryState.PurchaseState.IsPurchased)
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("ConnectionException"));

                    if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)))
                        throw new Exception(InitializeDeepSound.StringDecoder.BinaryD("SettingsException"));

                    // type_id and text are posted as given. This method does no length or empty
                    // check on the comment text.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("type_id", typeId),
                        new KeyValuePair<string, string>("text", text),
                        new KeyValuePair<string, string>("access_token", Current.AccessToken),
                        new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))
                    });


                    var client = DeepSoundApi.GetClient();

                    // The endpoint is chosen the same way as in GetCommentsAsync: isSong selects
                    // CreateNewCommentSongs, otherwise CreateNewCommentAudios.
                    HttpResponseMessage response = isSong ? await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.CreateNewCommentSongs, formContent), 4) : await DeepSoundApi.SendWithRetry(() => client.PostAsync(InitializeDeepSound.ApiEndpoints.CreateNewCommentAudios, formContent), 4);
                    var contents = await response.Content.ReadAsStringAsync();

                    if (JObject.Parse(contents)["api_status"]?.ToString() == "200")
                    {
                        var data = JsonConvert.DeserializeObject<MessageObject>(contents);
                        return (apiStatus: 200, respond: data);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorObject>(contents);
                        return (apiStatus: 400, respond: error);
                    }
                }
                catch (Exception exception)
                {
                    // A failed create is logged under this method's name and returned as 404, so
                    // the caller learns of it only through apiStatus.
                    RetryState.LogException(exception, nameof(Comments), nameof(CreateCommentsAsync), 245);
                    return (apiStatus: 404, respond: "Error: " + exception.Message);
                }
            }

        }
    }
}
