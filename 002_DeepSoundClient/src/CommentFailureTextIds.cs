namespace DeepSoundClient
{
    /// <summary>
    /// Ids of hidden texts that the comment calls read through PlStorageHelper.Util.Get when they
    /// fail. The ids came with the hidden texts and are not in this build either, so none is
    /// assigned.
    /// </summary>
    internal static class CommentFailureTextIds
    {
        internal static readonly int boundary, boundary2, boundary20, boundary21;
        internal static readonly int x, x5;
        internal static readonly int adjust1, adjust8, adjust9, adjust10;
    }
}
