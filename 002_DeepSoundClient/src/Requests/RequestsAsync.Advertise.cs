using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Advertise;
using DeepSoundClient.Classes.Global;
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
        }
    }
}
