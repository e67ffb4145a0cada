/*
 * Opens one map parser per supplied stream and keeps only those that both initialize and validate,
 * keyed by a reader id. IsSpeedLimitFromMbTiles takes that id from a road section's id to find the
 * parser for the section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.IO;

using A;
using Contracts;
using Utils;
using Model;

namespace CommonServices
{
    internal class RoadSpeedLimitProvider
    {
        /// <summary>
        /// Static, so ids keep increasing across every provider built in the process.
        /// </summary>
        private static short nextReaderId;
        private readonly ILoggingService loggingService;
        private readonly IDictionary<uint, WorldMapParser> readers = new Dictionary<uint, WorldMapParser>();

        public RoadSpeedLimitProvider(IList<Stream> streams, ILoggingService loggingService)
        {
            this.loggingService = loggingService;
            foreach (var stream in streams)
            {
                // Ids start at 0x10000, so the first stream ever read gets 65536, the next gets
                // 65537, and so on. Streams that fail either check are dropped without logging.
                int baseId = 0x10000;
                short readerIndex = RoadSpeedLimitProvider.nextReaderId;
                RoadSpeedLimitProvider.nextReaderId = (short)(readerIndex + 1);
                uint readerId = (uint)(baseId + readerIndex);

                WorldMapParser rg = new WorldMapParser(stream, readerId);
                if (rg.InitializeContent())
                {
                    if (rg.IsValid())
                    {
                        readers.Add(rg.ReaderId, rg);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the SpeedLimit of the given RoadsSection came from an MBTiles file.
        /// </summary>
        /// <param name="roadsSection">RoadSection</param>
        /// <returns></returns>
        public bool IsSpeedLimitFromMbTiles(RoadsSection roadsSection)
        {
            if (!(roadsSection is OfflineRoadsSection))
            {
                return false;
            }
            WorldMapParser rg;
            // The digits after the first three characters are read as a 64-bit number whose upper
            // 32 bits are the reader id; for example, 65536 shifted left by 32 gives key 65536.
            // Non-numeric text makes Convert throw.
            ulong num = Convert.ToUInt64(roadsSection.SectionId.Substring(3));
            uint key = (uint)(num >> 32);
            if (!this.readers.TryGetValue(key, out rg))
            {
                return false;
            }
            return rg.ParseRoadsSectionData(roadsSection);
        }
    }
}
