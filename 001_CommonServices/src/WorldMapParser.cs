/*
 * Reads the world map's header and country tree from a stream and exposes the concatenated country
 * codes. InitializeContent must run first: GetMapHeader reads the whole stream, checks three
 * four-byte tags and stores the geometry and tree offset in _header. GetMapTreeRoot then uses that
 * offset to read the level-1 root record and the level-2 country records into _header.Root.
 * IsValid and GetCountryAbbreviation depend on this state, and the inherited road parsing stamps
 * every road with the code string built here.
 */
namespace CommonServices
{
    using System;
    using System.IO;
    using Model;

    /// <summary>
    ///     The <see cref="WorldMapParser" /> class is specialized for parse world map data.
    /// </summary>
    internal class WorldMapParser : BasicParser
    {
        /// <summary>
        ///     Map header.
        /// </summary>
        private MapHeader _header;

        /// <summary>
        ///     The reader identity.
        /// </summary>
        private uint _readerId;
        
        /// <summary>
        ///     Initializes a new instance of the <see cref="WorldMapParser" /> class.
        /// </summary>
        /// <param name="stream">Where data is stored.</param>
        /// <param name="readerId">The reader identifier.</param>
        public WorldMapParser(Stream stream, uint readerId)
            : base(stream)
        {
            // The identifier only labels this parser. Parsing never reads it.
            this.ReaderId = readerId;
        }

        /// <summary>
        ///     Gets this map input stream identifier.
        /// </summary>
        public uint ReaderId
        {
            get
            {
                return this._readerId;
            }
            private set
            {
                this._readerId = value;
            }
        }

