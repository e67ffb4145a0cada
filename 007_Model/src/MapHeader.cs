namespace Model
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Header for whole Map.
    /// NOTES: THIS STRUCTURE IS DIRECTLY READ FROM FILESTREAM!
    ///        DO NOT ADD ANY MEMBERS/CHANGE LAYOUT EXCEPT OF TreeOffset AND Root.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public class MapHeader
    {
        /// <summary>
        /// Difference of positions in X axis between root and first map
        /// </summary>
        private int mXOffset;

        /// <summary>
        /// Difference of positions in Y axis between root and first map
        /// </summary>
        private int mYOffset;

        /// <summary>
        /// Map Width, AKA East - West Boundary
        /// </summary>
        private uint mWidth;

        /// <summary>
        /// Map Height, AKA North - South Boundary
        /// </summary>
        private uint mHeight;

        #region Calculated (Non-file)
        /// <summary>
        /// Fat - Actual position of Tree of sections start, from beginning of file
        /// </summary>
        private int mTreeOffset;
        #endregion

        /// <summary>
        /// Root section of whole map, is here always, no `IsRoot` member is present
        /// </summary>
        private RootSection mRoot;

        /// <summary>
        /// Difference of positions in X axis between root and first map
        /// </summary>
        public int XOffset
        {
            // Write-only: the value sits in the sequential layout read from the file, and there is
            // no getter here.
            set { this.mXOffset = value; }
        }

        /// <summary>
        /// Difference of positions in Y axis between root and first map
        /// </summary>
        public int YOffset
        {
            set { this.mYOffset = value; }
        }

        /// <summary>
        /// Map Width, AKA East - West Boundary
        /// </summary>
        public uint Width
        {
            set { this.mWidth = value; }
        }

        /// <summary>
        /// Map Height, AKA North - South Boundary
        /// </summary>
        public uint Height
        {
            set { this.mHeight = value; }
        }

        /// <summary>
        /// Calculated after reading rather than stored in the file bytes. With Root, it is the only
        /// member the layout note allows to change.
        /// </summary>
        public int TreeOffset
        {
            get { return this.mTreeOffset; }
            set { this.mTreeOffset = value; }
        }

        /// <summary>
        /// Root section of whole map, is here always, no `IsRoot` member is present
        /// </summary>
        public RootSection Root
        {
            // Root is always present here, which is why sections carry no IsRoot flag.
            get { return this.mRoot; }
            set { this.mRoot = value; }
        }
    }
}
