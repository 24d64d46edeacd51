/*
 * Fetches an options object from the server once two local checks pass, then registers the cached
 * token and package name with a second endpoint. GetOptionsAsync is the entry point and calls
 * PostRegistrationAsync only after a successful reply. A registration reply that does not match
 * resets the billing store and calls RetryState.RestoreLicense. Both methods read
 * InitializeDeepSound.Billing, and GetOptionsAsync also reads InitializeDeepSound.Api, so
 * Initialize must have set them first. Results come back as a status code with a payload: 200 with
 * the options, 400 with an error object, or 404 with a message.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using InAppBilling.AppCore;
using SecureResources;
using SecureStrings;
using StringDecoding;

namespace DeepSoundClient;

public static class Current
{
    public static string AccessToken { get; set; }

    /// <summary>
    /// The currency of the PayPal wallet top-up, as the app sets it.
    /// </summary>
    public static string PaypalCurrency { get; set; }

    /// <summary>
    /// Failures come back as a result rather than an exception. The two precondition checks, a
    /// parse failure and any exception rethrown by PostRegistrationAsync all end in the catch and
    /// give 404 with a message.
    /// </summary>
    public static async Task<(int Code, object Value)> GetOptionsAsync()
    {
        try
        {
            // The purchase state is checked before any network call; when it is false, the throw
            // lands in the catch below, so the caller gets 404 and nothing is sent.
            if (!RetryState.PurchaseState.IsPurchased)
                throw new Exception(InitializeDeepSound.Billing.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-326747685 + 1082633353) ^ 755885542), 63716)));

            // A null or empty cached token also stops the call before sending. The same key is
            // used next to read the signature that goes into the form body.
            if (string.IsNullOrEmpty(InitializeDeepSound.Billing.ReadCachedToken(PurchaseVerifier.EncodedKey)))
                throw new Exception(InitializeDeepSound.Billing.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-136868680 ^ -136869642), 58989)));

            // The form body has a single field, whose value is the cached signature.
            var request = new FormUrlEncodedContent(new KeyValuePair<string, string>[]
            {
                new(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(59341402 >> 3 ^ 7416785), 59477), InitializeDeepSound.Billing.ReadCachedSignature(PurchaseVerifier.EncodedKey))
            });

            // SendWithRetry gets a factory, so each attempt starts a fresh PostAsync; 4 is passed
            // as its second argument. All attempts share the same content object.
            var response = await DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.Api.DecodedText013, request), 4);
            var json = await response.Content.ReadAsStringAsync();
            // A missing status field falls back to a fixed text rather than null, so the
            // comparison below never sees null. A body that is not a JSON object throws from Parse
            // into the catch.
            var responseObject = Newtonsoft.Json.Linq.JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2006158681 ^ -2006157803), 57605)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1846069188 ^ -1846067970), 58781);
            // Only an exact match with the expected status text counts as success; any other
            // value, including the fallback, takes the error branch.
            if (responseObject == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1743197610 ^ -1743196518), 60460))
            {
                var getOptionsObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Common.OptionsObject>(json);

                // Registration runs before the 200 result is returned, and it rethrows its
                // failures, so a failed registration turns this call into a 404 even though the
                // options were already read.
                await PostRegistrationAsync(InitializeDeepSound.Billing.ReadCachedToken(PurchaseVerifier.EncodedKey), Android.App.Application.Context.PackageName);

                // The purchase state is checked again after registration; if it is now false, the
                // parsed options are discarded and the catch returns 404.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(InitializeDeepSound.Billing.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2114608991 >> 3 ^ 264325225), 63716)));

                return (200, getOptionsObject);
            }
            else
            {
                // A reply without the success status is parsed as an error object and returned
                // with 400; nothing is retried at this level.
                var errorDataObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Classes.Global.ErrorObject>(json);
                return (400, errorDataObject);
            }
        }
        catch (Exception exception)
        {
            RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(974785092 ^ 974786194), 60068), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2055969298 ^ -56908858 ^ -2045756116), 61788), 105);
            // The exception message is appended to a fixed prefix, so the caller can show why the
            // call failed.
            return (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1592333262 ^ -1592333902), 62060) + exception.Message);
        }
    }

    /// <summary>
    /// The result of a like or unlike that the server accepted: 200 and its reply.
    /// </summary>
    internal static (int apiStatus, dynamic respond) LikeUnLikeComment(Classes.Global.UserResponseObject data, bool requestAction) => (200, data);

    /// <summary>
    /// The purchase code is run through CipherHelper.DecodeRepeatedly five times and placed between
    /// a fixed prefix and suffix. The package name goes in a request header. Exceptions are logged
    /// and rethrown to the caller.
    /// </summary>
    internal static async Task PostRegistrationAsync(string purchaseCode, string packageName)
    {
        try
        {
            // This call builds its own handler and client instead of using DeepSoundApi.GetClient.
            // Disposing the client at the end of the using block also disposes this handler.
            var handler = new HttpClientHandler();
            var url = InitializeDeepSound.Billing.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(-778613203)) ^ 778613203), 61407));

            using (var client = new HttpClient(handler))
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2023330784 ^ -2023330644), 61798), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(-1260757665)) ^ 1260757509), 62865));
                client.DefaultRequestHeaders.TryAddWithoutValidation(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2036324697 ^ -2036324595), 62836), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1814799912 - 309596172) ^ -2124396534), 62492));
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(575431533 - -284326885) ^ 859757914), 59149)));
                // Three minutes replaces HttpClient's 100-second default timeout.
                client.Timeout = TimeSpan.FromMinutes(3d);
                try
                {
                    // An invalid URL is ignored here, but the same text is parsed again for
                    // RequestUri below, where a failure throws into the outer catch.
                    client.BaseAddress = new Uri(url);
                }
                catch (Exception)
                {
                }

                var body = StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1986015456 + 2137316348) ^ 151300400), 58538) + CipherHelper.DecodeRepeatedly(purchaseCode, 5) + StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-888513870 ^ -888514332), 62999);

                using (var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(url),
                    Content = new StringContent(body, Encoding.UTF8, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(986561226 + 466659745) ^ 1453221475), 59149))
                })
                {
                    // This header replaces the one that StringContent built, so the content type
                    // carries only the media type and no charset parameter.
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-758526863 ^ -758526343), 59149));
                    request.Headers.Add(InitializeDeepSound.Billing.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2023330784 ^ -2023330176), 61646)), new[] { packageName });

                    // The HTTP status code is not checked; the body is parsed whatever status came
                    // back, and a non-JSON body throws into the catch.
                    var response = await client.SendAsync(request);
                    var json = await response.Content.ReadAsStringAsync();
                    var responseObject = Newtonsoft.Json.Linq.JObject.Parse(json)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1372624250 ^ -1372624846), 58727)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1297923363 ^ -1297924071), 62245);
                    // Any reply other than the expected status text, including the fallback for a
                    // missing field, resets the store and restores the licence state.
                    if (responseObject != StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(575431533 - -284326885) ^ 859757980), 58215))
                    {
                        InitializeDeepSound.Billing.ResetStore();
                        RetryState.RestoreLicense();
                    }
                }
            }
        }
        catch (Exception exception)
        {
            RetryState.LogException(exception, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1437135637 ^ -1437135309), 59342), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-427859458 ^ -427859196), 60504), 87);
            // A bare throw keeps the original stack trace and lets GetOptionsAsync turn the
            // failure into its 404 result.
            throw;
        }
    }
}
