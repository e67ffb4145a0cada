namespace CommonServices
{
    using System.IO;

    /// <summary>
    ///     The <see cref="NationalMapParser" /> class is specialized for parse national maps.
    /// </summary>
    internal class NationalMapParser : BasicParser
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="NationalMapParser" /> class.
        /// </summary>
        /// <param name="stream">Where data is stored (national map section).</param>
        /// <param name="isoString">Covered country abbreviation (iso).</param>
        public NationalMapParser(Stream stream, string isoString)
            : base(stream)
        {
            // The national parser takes its country letters from the caller instead of reading
            // them from a map tree.
            this.Country = isoString;
        }
    }
}
