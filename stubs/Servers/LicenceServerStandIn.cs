// Stand-in for the licence server that verifies purchase codes: it refuses every request with 403 and records it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Servers
{
    public sealed class LicenceServerStandIn : IAsyncDisposable
    {
        private readonly StandInHost host;

        private LicenceServerStandIn(StandInHost host)
        {
            this.host = host;
        }

        public string Url => host.Url;

        public IReadOnlyList<StandInRequest> Requests => host.Requests;

        public static async Task<LicenceServerStandIn> StartAsync()
        {
            StandInHost host = await StandInHost.StartAsync(_ => (403, StandInHost.Error("403", "purchase code refused")));
            return new LicenceServerStandIn(host);
        }

        public ValueTask DisposeAsync()
        {
            return host.DisposeAsync();
        }
    }
}
