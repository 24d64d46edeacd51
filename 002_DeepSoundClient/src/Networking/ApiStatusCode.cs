namespace DeepSound.Networking
{
    /// <summary>
    /// The codes that the calls hand back.
    /// </summary>
    internal static class ApiStatusCode
    {
        internal const int Ok200 = 200;

        internal const int BadRequest400 = 400;

        internal const int NotFound404 = 404;
    }
}