        /// <summary>
        ///     Initializes class content.
        /// </summary>
        /// <returns> If initialized returns true. </returns>
        public bool InitializeContent()
        {
            // The tree root is read from the offset the header stores, so the order of these two
            // calls cannot be swapped.
            if (!this.GetMapHeader())
            {
                return false;
            }

            if (!this.GetMapTreeRoot())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Returns true if class is valid.
        /// </summary>
        /// <returns> If initialized returns true. </returns>
        public bool IsValid()
        {
            // This is true once GetMapHeader has succeeded, even if reading the tree root later
            // failed.
            return ((this.Stream != null) && (this._header != null));
        }

        /// <summary>
        ///     Gets map identifier.
        /// </summary>
        /// <returns> The letters of country. </returns>
        public override string GetCountryAbbreviation()
        {
            // This overrides the value that BasicParser.ParseRoadsSection passes to each
            // RoadGeometry.
            if (!this.IsValid())
            {
                return null;
            }

            // The result is cached after the first build. If there are no country subsections,
            // Country stays null and the loop runs again on every call.
            if (this.Country != null)
            {
                return this.Country;
            }

            // Each country adds its three ISO bytes with no separator, so countries "DEU" and
            // "AUT" give "DEUAUT". This loop needs Root to have been filled by GetMapTreeRoot.
            foreach (SectionHeader root in this._header.Root.SubSections)
            {
                var country = (CountrySection)root;
                string isoString = System.Text.Encoding.UTF8.GetString(country.Iso, 0, 3);
                this.Country += isoString;
            }

            return this.Country;
        }

        /// <summary>
        ///     Gets map header and compare map identity checksum.
        /// </summary>
        /// <returns> If success returns true. </returns>
        private bool GetMapHeader()
        {
            if (this.Stream == null)
            {
                return false;
            }

            // The header is parsed only once, so calling InitializeContent a second time returns
            // false.
            if (this._header != null)
            {
                return false;
            }

            // The whole stream is loaded into one buffer. An empty stream makes Seek return null.
            var buffer = this.Seek(this.Stream, 0, (int)this.Stream.Length);
            if (buffer == null)
            {
                return false;
            }

            var index = 0;

            // The tag bytes go through the same BitConverter call as the value read from the
            // buffer, so the two match exactly when the file holds these four bytes in this order.
            var mapTag = new[] { (byte)'0', (byte)'M', (byte)'Y', (byte)'S' };
            uint mapId = BitConverter.ToUInt32(mapTag, 0);

            var ncid = this.GetUint32(buffer, ref index);
            if (ncid != mapId)
            {
                return false;
            }

            var version = new[] { (byte)'0', (byte)'0', (byte)'9', (byte)'v' };
            uint readId = BitConverter.ToUInt32(version, 0);

            var rncid = this.GetUint32(buffer, ref index);
            if (rncid != readId)
            {
                return false;
            }

            // These bytes are skipped without being kept: 4 + 4 + 81 + 256 + 3 puts offsetX at
            // byte 348.
            index += 81; // Map info
            index += 256; // Map logo 

            index += 3; // VE

            var offsetX = this.GetInt32(buffer, ref index);
            var offsetY = this.GetInt32(buffer, ref index);

            var width = this.GetUint32(buffer, ref index);
            var height = this.GetUint32(buffer, ref index);

            var treeoffset = this.GetInt32(buffer, ref index);

            index += 8; // TS:...

            var vel2Tag = new[] { (byte)'2', (byte)'V', (byte)'E', (byte)'L' };
            uint vel2Id = BitConverter.ToUInt32(vel2Tag, 0);

            // A third tag must follow the eight skipped bytes, or the header is rejected.
            var ncid2 = this.GetUint32(buffer, ref index);
            if (ncid2 != vel2Id)
            {
                return false;
            }

            index += 4; // glue count
            // This value, read after the glue count, becomes TreeOffset, where GetMapTreeRoot
            // seeks.
            var treeRootOffset = this.GetInt32(buffer, ref index);

            this._header = new MapHeader
                               {
                                   XOffset = offsetX,
                                   YOffset = offsetY,
                                   Width = width,
                                   Height = height,
                                   TreeOffset = treeRootOffset
                               };

            // The object was just created, so the result is true whenever this line is reached.
            return (this._header != null);
        }

        /// <summary>
        ///     Gets pieces of map (Iso country).
        /// </summary>
        /// <returns> If success returns true. </returns>
        private bool GetMapTreeRoot()
        {
            if (this._header == null)
            {
                return false;
            }

            // The extra byte is the level marker that comes before the root record.
            var buffer = this.Seek(
                this.Stream, this._header.TreeOffset, RootSection.GetFileStructSize() + 1);
            if (buffer == null)
            {
                return false;
            }

            var index = 0;

            // Level markers are fixed: 1 for the root and 2 for the country list. Any other value
            // rejects the tree.
            byte levelskip = buffer[index++];
            if (levelskip != 1)
            {
                return false;
            }

            this._header.Root = new RootSection
                                    {
                                        SectionLevel = levelskip,
                                        SubSectionCount = this.GetUint32(buffer, ref index)
                                    };
            this._header.Root.SectionBoundary.LongitudeFrom = this.GetInt32(buffer, ref index);
            this._header.Root.SectionBoundary.LatitudeTo = this.GetInt32(buffer, ref index);
            this._header.Root.SectionBoundary.LongitudeTo = this.GetInt32(buffer, ref index);
            this._header.Root.SectionBoundary.LatitudeFrom = this.GetInt32(buffer, ref index);
            // Country records start right after the root record. For example, a TreeOffset of 1000
            // and a struct size of 20 give 1021.
            this._header.Root.SubSectionOffset = this._header.TreeOffset + RootSection.GetFileStructSize() + 1;

            // Multiplying in long stops a large uint count from overflowing before the check. The
            // +1 counts the level byte that comes before the country records.
            long countryBytes = (long)this._header.Root.SubSectionCount * CountrySection.GetFileStructSize() + 1;
            if (countryBytes > int.MaxValue)
            {
                return false;
            }

            buffer = this.Seek(
                 this.Stream, this._header.Root.SubSectionOffset, (int)countryBytes);
            if (buffer == null)
            {
                return false;
            }

            index = 0;
            levelskip = buffer[index++];
            if (levelskip != 2)
            {
                return false;
            }

            // The array is sized from the stored count, and each pass reads 27 bytes: 3 ISO bytes,
            // two 4-byte fields and four 4-byte bounds.
            this._header.Root.SubSections = new CountrySection[this._header.Root.SubSectionCount];
            for (int i = 0; i < this._header.Root.SubSectionCount; i++)
            {
                this._header.Root.SubSections[i] = new CountrySection();

                var subSectionData = this._header.Root.SubSections[i] as CountrySection;
                if (subSectionData == null)
                {
                    return false;
                }

                subSectionData.SectionLevel = levelskip;
                subSectionData.Iso = new byte[3];
                Array.Copy(buffer, index, subSectionData.Iso, 0, 3);
                index += 3;

                subSectionData.SubSectionCount = this.GetUint32(buffer, ref index);
                // This offset points to the country's own subsection data, which the roads parsing
                // later seeks to.
                subSectionData.SubSectionOffset = this.GetInt32(buffer, ref index);

                subSectionData.SectionBoundary.LongitudeFrom = this.GetInt32(buffer, ref index);
                subSectionData.SectionBoundary.LatitudeTo = this.GetInt32(buffer, ref index);
                subSectionData.SectionBoundary.LongitudeTo = this.GetInt32(buffer, ref index);
                subSectionData.SectionBoundary.LatitudeFrom = this.GetInt32(buffer, ref index);
            }

            return true;
        }
    }
}
