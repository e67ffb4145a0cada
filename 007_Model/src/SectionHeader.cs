namespace Model
{
    /// <summary>
    /// Header information for the Tree of Sections. This is read by fstream, don't remove/change layout!
    /// </summary>
    public class SectionHeader
    {
        /// <summary>
        /// Every section starts with a boundary object, never null.
        /// </summary>
        public GeoSquare SectionBoundary = new GeoSquare();
        /// <summary>
        /// Level in tree of sections starts with 0 for the South America and goes 
        /// up to 4 for detailed maps of countries (0-South America, 1-France, 2-Level1, 3-Level2, 4-Level3)
        /// </summary>
        private byte mSectionLevel;
        /// <summary>
        /// Number of sections in this section
        /// </summary>
        private uint mSubSectionCount;
        /// <summary>
        /// Position of subsection data
        /// </summary>
        private int mSubSectionOffset;

        /// <summary>
        /// Sections in this sections (CACHED)
        /// </summary>
        private SectionHeader[] mSubSections;

       /// <summary>
        /// Level in tree of sections starts with 0 for the South America and goes 
        /// up to 4 for detailed maps of countries (0-South America, 1-France, 2-Level1, 3-Level2, 4-Level3)
        /// </summary>
        public byte SectionLevel
        {
            // Write-only: the level is stored but cannot be read back through this class.
            set { this.mSectionLevel = value; }
        }

        /// <summary>
        /// Number of sections in this section
        /// </summary>
        public uint SubSectionCount
        {
            get { return mSubSectionCount; }
            set { mSubSectionCount = value; }
        }

        /// <summary>
        /// Position of subsection data
        /// </summary>
        public int SubSectionOffset
        {
            get { return this.mSubSectionOffset; }
            set { this.mSubSectionOffset = value; }
        }

        /// <summary>
        /// Sections in this section (CACHED)
        /// </summary>
        public SectionHeader[] SubSections
        {
            // Null until children are assigned. SubSectionCount is kept separately and is never
            // compared with this array's length.
            get { return this.mSubSections; }
            set { this.mSubSections = value; }
        }

    }
}
