using System;

namespace SecureResources
{
    /// <summary>
    /// Reads the library's hidden texts by their offset in its string heap. The heap is not part of
    /// this build, so every read fails and says so.
    /// </summary>
    internal static class ResourceDecoder
    {
        internal static string ReadUnicodeString(int offset)
        {
            throw new InvalidOperationException("Hidden text " + offset + " is not in this build.");
        }
    }
}
