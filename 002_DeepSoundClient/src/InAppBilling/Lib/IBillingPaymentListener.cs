/*
 * Callback contract for billing results: a list of Purchase objects on success, an error string
 * otherwise.
 */
using System.Collections.Generic;
using Android.BillingClient.Api;

namespace InAppBilling.Lib
{
    public interface IBillingPaymentListener
    {
        void OnPaymentSuccess(IList<Purchase> result);
        void OnPaymentError(string error);
    }
}
