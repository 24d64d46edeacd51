/*
 * Holds a per-instance retry counter, static purchase flags shared across the app, and two static
 * helpers. LogException writes an exception's message, stack trace and caller details to the trace
 * output. RestoreLicense reads a value from app-private shared preferences and compares it with
 * PurchaseVerifier.ExpectedToken. If the check fails, it clears the purchase state and the
 * verifier's fields, then throws an ArgumentNullException, so callers must be ready to catch it.
 */
using System;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using DeepSoundClient;
using InAppBilling.AppCore;
using SecureResources;
using StringDecoding;

namespace App.Support;

internal class RetryState
{
    internal class PurchaseState
    {
        internal static bool IsPurchased;

        internal static string PurchaseToken;
    }

    private int retryCount;

    public int RetryCount
    {
        get { return retryCount; }
        set { retryCount = value; }
    }

    internal static void LogException(Exception exception, [CallerMemberName] string memberName = "",
        [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
    {
        try
        {
            // Exceptions whose message contains this text are skipped entirely and produce no
            // trace output.
            if (!exception.Message.Contains("400: option c:logs is required"))
            {
                var text = "Unhandled exception: ***** " + exception.Message + " " + exception.StackTrace;
                System.Diagnostics.Trace.WriteLine(text);
                System.Diagnostics.Trace.WriteLine("Exception memberName: " + memberName);
                System.Diagnostics.Trace.WriteLine("Exception filePath: " + filePath);
                System.Diagnostics.Trace.WriteLine("Exception lineNumber: " + lineNumber);
            }
        }
        catch (Exception ex)
        {
            // A failure while tracing goes to the console instead of propagating to the caller.
            Console.WriteLine(ex);
        }
    }

    internal static void RestoreLicense()
    {
        var sharedPreferences = Application.Context
            .GetSharedPreferences(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(38580), 62000)), FileCreationMode.Private);
        // If no preferences object is returned, the value stays null and is treated as an empty
        // string below.
        string storedValue = null;
        if (sharedPreferences != null)
        {
            storedValue = sharedPreferences.GetString(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(38580), 62000)), "");
        }

        var @string = storedValue ?? "";
        // Returns early only when the stored value is non-empty, contains the decoded marker
        // string, and exactly equals a non-empty ExpectedToken. Every other case falls through to
        // the reset.
        if (!string.IsNullOrEmpty(@string) &&
            @string.Contains(InitializeDeepSound.StringDecoder.BinaryD(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(38624), 58963))) &&
            !string.IsNullOrEmpty(PurchaseVerifier.ExpectedToken) && !(PurchaseVerifier.ExpectedToken != @string))
        {
            return;
        }

        // The shared state is cleared before the throw, so it is already reset when the exception
        // reaches the caller.
        PurchaseState.IsPurchased = false;
        PurchaseState.PurchaseToken = "";
        PurchaseVerifier.EncodedKey = "";
        PurchaseVerifier.ExpectedToken = "";

        throw new ArgumentNullException(StringDecryptor.Decrypt(ResourceDecoder.ReadUnicodeString(38668), 58510));
    }
}
