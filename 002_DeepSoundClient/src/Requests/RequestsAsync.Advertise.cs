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
            /// Start runs MoveNext synchronously up to the first incomplete await, so the guards
            /// and form building happen on the calling thread.
            /// </summary>
            [AsyncStateMachine(typeof(GetAdvertiseListStateMachine))]
            public static Task<(int apiStatus, object respond)> GetAdvertiseListAsync(string limit = "15", string offset = "0")
            {
                GetAdvertiseListStateMachine stateMachine = default;
                stateMachine.Builder = AsyncTaskMethodBuilder<(int, object)>.Create();
                string offset1 = offset;
                string limit1 = limit;
                // The offset is held in Subtitle and the limit in Title; with the defaults that is
                // "0" and "15".
                stateMachine.Subtitle = offset1;
                stateMachine.Title = limit1;
                // State must be -1 before Start so the first MoveNext takes the initial branch.
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }

            [AsyncStateMachine(typeof(CreateAdvertiseStateMachine))]
            public static Task<(int apiStatus, object respond)> CreateAdvertiseAsync(Dictionary<string, string> dictionary, string type, string filePath)
            {
                CreateAdvertiseStateMachine stateMachine = default;
                stateMachine.Builder = AsyncTaskMethodBuilder<(int, object)>.Create();
                Dictionary<string, string> dictionary1 = dictionary;
                string type1 = type;
                // The type argument is stored in FileName and the dictionary in FormData.
                stateMachine.FilePath = filePath;
                stateMachine.FileName = type1;
                stateMachine.FormData = dictionary1;
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }
            
            [AsyncStateMachine(typeof(AdvertiseStateMachineStub))]
            public static Task<(int apiStatus, object respond)> EditAdvertiseAsync(string id, string name, string phone, string country,
                string city, string zip, string Advertise)
            {
                // Arguments go into fields with different names: id to Name, name to Link, phone
                // to Headline, country to Placement, city to Country, zip to Budget, Advertise to
                // Duration.
                AdvertiseStateMachineStub stateMachine = default;
                stateMachine.Builder = AsyncTaskMethodBuilder<(int apiStatus, object respond)>.Create();
                string id1 = id;
                string name1 = name;
                stateMachine.Headline = phone;
                stateMachine.Placement = country;
                stateMachine.Country = city;
                stateMachine.Budget = zip;
                stateMachine.Duration = Advertise;
                stateMachine.Link = name1;
                stateMachine.Name = id1;
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }
            
            [AsyncStateMachine(typeof(DeleteAdvertiseStateMachine))]
            public static Task<(int apiStatus, object respond)> DeleteAdvertiseAsync(string id)
            {
                DeleteAdvertiseStateMachine stateMachine = default;
                stateMachine.Builder = AsyncTaskMethodBuilder<(int, object)>.Create();
                string id1 = id;
                // The id is carried in ExtraValue.
                stateMachine.ExtraValue = id1;
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }
            
            [StructLayout(LayoutKind.Auto)]
            private partial struct CreateAdvertiseStateMachine : IAsyncStateMachine
            {
                public int State;
                public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
                public Dictionary<string, string> FormData;
                public string FilePath;
                public string FileName;
                /// <summary>
                /// These hold the pending post and body read while the machine is suspended.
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
                            var content = new MultipartFormDataContent();
                            content.Add(new StringContent(Current.AccessToken), "access_token");
                            content.Add(new StringContent(InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)), "server_key");
                            foreach (var field in machine.FormData)
                                content.Add(new StringContent(field.Value), field.Key);

                            if (!string.IsNullOrEmpty(machine.FilePath))
                                content.Add(new StreamContent(File.OpenRead(machine.FilePath)), machine.FileName == "image" ? "ad_image" : "video_mp4", Path.GetFileName(machine.FilePath));
                            return content;
                        }, nameof(CreateAdvertiseAsync));

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine a)
                {
                    Builder.SetStateMachine(a);
                }
            }

            [StructLayout(LayoutKind.Auto)]
            private struct GetAdvertiseListStateMachine : IAsyncStateMachine
            {
                public int State;
                public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
                public string Title;
                public string Subtitle;
                private TaskAwaiter<HttpResponseMessage> HttpAwaiter;
                private TaskAwaiter<string> ReadAwaiter;

                /// <summary>
                /// Posts the page's limit and offset, which the kickoff keeps in Title and Subtitle.
                /// </summary>
                void IAsyncStateMachine.MoveNext() =>
                    Step<GetAdvertiseListStateMachine, GetAdvertiseListObject>(ref this, ref State, ref Builder, ref HttpAwaiter, ref ReadAwaiter,
                        () => InitializeDeepSound.ApiEndpoints.GetAdvertise, machine =>
                        new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("limit", machine.Title),
                            new KeyValuePair<string, string>("offset", machine.Subtitle),
                        }), nameof(GetAdvertiseListAsync));

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine a)
                {
                    Builder.SetStateMachine(a);
                }
            }

            [StructLayout(LayoutKind.Auto)]
            private struct AdvertiseStateMachineStub : IAsyncStateMachine
            {
                public int State;
                public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
                public string Name;
                public string Link;
                public string Headline;
                public string Placement;
                public string Country;
                public string Budget;
                public string Duration;
                private TaskAwaiter<HttpResponseMessage> HttpAwaiter;
                private TaskAwaiter<string> ReadAwaiter;

                /// <summary>
                /// Posts each argument of the edit under its own name, from the field that the kickoff
                /// keeps it in.
                /// </summary>
                void IAsyncStateMachine.MoveNext() =>
                    Step<AdvertiseStateMachineStub, CreateAdvertiseObject>(ref this, ref State, ref Builder, ref HttpAwaiter, ref ReadAwaiter,
                        () => InitializeDeepSound.ApiEndpoints.EditAdvertiseUrl, machine =>
                        new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("id", machine.Name),
                            new KeyValuePair<string, string>("name", machine.Link),
                            new KeyValuePair<string, string>("phone", machine.Headline),
                            new KeyValuePair<string, string>("country", machine.Placement),
                            new KeyValuePair<string, string>("city", machine.Country),
                            new KeyValuePair<string, string>("zip", machine.Budget),
                            new KeyValuePair<string, string>("address", machine.Duration),
                        }), nameof(EditAdvertiseAsync));

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine a)
                {
                    Builder.SetStateMachine(a);
                }
            }

            [StructLayout(LayoutKind.Auto)]
            private struct DeleteAdvertiseStateMachine : IAsyncStateMachine
            {
                public int State;
                public AsyncTaskMethodBuilder<(int apiStatus, object respond)> Builder;
                public string ExtraValue;
                private TaskAwaiter<HttpResponseMessage> HttpAwaiter;
                private TaskAwaiter<string> ReadAwaiter;

                /// <summary>
                /// Posts the id of the ad to delete, which the kickoff keeps in ExtraValue.
                /// </summary>
                void IAsyncStateMachine.MoveNext() =>
                    Step<DeleteAdvertiseStateMachine, MessageObject>(ref this, ref State, ref Builder, ref HttpAwaiter, ref ReadAwaiter,
                        () => InitializeDeepSound.ApiEndpoints.DeleteAdvertiseUrl, machine =>
                        new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("access_token", Current.AccessToken),
                            new KeyValuePair<string, string>("server_key", InitializeDeepSound.StringDecoder.GetAccessKey(PurchaseVerifier.EncodedKey)),
                            new KeyValuePair<string, string>("id", machine.ExtraValue),
                        }), nameof(DeleteAdvertiseAsync));

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine a)
                {
                    Builder.SetStateMachine(a);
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
                var num = state;
                (int apiStatus, object respond) tuple;

                try
                {
                    try
                    {
                        TaskAwaiter<HttpResponseMessage> awaiter;
                        TaskAwaiter<string> awaiter2;

                        if (num == 1)
                        {
                            awaiter2 = readAwaiter;
                            readAwaiter = default;
                            state = -1;
                        }
                        else
                        {
                            if (num == 0)
                            {
                                awaiter = httpAwaiter;
                                httpAwaiter = default;
                                state = -1;
                            }
                            else
                            {
                                CheckGuards();
                                var body = content(machine);
                                awaiter = DeepSoundApi.SendWithRetry(() => DeepSoundApi.GetClient().PostAsync(url(), body), 4).GetAwaiter();

                                if (!awaiter.IsCompleted)
                                {
                                    state = 0;
                                    httpAwaiter = awaiter;
                                    builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                                    return;
                                }
                            }

                            awaiter2 = awaiter.GetResult().Content.ReadAsStringAsync().GetAwaiter();

                            if (!awaiter2.IsCompleted)
                            {
                                state = 1;
                                readAwaiter = awaiter2;
                                builder.AwaitUnsafeOnCompleted(ref awaiter2, ref machine);
                                return;
                            }
                        }

                        tuple = ReadReply<TReply>(awaiter2.GetResult());
                    }
                    catch (Exception ex)
                    {
                        RetryState.LogException(ex, "RequestsAsync.Advertise", caller);
                        tuple = (404, "Error: " + ex.Message);
                    }
                }
                catch (Exception exception)
                {
                    state = -2;
                    builder.SetException(exception);
                    return;
                }

                state = -2;
                builder.SetResult(tuple);
            }

            /// <summary>
            /// The guards of every ad machine: an unpurchased app or a missing website sends nothing.
            /// </summary>
            private static void CheckGuards()
            {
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
                if (JObject.Parse(respond)["status"]?.ToString() == "200")
                    return (200, JsonConvert.DeserializeObject<T>(respond));

                return (400, JsonConvert.DeserializeObject<ErrorObject>(respond));
            }
        }
    }
}
