/*
 * Loads a byte buffer once from an embedded manifest resource, then reads length-prefixed UTF-16
 * strings out of it by byte offset and returns interned copies.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace A
{
    internal class StringTable
    {
        /// <summary>
        /// Resource buffer, decrypted.
        /// </summary>
        internal static readonly byte[] Data;

        /// <summary>
        /// Static constructor initializes and decrypts resource buffer.
        /// </summary>
        static StringTable()
        {
            if (Data == null)
            {
                // The resource name is kept base64-encoded and is turned into a UTF-8 string
                // before the lookup.
                string strResource = "TW9kZWwk";
                byte[] barr = Convert.FromBase64String(strResource);
                strResource = Encoding.UTF8.GetString(barr, 0, barr.Length);

                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(strResource);
                Data = QD.Z(0x61, stream);
            }
        }

        /// <summary>
        /// Read array of UTF16 binary data as (managed) string.
        /// </summary>
        /// <param name="index">Position to index resource buffer</param>
        /// <returns>String from UTF16.</returns>
        internal static string GetString(int index)
        {
            int len = 0;
            // The top bits of the first byte pick the prefix width: 0xxxxxxx holds a 7-bit length
            // in one byte, 10xxxxxx a 14-bit length over two bytes, and 11xxxxxx a 30-bit length
            // over four bytes.
            if ((Data[index] & 0x80) == 0)
            {
                len = Data[index];
                index++;
            }
            else if ((Data[index] & 0x40) == 0)
            {
                // Example: bytes 0x81 0x02 give (0x01 << 8) | 0x02 = 258 bytes, which are read as
                // 129 UTF-16 characters.
                len = (Data[index] & ~0x80) << 8;
                len |= Data[index + 1];
                index = index + 2;
            }
            else
            {
                len = (Data[index] & ~0xC0) << 24;
                len |= Data[index + 1] << 16;
                len |= Data[index + 2] << 8;
                len |= Data[index + 3];
                index = index + 4;
            }

            // The length counts bytes, not characters, and a zero length returns the empty string.
            if (len < 1)
                return string.Empty;

            string str = Encoding.Unicode.GetString(Data, index, len);
            // Interning makes repeated reads of the same text return one shared instance.
            return string.Intern(str);
        }

    }
}
