// The app's first steps: initialize with a purchase code, then ask for the user's addresses.
// The licence server here is the loopback stand-in, which refuses every code.
using System;
using System.Threading;
using System.Threading.Tasks;
using DeepSoundClient;
using DeepSoundClient.Requests;
using Servers;

await using var licenceServer = await LicenceServerStandIn.StartAsync();
Environment.SetEnvironmentVariable("LICENCE_SERVER_URL", licenceServer.Url + "/verify");

var initialized = new TaskCompletionSource<Exception>();
SynchronizationContext.SetSynchronizationContext(new ReportingContext(initialized));
InitializeDeepSound.Initialize("my-purchase-code", "com.example.music", true);
SynchronizationContext.SetSynchronizationContext(null);
Console.WriteLine("Initialize: " + (await initialized.Task).Message);

var (apiStatus, respond) = await RequestsAsync.Address.GetAddressListAsync();
Console.WriteLine("GetAddressListAsync: " + apiStatus + " " + respond);

/// <summary>
/// Stands for the app's UI thread: Initialize is async void, so its failure is posted here.
/// </summary>
internal sealed class ReportingContext(TaskCompletionSource<Exception> failure) : SynchronizationContext
{
    public override void Post(SendOrPostCallback callback, object state) => ThreadPool.QueueUserWorkItem(_ =>
    {
        SetSynchronizationContext(this);
        try
        {
            callback(state);
        }
        catch (Exception exception)
        {
            failure.TrySetResult(exception);
        }
    });
}
