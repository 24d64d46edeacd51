using System.Net;
using System.Threading.Tasks;
using DeepSoundClient.Classes.Global;

namespace DeepSoundClient.Requests
{
    public static partial class RequestsAsync
    {
        internal static class Global
        {
            /// <summary>
            /// The fallback of a call whose request failed with an HTTP error: 400 and the failure as
            /// the API's error object.
            /// </summary>
            internal static Task<(int, object)> Get_Object_Api_V2(HttpStatusCode statusCode) =>
                Task.FromResult<(int, object)>((400, new ErrorObject { Status = ((int)statusCode).ToString(), Error = statusCode.ToString() }));
        }
    }
}
