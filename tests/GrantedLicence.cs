using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App.Support;
using DeepSound.Networking;
using DeepSoundClient.Classes;
using InAppBilling.AppCore;
using Newtonsoft.Json.Linq;
using Servers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeepSoundClient.Tests
{
    /// <summary>
    /// Begins behind the licence check: leaves what a granted licence and a signed-in user leave
    /// behind, with the web API stand-in as the website. Disposing takes it all back.
    /// </summary>
    internal sealed class GrantedLicence : IAsyncDisposable
    {
        internal const string ServerKey = "server-key-1";
        internal const string AccessToken = "access-token-1";
        internal const string UserId = "42";
        internal const string Email = "user@example.com";

        private GrantedLicence(WebApiStandIn api)
        {
            Api = api;
        }

        internal WebApiStandIn Api { get; }

        internal static async Task<GrantedLicence> BeginAsync()
        {
            var api = await WebApiStandIn.StartAsync();
            var key = new JObject { ["url"] = api.Url, ["server_key"] = ServerKey, ["token"] = "token-1", ["signature"] = "signature-1" };
            PurchaseVerifier.EncodedKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(key.ToString()));
            RetryState.PurchaseState.IsPurchased = true;
            InitializeDeepSound.Billing = new PurchaseVerifier();
            InitializeDeepSound.WebsiteUrl = DeepSoundApi.ConfigureClient(PurchaseVerifier.EncodedKey, false);
            Current.AccessToken = AccessToken;
            UserDetails.UserId = UserId;
            UserDetails.Email = Email;
            return new GrantedLicence(api);
        }

        /// <summary>
        /// Drops the connection of the first request, as a network failure would, and answers each
        /// later one with reply.
        /// </summary>
        internal static Func<StandInRequest, string> DropFirst(Func<StandInRequest, string> reply)
        {
            var calls = 0;
            return request => Interlocked.Increment(ref calls) == 1 ? null : reply(request);
        }

        /// <summary>
        /// The request sent again after DropFirst dropped the first one.
        /// </summary>
        internal StandInRequest Resent()
        {
            Assert.Equal(2, Api.Requests.Count);
            return Api.Requests[1];
        }

        public async ValueTask DisposeAsync()
        {
            PurchaseVerifier.EncodedKey = null;
            RetryState.PurchaseState.IsPurchased = false;
            InitializeDeepSound.Billing = null;
            InitializeDeepSound.WebsiteUrl = null;
            Current.AccessToken = null;
            UserDetails.UserId = null;
            UserDetails.Email = null;
            await Api.DisposeAsync();
        }
    }
}
