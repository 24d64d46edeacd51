// Stand-in support: the loopback HTTP host shared by the stand-in servers; it records every request and lets the owner answer it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace Servers
{
    internal sealed class StandInHost : IAsyncDisposable
    {
        private readonly WebApplication app;
        private readonly List<StandInRequest> requests = new List<StandInRequest>();

        private StandInHost(WebApplication app)
        {
            this.app = app;
        }

        public string Url { get; private set; }

        public IReadOnlyList<StandInRequest> Requests
        {
            get
            {
                lock (requests)
                {
                    return requests.ToArray();
                }
            }
        }

        // answer maps a recorded request to a status code and a JSON body; a null body drops the connection.
        public static async Task<StandInHost> StartAsync(Func<StandInRequest, (int Status, string Json)> answer)
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, 0));
            WebApplication app = builder.Build();
            StandInHost host = new StandInHost(app);

            app.Run(async context =>
            {
                StandInRequest request = await ReadRequestAsync(context.Request);
                lock (host.requests)
                {
                    host.requests.Add(request);
                }
                (int status, string json) = answer(request);
                if (json == null)
                {
                    context.Abort();
                    return;
                }
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(json, Encoding.UTF8);
            });

            await app.StartAsync();
            IServerAddressesFeature addresses = app.Services
                .GetRequiredService<IServer>()
                .Features.Get<IServerAddressesFeature>();
            host.Url = addresses.Addresses.First().TrimEnd('/');
            return host;
        }

        public static string Error(string status, string message)
        {
            return JsonSerializer.Serialize(new Dictionary<string, string> { ["status"] = status, ["error"] = message });
        }

        private static async Task<StandInRequest> ReadRequestAsync(HttpRequest request)
        {
            Dictionary<string, string> query = request.Query.ToDictionary(p => p.Key, p => p.Value.ToString());
            Dictionary<string, string> headers = request.Headers.ToDictionary(p => p.Key, p => p.Value.ToString(), StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> form = new Dictionary<string, string>();
            List<string> fileNames = new List<string>();
            string body = null;

            if (request.HasFormContentType)
            {
                IFormCollection collection = await request.ReadFormAsync();
                foreach (KeyValuePair<string, StringValues> field in collection)
                {
                    form[field.Key] = field.Value.ToString();
                }
                foreach (IFormFile file in collection.Files)
                {
                    fileNames.Add(file.FileName);
                }
            }
            else
            {
                using StreamReader reader = new StreamReader(request.Body, Encoding.UTF8);
                body = await reader.ReadToEndAsync();
            }

            return new StandInRequest(
                request.Method,
                request.Path.Value ?? "",
                new ReadOnlyDictionary<string, string>(query),
                new ReadOnlyDictionary<string, string>(form),
                fileNames.AsReadOnly(),
                new ReadOnlyDictionary<string, string>(headers),
                body);
        }

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }
    }
}
