/*
 * Holds one internal static method, ShowDialog, which takes an Android Context.
 */
using Android.Content;

namespace DialogHelpers
{
    internal class ConfirmDialogHelper
    {
        internal static void ShowDialog(Android.Content.Context context)
        {
        }
    }
}
