using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using Android.Content;
using Android.Widget;
using DeepSoundClient;

namespace App.Support;

/// <summary>
/// What a call needs around its request: the network check, its refusals and the text shown to
/// the user.
/// </summary>
internal static class Methods
{
    /// <summary>
    /// Whether a network connection is up.
    /// </summary>
    internal static bool CheckConnectivity() => NetworkInterface.GetIsNetworkAvailable();

    /// <summary>
    /// The error that a call refused for lack of the named value hands back.
    /// </summary>
    internal static Exception GetException(ExceptionType type) =>
        new UnauthorizedAccessException(type + ": " + Android.App.Application.Context.GetText(Resource.String.Lbl_Error_TripleDesAppServiceProvider));

    /// <summary>
    /// Shows the text to the user in a short toast.
    /// </summary>
    internal static void DisplayReportResult(Context context, string text) => Toast.MakeText(context, text, ToastLength.Short).Show();

    /// <summary>
    /// Shows the HTTP status of a reply that failed and gives the text shown.
    /// </summary>
    internal static string DisplayReportResult(HttpResponseMessage response)
    {
        var text = (int)response.StatusCode + " " + response.ReasonPhrase;
        DisplayReportResult(Android.App.Application.Context, text);
        return text;
    }

    internal static class FunString
    {
        /// <summary>
        /// The text with every occurrence of cut taken out.
        /// </summary>
        internal static string SubStringCutOf(string text, string cut) => text.Replace(cut, "");
    }
}

/// <summary>
/// The values whose lack makes a call refuse.
/// </summary>
internal enum ExceptionType
{
    AccessToken,
}
