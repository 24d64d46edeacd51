namespace DeepSoundClient
{
    /// <summary>
    /// Texts of the reply converters' errors.
    /// </summary>
    internal static class Res
    {
        internal const string WrongGetLast = "Cannot unmarshal type GetLastMessageUnion";
    }
}
