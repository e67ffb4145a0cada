using System;
using System.IO;

namespace A
{
    /// <summary>
    /// Decryptor of the app's string table.
    /// </summary>
    internal static class MF
    {
        internal static byte[] I(long key, Stream stream)
        {
            throw new NotSupportedException("The string table is encrypted and this source holds no decoder.");
        }
    }
}
