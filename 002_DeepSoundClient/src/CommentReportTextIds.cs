namespace DeepSoundClient
{
    /// <summary>
    /// Ids of hidden texts that the comment report call reads through PlStorageHelper.Util.Get.
    /// The ids came with the hidden texts and are not in this build either, so none is assigned.
    /// </summary>
    internal static class CommentReportTextIds
    {
        internal static readonly int adjust12, adjust13, adjust14, adjust15;
        internal static readonly int AdjustForigner, AdjustForigner2, AdjustForigner3, AdjustForigner4, AdjustForigner5, AdjustForigner6, AdjustForigner7, AdjustForigner8;
    }
}
