using System;
using System.IO;

namespace A
{
    /// <summary>
    /// Decryptor of Model's string table.
    /// </summary>
    internal static class QD
    {
        internal static byte[] Z(int key, Stream stream)
        {
            throw new NotSupportedException("The string table is encrypted and this source holds no decoder.");
        }
    }
}
