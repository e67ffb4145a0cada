namespace Model
{
    public class CountrySection : SectionHeader
    {
        #region Additional Non-file stuff
        /// <summary>
        /// Array of values in UTF16 Little Endian, NOT CONVERTED to System.String from System.Memory and is not null-terminated.
        /// </summary>
        private byte[] mIso;
        #endregion

        public byte[] Iso
        {
            // Returns the stored array itself. Decode it as UTF-16 little endian; there is no
            // terminator.
            get { return this.mIso; }
            set { this.mIso = value; }
        }

        /// <summary>
        /// Gets `FileStructSize` of thir members including base classes!
        /// </summary>
        public static int GetFileStructSize()
        {
            // Fixed on-file size, inherited members included.
            return 27;
        }
    }
}
