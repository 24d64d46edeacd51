/*
 * Wraps the ad endpoints (list, create, edit and delete) as async calls that return (apiStatus,
 * respond) tuples in the same 200/400/404 scheme as the address requests. Each public method fills
 * a struct that implements IAsyncStateMachine with its arguments, sets State to -1 and starts an
 * AsyncTaskMethodBuilder. Every machine's MoveNext delegates to the shared Step, passing its own
 * fields by reference, a lambda for the endpoint URL and a lambda that builds the request content.
 * Step runs CheckGuards, posts through SendWithRetry, reads the body and hands it to ReadReply,
 * which picks the typed or error reply. Exceptions inside Step become 404 results, so the returned
 * task normally completes rather than faults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes.Advertise;
using DeepSoundClient.Classes.Global;
using InAppBilling.AppCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Advertise
        {
            /// <summary>
            /// Lists ads one page at a time. Limit and offset are copied into the machine so that
            /// they are still available to the content lambda when MoveNext runs.
            /// </summary>
            [AsyncStateMachine(typeof(GetAdvertiseListStateMachine))]
            public static Task<(int apiStatus, object respond)> GetAdvertiseListAsync(string limit = "15", string offset = "0")
            {
                GetAdvertiseListStateMachine stateMachine = default;
                // The builder is created before any argument is stored, and State -1 marks a fresh
                // machine, so Step takes its first branch: guards, then the post.
                stateMachine.Builder = AsyncTaskMethodBuilder<(int, object)>.Create();
                stateMachine.Offset = offset;
                stateMachine.Limit = limit;
                stateMachine.State = -1;
                // Start calls MoveNext at once on the caller's thread; if every awaited task is
                // already complete, the returned task has finished before this method returns.
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }

            /// <summary>
            /// Creates an ad from the caller's field dictionary plus an optional file. Type only
            /// chooses the name of the file part, and filePath may be null or empty.
            /// </summary>
            [AsyncStateMachine(typeof(CreateAdvertiseStateMachine))]
            public static Task<(int apiStatus, object respond)> CreateAdvertiseAsync(Dictionary<string, string> dictionary, string type, string filePath)
            {
                CreateAdvertiseStateMachine stateMachine = default;
                stateMachine.Builder = AsyncTaskMethodBuilder<(int, object)>.Create();
                stateMachine.FilePath = filePath;
                stateMachine.FileType = type;
                stateMachine.FormData = dictionary;
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }
            
            [AsyncStateMachine(typeof(EditAdvertiseStateMachine))]
            public static Task<(int apiStatus, object respond)> EditAdvertiseAsync(string id, string name, string phone, string country,
                string city, string zip, string address)
            {
                // The seven strings are copied into fields of the same names, which the edit
                // machine posts under matching form keys.
                EditAdvertiseStateMachine stateMachine = default;
                stateMachine.Builder = AsyncTaskMethodBuilder<(int apiStatus, object respond)>.Create();
                stateMachine.Phone = phone;
                stateMachine.Country = country;
                stateMachine.City = city;
                stateMachine.Zip = zip;
                stateMachine.Address = address;
                stateMachine.Name = name;
                stateMachine.Id = id;
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }
            
            [AsyncStateMachine(typeof(DeleteAdvertiseStateMachine))]
            public static Task<(int apiStatus, object respond)> DeleteAdvertiseAsync(string id)
            {
                // Only the id is needed; the delete machine posts it with the token and key.
                DeleteAdvertiseStateMachine stateMachine = default;
                stateMachine.Builder = AsyncTaskMethodBuilder<(int, object)>.Create();
                stateMachine.Id = id;
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }
            
            [StructLayout(LayoutKind.Auto)]
            private partial struct CreateAdvertiseStateMachine : IAsyncStateMachine
            {
                /// <summary>
                /// Step receives State and Builder by reference. Its writes therefore land in the
                /// machine itself, whether that is this local or the copy the builder keeps after
                /// the first suspension.
                /// </summary>
                public int State;
                public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
                public Dictionary<string, string> FormData;
                public string FilePath;
                public string FileType;
                /// <summary>
                /// These hold the pending post and body read across a suspension. State 0 means
                /// HttpAwaiter is live and state 1 means ReadAwaiter is live.
                /// </summary>
                private TaskAwaiter<HttpResponseMessage> HttpAwaiter;

                private TaskAwaiter<string> ReadAwaiter;
            }

            private partial struct CreateAdvertiseStateMachine
            {
                /// <summary>
                /// Posts a multipart form: the caller's fields, then the file, whose part is named by
                /// the type as in the handle-ads form. A null or empty path sends the form without it.
                /// </summary>
                void IAsyncStateMachine.MoveNext() =>
                    Step<CreateAdvertiseStateMachine, CreateAdvertiseObject>(ref this, ref State, ref Builder, ref HttpAwaiter, ref ReadAwaiter,
                        () => InitializeDeepSound.ApiEndpoints.CreateAdvertise, machine =>
                        {
                            // The token and server key go first as separate string parts; the
                            // caller's fields follow under their own keys.
                            var content = new MultipartFormDataContent();
                            content.Add(new StringContent(Current.AccessToken), "access_token");
                            content.Add(new StringContent(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), "server_key");
                            // The dictionary must not be null, or the loop throws inside Step and
                            // the call returns 404. A duplicate of "access_token" or "server_key"
                            // in it is added as another part.
                            foreach (var field in machine.FormData)
                                content.Add(new StringContent(field.Value), field.Key);

                            // The file is opened only after the guards have passed, because Step
                            // builds the content after CheckGuards. A missing file throws here and
                            // also ends as 404. A type of "image" names the part "ad_image"; any
                            // other value, null included, names it "video_mp4".
                            if (!string.IsNullOrEmpty(machine.FilePath))
                                content.Add(new StreamContent(File.OpenRead(machine.FilePath)), machine.FileType == "image" ? "ad_image" : "video_mp4", Path.GetFileName(machine.FilePath));
                            return content;
                        }, nameof(CreateAdvertiseAsync));

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    // The builder is given the boxed machine so that later continuations resume
                    // that copy rather than the original struct.
                    Builder.SetStateMachine(stateMachine);
                }
            }

            /// <summary>
            /// Same layout as the create machine, with the paging strings in place of the form data
            /// and file.
            /// </summary>
            [StructLayout(LayoutKind.Auto)]
            private struct GetAdvertiseListStateMachine : IAsyncStateMachine
            {
                public int State;
                public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
                public string Limit;
                public string Offset;
                private TaskAwaiter<HttpResponseMessage> HttpAwaiter;
                private TaskAwaiter<string> ReadAwaiter;

                /// <summary>
                /// Posts the page's limit and offset.
                /// </summary>
                void IAsyncStateMachine.MoveNext() =>
                    Step<GetAdvertiseListStateMachine, GetAdvertiseListObject>(ref this, ref State, ref Builder, ref HttpAwaiter, ref ReadAwaiter,
                        () => InitializeDeepSound.ApiEndpoints.GetAdvertise, machine =>
                        new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("limit", machine.Limit),
                            new KeyValuePair<string, string>("offset", machine.Offset),
                        }), nameof(GetAdvertiseListAsync));

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    Builder.SetStateMachine(stateMachine);
                }
            }

            [StructLayout(LayoutKind.Auto)]
            private struct EditAdvertiseStateMachine : IAsyncStateMachine
            {
                public int State;
                public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
                public string Id;
                public string Name;
                public string Phone;
                public string Country;
                public string City;
                public string Zip;
                public string Address;
                private TaskAwaiter<HttpResponseMessage> HttpAwaiter;
                private TaskAwaiter<string> ReadAwaiter;

                /// <summary>
                /// Posts each argument of the edit under its own name, from the field of the same
                /// name.
                /// </summary>
                void IAsyncStateMachine.MoveNext() =>
                    Step<EditAdvertiseStateMachine, CreateAdvertiseObject>(ref this, ref State, ref Builder, ref HttpAwaiter, ref ReadAwaiter,
                        () => InitializeDeepSound.ApiEndpoints.EditAdvertiseUrl, machine =>
                        new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("id", machine.Id),
                            new KeyValuePair<string, string>("name", machine.Name),
                            new KeyValuePair<string, string>("phone", machine.Phone),
                            new KeyValuePair<string, string>("country", machine.Country),
                            new KeyValuePair<string, string>("city", machine.City),
                            new KeyValuePair<string, string>("zip", machine.Zip),
                            new KeyValuePair<string, string>("address", machine.Address),
                        }), nameof(EditAdvertiseAsync));

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    Builder.SetStateMachine(stateMachine);
                }
            }

            [StructLayout(LayoutKind.Auto)]
            private struct DeleteAdvertiseStateMachine : IAsyncStateMachine
            {
                public int State;
                public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
                public string Id;
                private TaskAwaiter<HttpResponseMessage> HttpAwaiter;
                private TaskAwaiter<string> ReadAwaiter;

                /// <summary>
                /// Posts the id of the ad to delete.
                /// </summary>
                void IAsyncStateMachine.MoveNext() =>
                    Step<DeleteAdvertiseStateMachine, MessageObject>(ref this, ref State, ref Builder, ref HttpAwaiter, ref ReadAwaiter,
                        () => InitializeDeepSound.ApiEndpoints.DeleteAdvertiseUrl, machine =>
                        new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("id", machine.Id),
                        }), nameof(DeleteAdvertiseAsync));

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    Builder.SetStateMachine(stateMachine);
                }
            }

            /// <summary>
            /// One step of an ad machine, by State as in the address machines: -1 checks the guards
            /// and starts the post of the machine's content, 0 resumes after the post, 1 resumes after
            /// the body read, -2 marks the task finished. State and awaiter are stored before each
            /// suspension, since the builder copies the machine when it first suspends.
            /// </summary>
            private static void Step<TMachine, TReply>(ref TMachine machine, ref int state,
                ref AsyncTaskMethodBuilder<(int apiStatus, object respond)> builder, ref TaskAwaiter<HttpResponseMessage> httpAwaiter,
                ref TaskAwaiter<string> readAwaiter, Func<string> url, Func<TMachine, HttpContent> content, string caller)
                where TMachine : IAsyncStateMachine
            {
                // The entry state is captured before the branches reset state to -1, so the branch
                // is chosen from the value that was current when MoveNext was called.
                var entryState = state;
                (int apiStatus, object respond) result;

                try
                {
                    try
                    {
                        TaskAwaiter<HttpResponseMessage> postAwaiter;
                        TaskAwaiter<string> bodyAwaiter;

                        // State 1 means the post finished earlier and only the body read is
                        // pending. The stored awaiter is taken back and the field cleared.
                        if (entryState == 1)
                        {
                            bodyAwaiter = readAwaiter;
                            readAwaiter = default;
                            state = -1;
                        }
                        else
                        {
                            if (entryState == 0)
                            {
                                // State 0 resumes after the post: the saved awaiter is moved into
                                // a local, and the field is reset so the finished task is no
                                // longer referenced.
                                postAwaiter = httpAwaiter;
                                httpAwaiter = default;
                                state = -1;
                            }
                            else
                            {
                                // The guards run before the content is built, so an unpurchased
                                // app or an empty base string fails before any form is created or
                                // any file is opened.
                                CheckGuards();
                                var body = content(machine);
                                // The content is built once, and the same instance is handed to
                                // every attempt SendWithRetry makes. The URL lambda, however, is
                                // evaluated on each attempt.
                                postAwaiter = DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(url(), body), 4).GetAwaiter();

                                // When the post completes synchronously, the code falls through to
                                // the body read without suspending. Otherwise state 0 and the
                                // awaiter are stored, and the builder schedules this machine to
                                // run again.
                                if (!postAwaiter.IsCompleted)
                                {
                                    state = 0;
                                    httpAwaiter = postAwaiter;
                                    builder.AwaitUnsafeOnCompleted(ref postAwaiter, ref machine);
                                    return;
                                }
                            }

                            // GetResult rethrows a failed post here. The body read then follows
                            // the same pattern as the post, using state 1 and ReadAwaiter.
                            bodyAwaiter = postAwaiter.GetResult().Content.ReadAsStringAsync().GetAwaiter();

                            if (!bodyAwaiter.IsCompleted)
                            {
                                state = 1;
                                readAwaiter = bodyAwaiter;
                                builder.AwaitUnsafeOnCompleted(ref bodyAwaiter, ref machine);
                                return;
                            }
                        }

                        // Reached either directly or after resuming in state 1; GetResult yields
                        // the body string that ReadReply classifies.
                        result = ReadReply<TReply>(bodyAwaiter.GetResult());
                    }
                    catch (Exception ex)
                    {
                        // Guard failures, network errors, unreadable files and bad JSON all end up
                        // here and become a 404 result carrying the message. The caller's name is
                        // used to tag the log entry.
                        RetryState.LogException(ex, "RequestsAsync.Advertise", caller);
                        result = (404, "Error: " + ex.Message);
                    }
                }
                catch (Exception exception)
                {
                    // The outer catch only sees exceptions that escape the inner handler, such as
                    // one thrown while logging. It faults the task instead of returning a tuple.
                    state = -2;
                    builder.SetException(exception);
                    return;
                }

                // State -2 marks the machine as done, and SetResult completes the task that the
                // public method returned.
                state = -2;
                builder.SetResult(result);
            }

            /// <summary>
            /// The guards of every ad machine: an unpurchased app or a missing website sends nothing.
            /// </summary>
            private static void CheckGuards()
            {
                // Both checks throw plain Exceptions with localized text, which Step turns into a
                // 404 result.
                if (!RetryState.PurchaseState.IsPurchased)
                    throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_account_text));

                if (string.IsNullOrEmpty(InitializeDeepSound.StringDecoder.GetKey(PurchaseVerifier.EncodedKey)))
                    throw new Exception(Android.App.Application.Context.GetText(ResourceConstant.Id.noti_critical_APIV3System_text));
            }

            /// <summary>
            /// Only the status text "200" gives the typed reply; any other status, or none, gives
            /// the ErrorObject. A body that is not JSON throws.
            /// </summary>
            private static (int apiStatus, object respond) ReadReply<T>(string respond)
            {
                // Text comparison works for a JSON number or string: {"status":200} and
                // {"status":"200"} both give "200" and the typed reply. {"status":404} or a body
                // with no status gives the ErrorObject under 400.
                if (JObject.Parse(respond)["status"]?.ToString() == "200")
                    return (200, JsonConvert.DeserializeObject<T>(respond));

                return (400, JsonConvert.DeserializeObject<ErrorObject>(respond));
            }
        }
    }
}
