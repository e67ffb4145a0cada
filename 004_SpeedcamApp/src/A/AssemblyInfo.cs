using System;

namespace A
{
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str) { }
    }

    internal class StringTable
    {
        internal static Byte[] Data = null;
        static StringTable()
        {
            if (StringTable.Data == null)
            {
                string str = "U3BlZWRjYW1BcHAk";
                byte[] bytes = System.Convert.FromBase64String(str);
                str = System.Text.ASCIIEncoding.UTF8.GetString(bytes, 0, bytes.Length);

                System.IO.Stream sm = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(str);
                StringTable.Data = MF.I(97L, sm);
            }
        }

        /// <summary>Returns Unicode Decrypted Strings</summary>
        /// <param name="offset">Offset Address of String from start of Memory Map</param>
        /// <returns>Unicode Decrypted String</returns>
        internal static string Get(int offset)
        {
            int length = 0;
            if ((StringTable.Data[offset] & (0x80)) == 0x00) { length = StringTable.Data[offset]; offset++; }
            else if ((StringTable.Data[offset] & (0x40)) == 0x00)
            {
                length = ((StringTable.Data[offset] & ~(0x80)) << 8);
                length = (length | StringTable.Data[offset + 1]); offset += 2;
            }
            else
            {
                length = ((StringTable.Data[offset] & ~(0xC0)) << 24);
                length = (length | StringTable.Data[offset + 1] << 16);
                length = (length | StringTable.Data[offset + 2] << 8);
                length = (length | StringTable.Data[offset + 3]);
                offset += 4;
            }

            if (length < 1) return String.Empty;

            String text = System.Text.UnicodeEncoding.Unicode.GetString(StringTable.Data, offset, length);
            return text;
        }
    }
};
