using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using DeepSoundClient.Classes.Api;
using DeepSoundClient.Classes.Common;
using DeepSoundClient.Classes.Global;
using Object = Java.Lang.Object;
using Org.Json;
using System.Net.Http.Headers;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        public static partial class Common
        {
        }
    }
}
