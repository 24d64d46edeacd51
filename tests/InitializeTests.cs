using System;
using System.Threading;
using System.Threading.Tasks;
using App.Support;
using InAppBilling.AppCore;
using Servers;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class InitializeTests
    {
        /// <summary>
        /// Runs posted work on the thread pool, and keeps the exception that an async void method
        /// started under it ends with.
        /// </summary>
        private sealed class CatchingContext : SynchronizationContext
        {
            /// <summary>
            /// TrySetResult keeps only the first exception; any later ones are dropped.
            /// </summary>
            internal readonly TaskCompletionSource<Exception> Failure = new TaskCompletionSource<Exception>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // Setting the context on the pool thread makes later continuations post back
                    // here, so their exceptions are caught too.
                    SetSynchronizationContext(this);
                    try
                    {
                        callback(state);
                    }
                    catch (Exception exception)
                    {
                        Failure.TrySetResult(exception);
                    }
                });
            }
        }

        [Fact]
        public async Task RefusedPurchaseCodeConfiguresNothing()
        {
            await using var licenceServer = await LicenceServerStandIn.StartAsync();
            // Points the licence check at the local server. The finally block clears the variable
            // again so other tests are unaffected.
            Environment.SetEnvironmentVariable("LICENCE_SERVER_URL", licenceServer.Url + "/verify");
            var context = new CatchingContext();
            var previous = SynchronizationContext.Current;
            try
            {
                // The context must be installed before Initialize runs, so that the exception
                // ending its async work lands in Failure instead of on an unobserved thread.
                SynchronizationContext.SetSynchronizationContext(context);
                InitializeDeepSound.Initialize("purchase-code-1", "com.example.music", true);
            }
            finally
            {
                // Restores the caller's context even if Initialize throws synchronously.
                SynchronizationContext.SetSynchronizationContext(previous);
                Environment.SetEnvironmentVariable("LICENCE_SERVER_URL", null);
            }

            // The 30-second limit bounds the wait if no exception ever arrives.
            var failure = await context.Failure.Task.WaitAsync(TimeSpan.FromSeconds(30));

            Assert.Contains("not in this build", failure.Message);
            // Exactly one verification request was sent, carrying the purchase code and package
            // name.
            var request = Assert.Single(licenceServer.Requests);
            Assert.Equal("/verify", request.Path);
            Assert.Equal("purchase-code-1", request.Form["purchase_code"]);
            Assert.Equal("com.example.music", request.Form["package_name"]);
            // A refused purchase code leaves every piece of configured state null or false.
            Assert.Null(InitializeDeepSound.InitResult.Item1);
            Assert.Null(InitializeDeepSound.Api);
            Assert.Null(InitializeDeepSound.WebsiteUrl);
            Assert.False(InitializeDeepSound.IsExtended);
            Assert.False(RetryState.PurchaseState.IsPurchased);
            Assert.Null(PurchaseVerifier.EncodedKey);
        }
    }
}
