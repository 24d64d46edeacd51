namespace DeepSoundClient.HttpSystem
{
    /// <summary>
    /// What the calls hand back when they fail.
    /// </summary>
    internal static class ApiRequest
    {
        /// <summary>
        /// The text of a failed call: "Error: " and why it failed.
        /// </summary>
        internal static string Message(string text) => "Error: " + text;
    }
}
