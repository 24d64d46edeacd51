using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Address;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SecureResources;
using StringDecoding;

namespace DeepSoundClient.Requests;

public static partial class RequestsAsync
{
    public static partial class Address
    {
        private partial struct EditAddressStateMachine : IAsyncStateMachine
        {
            /// <summary>
            /// Steps by State: -1 checks the guards and starts the post, 0 resumes after the post,
            /// 1 resumes after the body read, -2 marks the task finished.
            /// </summary>
            void IAsyncStateMachine.MoveNext()
            {
                var entryState = State;
                (int apiStatus, object respond) result;

                // The inner catch turns every failure into a (404, message) result, including the
                // guard throws, network errors and a reply that is not JSON. Only an exception
                // thrown inside that catch reaches the outer one and faults the task.
                try
                {
                    try
                    {
                        TaskAwaiter<HttpResponseMessage> postAwaiter;
                        TaskAwaiter<string> bodyAwaiter;

                        if (entryState == 1)
                        {
                            // The awaiter field is cleared before use so the boxed machine drops
                            // its reference to the finished task.
                            bodyAwaiter = ContentAwaiter;
                            ContentAwaiter = default;
                            State = -1;
                        }
                        else
                        {
                            if (entryState == 0)
                            {
                                postAwaiter = HttpAwaiter;
                                HttpAwaiter = default;
                                State = -1;
                            }
                            else
                            {
                                // These guard exceptions are caught by the inner catch below, so
                                // the caller gets a 404 tuple rather than a faulted task.
                                if (!RetryState.PurchaseState.IsPurchased) throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1523880658 >> 1 ^ -761976177), 61635)));

                                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))) throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1121220637 + -492190048) ^ 629056089), 59742)));

                                // Session token and access key come first, then the address
                                // fields; every value is sent as given.
                                var content = new FormUrlEncodedContent(new[]
                                {
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(575431533 - -284326885 ^ 859718242), 59836), Current.AccessToken),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1213471800 ^ 1213497716), 60469), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-595983310) ^ 595945130), 61097), Id),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1742371148 >> 3 ^ 217829957), 59709), Name),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-312544712 ^ -312578240), 57932), Country),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2019116728 ^ 2019154750), 62195), City),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-(-44280629) ^ 44250797), 59684), City2),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2019116728 ^ 2019154716), 59316), Zip),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-581177128 ^ -581210762), 58608), AddressLine)
                                });

                                // If the post is already complete, the code skips the suspension
                                // and reads the body in the same call.
                                postAwaiter = DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.EditAddressUrl, content), 4).GetAwaiter();

                                if (!postAwaiter.IsCompleted)
                                {
                                    // State and awaiter must be stored before
                                    // AwaitUnsafeOnCompleted, because the continuation can run
                                    // MoveNext on another thread before this call returns.
                                    // Returning straight away keeps this run from touching the
                                    // struct afterwards.
                                    State = 0;
                                    HttpAwaiter = postAwaiter;
                                    Builder.AwaitUnsafeOnCompleted(ref postAwaiter, ref this);
                                    return;
                                }
                            }

                            // A response with a failing HTTP status is not rejected here; its body
                            // is still read and judged by the status field below.
                            bodyAwaiter = postAwaiter.GetResult().Content.ReadAsStringAsync().GetAwaiter();

                            if (!bodyAwaiter.IsCompleted)
                            {
                                State = 1;
                                ContentAwaiter = bodyAwaiter;
                                Builder.AwaitUnsafeOnCompleted(ref bodyAwaiter, ref this);
                                return;
                            }
                        }

                        var respond = bodyAwaiter.GetResult();

                        // The body is parsed twice, once as a JObject for the status field and
                        // once into the typed reply. A missing status field falls back to a fixed
                        // string, so only a matching value yields 200. Anything else is read as
                        // ErrorObject with 400.
                        if ((JObject.Parse(respond)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(781306659 ^ 781276899), 63419)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(1381637512 - -407662646) ^ 1789268078), 61906)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(974785092 ^ 974821278), 62552))
                        {
                            var data = JsonConvert.DeserializeObject<CreateAddressObject>(respond);
                            result = (200, data);
                        }
                        else
                        {
                            var error = JsonConvert.DeserializeObject<ErrorObject>(respond);
                            result = (400, error);
                        }
                    }
                    catch (Exception ex)
                    {
                        RetryState.LogException(ex, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(-44280629)) ^ 44250833), 63454), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-144826698 ^ -144801602), 61967), 165);
                        result = (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-581177128 ^ -581210502), 63405) + ex.Message);
                    }
                }
                catch (Exception exception)
                {
                    // The state is set to -2 before the builder completes so a stray resume cannot
                    // run the steps again.
                    State = -2;
                    Builder.SetException(exception);
                    return;
                }

                State = -2;
                Builder.SetResult(result);
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                Builder.SetStateMachine(stateMachine);
            }
        }

        [StructLayout(LayoutKind.Auto)]
        private partial struct EditAddressStateMachine
        {
            public int State;
            public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
            public string Id;
            public string Name;
            public string Country;
            public string City;
            public string City2;
            public string Zip;
            public string AddressLine;
            private TaskAwaiter<HttpResponseMessage> HttpAwaiter;
            private TaskAwaiter<string> ContentAwaiter;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct GetAddressListStateMachine : IAsyncStateMachine
        {
            /// <summary>
            /// Same State values as the address-save machine above: -1 start, 0 awaiting the post,
            /// 1 awaiting the body read, -2 done.
            /// </summary>
            public int State;
            public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
            /// <summary>
            /// Limit and Offset are posted as strings exactly as the caller passed them.
            /// </summary>
            public string Limit;

            public string Offset;
            /// <summary>
            /// These awaiters keep the pending operation across a suspension; only the one matching
            /// State holds a value.
            /// </summary>
            private TaskAwaiter<HttpResponseMessage> HttpAwaiter;

            private TaskAwaiter<string> ReadAwaiter;

            void IAsyncStateMachine.MoveNext()
            {
                var entryState = State;
                (int apiStatus, object respond) result;

                try
                {
                    try
                    {
                        TaskAwaiter<HttpResponseMessage> postAwaiter;
                        TaskAwaiter<string> bodyAwaiter;

                        if (entryState == 1)
                        {
                            bodyAwaiter = ReadAwaiter;
                            ReadAwaiter = default;
                            State = -1;
                        }
                        else
                        {
                            if (entryState == 0)
                            {
                                postAwaiter = HttpAwaiter;
                                HttpAwaiter = default;
                                State = -1;
                            }
                            else
                            {
                                if (!RetryState.PurchaseState.IsPurchased) throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-350863642 ^ -350838704), 63127)));
                                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey))) throw new Exception(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-1530686791 - -1133091609) ^ -397561264), 57951)));

                                var content = new FormUrlEncodedContent(new[]
                                {
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(-(-1260757665)) ^ 1260731759), 61831), Current.AccessToken),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2026746539 ^ 2026712385), 59128), InitializeDeepSound.StringDecoder.GetAccessKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey)),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(709282441 ^ 709257867), 59855), Limit),
                                    new KeyValuePair<string, string>(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(1489364090 ^ 223462813 ^ 1435795959), 60589), Offset)
                                });

                                // The list request builds its form and checks its guards in the
                                // same order as the address save.
                                postAwaiter = DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(InitializeDeepSound.ApiEndpoints.GetAddressListUrl, content), 4).GetAwaiter();

                                if (!postAwaiter.IsCompleted)
                                {
                                    State = 0;
                                    HttpAwaiter = postAwaiter;
                                    Builder.AwaitUnsafeOnCompleted(ref postAwaiter, ref this);
                                    return;
                                }
                            }

                            bodyAwaiter = postAwaiter.GetResult().Content.ReadAsStringAsync().GetAwaiter();

                            if (!bodyAwaiter.IsCompleted)
                            {
                                State = 1;

                                ReadAwaiter = bodyAwaiter;

                                Builder.AwaitUnsafeOnCompleted(ref bodyAwaiter, ref this);

                                return;
                            }
                        }

                        var respond = bodyAwaiter.GetResult();
                        // Same rule as the address save: a matching status field gives (200,
                        // DataAddressList), anything else (400, ErrorObject), and unparsable
                        // text ends in the 404 catch.
                        if ((JObject.Parse(respond)[StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-1437135637 ^ -1437094709), 59149)]?.ToString() ?? StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(-2036324697 ^ -2036300137), 60629)) == StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(2114608991 >> 3 ^ 264367057), 61657))
                        {
                            var data = JsonConvert.DeserializeObject<Classes.Addresses.DataAddressList>(respond);

                            result = (200, data);
                        }
                        else
                        {
                            var error = JsonConvert.DeserializeObject<ErrorObject>(respond);

                            result = (400, error);
                        }
                    }
                    catch (Exception ex)
                    {
                        RetryState.LogException(ex, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^ -58489100), 61228), StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(974785092 ^ 974826026), 59602), 57);
                        result = (404, StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(636132298 ^ 636107458), 60190) + ex.Message);
                    }
                }
                catch (Exception exception)
                {
                    State = -2;

                    Builder.SetException(exception);

                    return;
                }

                State = -2;

                Builder.SetResult(result);
            }

            [DebuggerHidden]

            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                Builder.SetStateMachine(stateMachine);
            }
        }
    }
}
