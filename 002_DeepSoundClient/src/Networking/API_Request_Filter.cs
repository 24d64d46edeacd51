namespace DeepSound.Networking
{
    /// <summary>
    /// The names and values of the API's replies and forms that the calls read.
    /// </summary>
    internal static class API_Request_Filter
    {
        internal const string api_status = "api_status";

        internal const string success_start_code = "200";

        internal const string track_media = "track_media";

        /// <summary>
        /// Both the disposition and the name of an uploaded file's part.
        /// </summary>
        internal const string file_put_form_name = "form-data";
    }
}
