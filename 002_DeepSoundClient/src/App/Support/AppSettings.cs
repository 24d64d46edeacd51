namespace App.Support;

/// <summary>
/// The app's settings that the calls read.
/// </summary>
public static class AppSettings
{
    /// <summary>
    /// Whether the chat calls may run; while false they are refused before anything is sent.
    /// </summary>
    public static bool ShowChatBox { get; set; } = true;

    /// <summary>
    /// The id of this device, sent with the chat calls.
    /// </summary>
    public static string DeviceId { get; set; }

    /// <summary>
    /// Whether the calls write their names to the console as they run.
    /// </summary>
    public static bool ShowDebugMessage { get; set; }
}
