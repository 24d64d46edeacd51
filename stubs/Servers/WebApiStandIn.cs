// Stand-in for the music service's web API: answers each registered path with the JSON its reply function builds (a null drops the connection), 404 otherwise, and records every request.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Servers
{
    public class WebApiStandIn : IAsyncDisposable
    {
        private readonly ConcurrentDictionary<string, Func<StandInRequest, string>> replies =
            new ConcurrentDictionary<string, Func<StandInRequest, string>>();
        private StandInHost host;

        private protected WebApiStandIn()
        {
        }

        public string Url => host.Url;

        public IReadOnlyList<StandInRequest> Requests => host.Requests;

        public static Task<WebApiStandIn> StartAsync()
        {
            return StartAsync(new WebApiStandIn());
        }

        private protected static async Task<T> StartAsync<T>(T server) where T : WebApiStandIn
        {
            server.host = await StandInHost.StartAsync(server.Answer);
            return server;
        }

        public void On(string path, Func<StandInRequest, string> reply)
        {
            replies[path] = reply;
        }

        private (int, string) Answer(StandInRequest request)
        {
            if (replies.TryGetValue(request.Path, out Func<StandInRequest, string> reply))
            {
                return (200, reply(request));
            }
            return (404, StandInHost.Error("404", "no reply registered for " + request.Path));
        }

        public ValueTask DisposeAsync()
        {
            return host.DisposeAsync();
        }
    }
}
