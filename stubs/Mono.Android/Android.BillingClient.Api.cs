// Stand-in for the Play Billing binding's Android.BillingClient.Api namespace: a purchase as the
// store reports it.
namespace Android.BillingClient.Api
{
    public class Purchase : Java.Lang.Object
    {
    }
}
