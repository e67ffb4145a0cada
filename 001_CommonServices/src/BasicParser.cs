namespace CommonServices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading;
    using Model;

    /// <summary>
    ///     The <see cref="BasicParser" /> class can parse the map's data.
    /// </summary>
    internal abstract class BasicParser
    {
        /// <summary>
        ///     Reference to map input stream.
        /// </summary>
        protected readonly Stream Stream;

        /// <summary>
        ///     Country's letters abbreviation.
        /// </summary>
        protected string Country;

        /// <summary>
        ///     Lock object.
        /// </summary>
        private readonly object _readLock = new object();

        /// <summary>
        ///     Initializes a new instance of the <see cref="BasicParser" /> class.
        /// </summary>
        /// <param name="stream">Where data is stored.</param>
        protected BasicParser(Stream stream)
        {
            // The stream is shared by every read and is repositioned on each call, so it is never
            // read except through Seek.
            this.Stream = stream;
        }

        /// <summary>
        ///     Gets country iso string.
        /// </summary>
        /// <returns> The letters of country. </returns>
        public virtual string GetCountryAbbreviation()
        {
            return this.Country;
        }

        /// <summary>
        ///     Reads bytes from input stream.
        /// </summary>
        /// <param name="stream">Data input stream.</param>
        /// <param name="offset">Address beginning at zero.</param>
        /// <param name="count">Quantity of bytes to read.</param>
        /// <returns> The data block. </returns>
        protected byte[] Seek(Stream stream, int offset, int count)
        {
            // Seeking and reading move the shared stream position, so both run under one lock to
            // keep concurrent callers from interleaving.
            lock (this._readLock)
            {
                // Returns null for a negative offset, an empty or negative count, or a range past
                // the end of the stream. Callers treat null as a failed parse, not as an
                // exception.
                if ((offset < 0) || (count <= 0) || (stream.Length - offset < count))
                {
                    return null;
                }

                if (stream.Seek(offset, SeekOrigin.Begin) != offset)
                {
                    return null;
                }

                var bytes = new byte[count];
                // A short read returns null, so a partly filled block is never handed back.
                if (stream.Read(bytes, 0, count) != count)
                {
                    return null;
                }

                return bytes;
            }
        }

        /// <summary>
        ///     Reads 32-bit unsigned data from memory and gives current offset position to end of read block.
        /// </summary>
        /// <param name="bytes">Memory block.</param>
        /// <param name="index">Memory block current offset position.</param>
        /// <returns> The value. </returns>
        protected uint GetUint32(byte[] bytes, ref int index)
        {
            // BitConverter uses the machine byte order. The four-letter tags in this file are
            // compared through the same call, so they match only when the file's order is the
            // machine's order.
            uint value = BitConverter.ToUInt32(bytes, index);
            index += 4;
            return value;
        }

        /// <summary>
        ///     Reads 32-bit signed data from memory and gives current offset position to end of read block.
        /// </summary>
        /// <param name="bytes">Memory block.</param>
        /// <param name="index">Memory block current offset position.</param>
        /// <returns> The value. </returns>
        protected int GetInt32(byte[] bytes, ref int index)
        {
            int value = BitConverter.ToInt32(bytes, index);
            index += 4;
            return value;
        }

        /// <summary>
        ///     Checks that the memory block holds the given quantity of bytes from the offset position.
        /// </summary>
        /// <param name="bytes">Memory block.</param>
        /// <param name="index">Memory block current offset position.</param>
        /// <param name="count">Quantity of bytes to read.</param>
        /// <returns> True if the bytes are inside the block. </returns>
        private static bool HasBytes(byte[] bytes, int index, int count)
        {
            // Checks by subtraction rather than as index + count > length, so a large count cannot
            // overflow the sum.
            return (index >= 0) && (count >= 0) && (bytes.Length - index >= count);
        }

        /// <summary>
        ///     Reads 16-bit unsigned data from memory and gives current offset position to end of read block.
        /// </summary>
        /// <param name="bytes">Memory block.</param>
        /// <param name="index">Memory block current offset position.</param>
        /// <returns> The value. </returns>
        protected ushort GetUint16(byte[] bytes, ref int index)
        {
            ushort value = BitConverter.ToUInt16(bytes, index);
            index += 2;
            return value;
        }

        /// <summary>
        ///     Reads 16-bit signed data from memory and gives current offset position to end of read block.
        /// </summary>
        /// <param name="bytes">Memory block.</param>
        /// <param name="index">Memory block current offset position.</param>
        /// <returns> The value. </returns>
        protected short GetInt16(byte[] bytes, ref int index)
        {
            short value = BitConverter.ToInt16(bytes, index);
            index += 2;
            return value;
        }

        /// <summary>
        ///     Parses map roads section.
        /// </summary>
        /// <param name="section">Roads section parameters.</param>
        /// <returns> if success returns true and road section valid. </returns>
        public bool ParseRoadsSectionData(RoadsSection section)
        {
            // A section without subsections has nothing to decode and reports failure.
            if ((section == null) || (section.SubSectionCount == 0))
            {
                return false;
            }

            // Roads are decoded only once per section. A later call returns true straight away and
            // does not re-read the stream.
            if (section.Roads.Count == 0)
            {
                section.IsValid = this.ParseRoadsSection(section);
                // An empty result counts as failure even when the parse itself succeeded.
                if (section.Roads.Count == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     Parses map national road section header TCER.
        /// </summary>
        /// <param name="section">Roads section parameters.</param>
        /// <returns> if success returns true and roads in section valid. </returns>
        protected bool ParseRoadsSection(RoadsSection section)
        {
            // Read TCER header
            var buffer = this.Seek(this.Stream, section.SubSectionOffset, 9);
            if (buffer == null)
            {
                return false;
            }

            var index = 0;

            // Check TCER header
            var tcer_tag = new[] { (byte)'T', (byte)'C', (byte)'E', (byte)'R' };
            // The tag is built from its letters in file order, so the comparison works on the same
            // byte layout as the read.
            var n_tcer = BitConverter.ToUInt32(tcer_tag, 0);
            var n_hdr = this.GetUint32(buffer, ref index);
            if (n_hdr != n_tcer)
            {
                return false;
            }

            // Get base geo coordinates subsections count
            var baseCount = buffer[index++];

            // Read start geo coordinates subsections headers
            var subSectOffset = this.GetInt32(buffer, ref index);

            // Get start geo coordinates section
            buffer = this.Seek(this.Stream, subSectOffset, baseCount * 12); // check boundary
            if (buffer == null)
            {
                return false;
            }

            index = 0;

            // Read base geo coordinates subsections headers
            var baseOffsets = new int[baseCount];
            var baseLengths = new int[baseCount];
            for (var i = 0; i < baseCount; i++)
            {
                // The store level is skipped and never used.
                index += 4; // 4 - just store level

                baseOffsets[i] = this.GetInt32(buffer, ref index);
                baseLengths[i] = this.GetInt32(buffer, ref index);
            }

            // Read HEOR subsections headers
            var heor_tag = new[] { (byte)'H', (byte)'E', (byte)'O', (byte)'R' };
            var n_heor = BitConverter.ToUInt32(heor_tag, 0);

            // Get all base geo coordinates subsection
            for (var x = 0; x < baseCount; x++)
            {
                // Get base geo coordinates block
                var blockLength = baseLengths[x] - baseOffsets[x];
                // The second header value is an end address, not a length. A block from 1000 to
                // 1300 is 300 bytes. An end before the start gives a negative count, and Seek
                // returns null for it.
                buffer = this.Seek(this.Stream, baseOffsets[x], blockLength); // check boundary
                if (buffer == null)
                {
                    return false;
                }

                index = 0;

                // 20 bytes cover the fixed block header: tag, road count, base longitude, base
                // latitude and restriction offset.
                if (!HasBytes(buffer, index, 20))
                {
                    return false;
                }

                // Check HEOR header
                n_hdr = this.GetUint32(buffer, ref index);
                if (n_hdr != n_heor)
                {
                    return false;
                }

                // Get roads count in block
                var roadsCount = this.GetUint32(buffer, ref index);

                // Block base longitude
                var longitudeFrom = this.GetUint32(buffer, ref index);

                // Block base latitude
                var latitudeFrom = this.GetInt32(buffer, ref index);

                // Block restriction sections offset
                var restrictionOffset = this.GetInt32(buffer, ref index);

                var roadIdsWithRestrictions = new List<RoadId>();

                // Get all roads in block
                for (uint roadIndex = 0; roadIndex < roadsCount; roadIndex++)
                {
                    if (!HasBytes(buffer, index, 12))
                    {
                        return false;
                    }

                    // The road identity is the road's absolute file offset: the block start plus
                    // its position inside the block.
                    var roadOffset = (uint)(baseOffsets[x] + index);

                    var geoFrom = this.GetInt32(buffer, ref index);
                    var geoTo = this.GetInt32(buffer, ref index);

                    var flags = this.GetUint32(buffer, ref index);
                    // The flag bits are laid out as follows. Bits 0-4 hold the class, bit 6 the
                    // point delta width, bit 7 the count width, bits 8-9 the direction, bits 10-11
                    // the restriction marker and bits 12-14 the breadth.
                    var bSinglePoint = 0 < (flags & 64);
                    var bMediumPoint = 0 < (flags & 128);
                    var nDirection = (RoadGeometry.DirectionEnum)((flags & 768) >> 8);
                    var nRestrictions = 0 < (flags & 3072);
                    var nBreadth = (byte)((flags & 28672) >> 12);

                    uint pointsCount;
                    if (!HasBytes(buffer, index, bMediumPoint ? 2 : 1))
                    {
                        return false;
                    }

                    if (bMediumPoint)
                    {
                        pointsCount = this.GetUint16(buffer, ref index);
                    }
                    else
                    {
                        pointsCount = buffer[index++];
                    }

                    // The file stores one less than the point count. A stored 0 means a road with
                    // one point, and a one-byte count allows up to 256 points.
                    pointsCount++;

                    var nClass = (byte)(flags & 31);
                    // Stored classes 0-26 scale by 5, giving 0-130. Classes 27-31 go on in steps
                    // of 10, so 27 becomes 140 and 31 becomes 180.
                    if (nClass < 27)
                    {
                        nClass = (byte)(nClass*5);
                    }
                    else
                    {
                        nClass = (byte)(((nClass - 26)*10) + 130);
                    }

                    // Each point after the first needs two deltas: one byte each (2 bytes per
                    // point) or two bytes each (4 bytes per point).
                    if (!HasBytes(buffer, index, (int)((pointsCount - 1) * (bSinglePoint ? 4u : 2u))))
                    {
                        return false;
                    }

                    var points = new GeoPosition[pointsCount];
                    // The first point is absolute and comes from geoTo and geoFrom. Every later
                    // point is a signed delta from the point before it.
                    points[0] = new GeoPosition(geoTo, geoFrom);
                    for (uint pointIndex = 1; pointIndex < pointsCount; pointIndex++)
                    {
                        if (!bSinglePoint)
                        {
                            // The cast to sbyte keeps deltas in the range -128..127, so bytes
                            // above 127 move the point backwards.
                            var longitude = points[pointIndex - 1].Longitude + (sbyte)buffer[index++];
                            var latitude = points[pointIndex - 1].Latitude + (sbyte)buffer[index++];
                            points[pointIndex] = new GeoPosition(latitude, longitude);
                        }
                        else
                        {
                            var longitude = points[pointIndex - 1].Longitude + this.GetInt16(buffer, ref index);
                            var latitude = points[pointIndex - 1].Latitude + this.GetInt16(buffer, ref index);
                            points[pointIndex] = new GeoPosition(latitude, longitude);
                        }
                    }

                    var roadGeometryData = new RoadGeometry(
                        new RoadId(section.SectionId, roadOffset),
                        this.GetCountryAbbreviation(),
                        nBreadth,
                        nClass,
                        nDirection,
                        points);

                    section.Roads.Add(roadGeometryData);

                    // Restriction pointers follow all roads of the block in the same order as the
                    // flagged roads, so they are read only after the road loop ends.
                    if (nRestrictions)
                    {
                        roadIdsWithRestrictions.Add(roadGeometryData.RoadId);
                    }
                }

                // Make section roads restrictions
                foreach (var roadId in roadIdsWithRestrictions)
                {
                    var roadData = section.Roads.Find(geo => geo.RoadId.RoadSectionId == roadId.RoadSectionId);
                    if (roadData == null)
                    {
                        throw new Exception("Section header corrupter!");
                    }

                    // Each flagged road needs one 4-byte pointer to its restriction list.
                    if (!HasBytes(buffer, index, 4))
                    {
                        return false;
                    }

                    var offsetTimeDomain = this.GetInt32(buffer, ref index);
                    roadData.Restrictions = this.ParseRestrictions(offsetTimeDomain);

                    foreach (var restrictionInTime in roadData.Restrictions)
                    {
                        // A time domain offset is decoded only once per section and shared by
                        // every restriction that points to it.
                        if (!section.HasTimeDomain(restrictionInTime.TimeDomainOffset))
                        {
                            var timeDomain = this.GetTimeDomain(restrictionInTime.TimeDomainOffset);

                            section.AddTimeDomain(restrictionInTime.TimeDomainOffset, timeDomain);

                            RestrictionsManager.AddRestrictions(timeDomain);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        ///     Parses map roads restrictions section.
        /// </summary>
        /// <param name="offset">Map restrictions section offset address.</param>
        /// <returns> if success returns list of road restrictions. </returns>
        private List<RestrictionInTime> ParseRestrictions(int offset)
        {
            var list = new List<RestrictionInTime>();

            // The list is a run of 4-byte offsets that ends at a zero entry or at the end of the
            // stream. An empty list is returned when the first entry is zero.
            while (true)
            {
                var bytes = this.Seek(this.Stream, offset, 4); // check boundary
                if (bytes == null)
                {
                    break;
                }

                // Each entry is kept as a time domain offset, which is resolved later by
                // GetTimeDomain.
                var restrictionOffset = BitConverter.ToInt32(bytes, 0);

                // Boundary
                if (restrictionOffset == 0)
                {
                    break;
                }

                list.Add(new RestrictionInTime(restrictionOffset));

                // Next
                offset += 4;
            }

            return list;
        }

        /// <summary>
        ///     Gets time domain from memory.
        /// </summary>
        /// <param name="offset">Memory offset address.</param>
        /// <returns> if success returns time domain any else null. </returns>
        private string GetTimeDomain(int offset)
        {
            try
            {
                // The text has a one-byte length prefix, so it is at most 255 bytes.
                var bytes = this.Seek(this.Stream, offset, 1);
                var length = bytes[0];
                offset++;

                // A zero length, or text past the end of the stream, makes Seek return null. The
                // resulting exception is caught and the method returns null.
                bytes = this.Seek(this.Stream, offset, length);
                return Encoding.UTF8.GetString(bytes, 0, length);
            }
            catch
            {
                return null;
            }
        }
    }
}
