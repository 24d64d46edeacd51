// Stand-in for the BriteRio sign-in service, the server at the website that the app hands to SetClientBriteRio: answers each registered path like the web API stand-in and records every request.
using System.Threading.Tasks;

namespace Servers
{
    public sealed class SignInServiceStandIn : WebApiStandIn
    {
        private SignInServiceStandIn()
        {
        }

        public static new Task<SignInServiceStandIn> StartAsync()
        {
            return StartAsync(new SignInServiceStandIn());
        }
    }
}
