using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CommonServices;
using Model;
using Xunit;

namespace Tests.Common
{
    public class RoadMapTests
    {
        /// <summary>
        /// Stored after road 2's restriction with a one-byte length prefix, at at + 87.
        /// </summary>
        private const string Domain = "[(h7){h2}]";

        /// <summary>
        /// A roads section (TCER) that starts at offset <paramref name="at"/> of its stream: one block (HEOR)
        /// of two roads. Road 1: limit class 10 (50), breadth 2, closed in the negative direction, three points
        /// by one-byte deltas. Road 2: class 28 (150), two points by two-byte deltas, one timed limit of 100.
        /// </summary>
        private static byte[] RoadsSection(int at)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // Offsets are absolute in the stream, which is why every one adds at. at + 9 is just
            // past the tag, byte and int (4 + 1 + 4).
            w.Write(Encoding.ASCII.GetBytes("TCER")); w.Write((byte)1); w.Write(at + 9);
            w.Write(0); w.Write(at + 21); w.Write(at + 79);                       // level, block start, block end
            w.Write(Encoding.ASCII.GetBytes("HEOR")); w.Write(2u); w.Write(0u); w.Write(0); w.Write(0);
            w.Write(1442000); w.Write(5008000); w.Write(10u | 2u << 12 | 1u << 8); w.Write((byte)2);
            // Signed byte deltas as (longitude, latitude) pairs: +10, +5, then -3, +1.
            w.Write(new byte[] { 10, 5, 0xFD, 1 });
            w.Write(1443000); w.Write(5009000); w.Write(28u | 64u | 1024u); w.Write((byte)1);
            // Two-byte deltas, +300 longitude and -200 latitude, give (5008800, 1443300).
            w.Write((short)300); w.Write((short)-200);
            w.Write(at + 79);                                                     // road 2's restriction list
            // Bits 28 and up hold 7, bits 22 to 27 hold code 20, and the low bits hold the
            // domain's offset. Code 20 reads back as the limit 100.
            w.Write(7 << 28 | 20 << 22 | (at + 87)); w.Write(0);                  // speed code 20 during the domain
            w.Write((byte)Domain.Length); w.Write(Encoding.ASCII.GetBytes(Domain));
            return ms.ToArray();
        }

        /// <summary>A world map: header, tree root and one country (CZE), then the roads section at 437.</summary>
        private static byte[] WorldMap(string version = "009v")
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // "009v" is accepted. BrokenMapsAreRefused shows that "008v" is refused.
            w.Write(Encoding.ASCII.GetBytes("0MYS")); w.Write(Encoding.ASCII.GetBytes(version));
            w.Write(new byte[340]);
            w.Write(0); w.Write(0); w.Write(100u); w.Write(100u); w.Write(0); w.Write(new byte[8]);
            w.Write(Encoding.ASCII.GetBytes("2VEL")); w.Write(0); w.Write(388);   // tree at 388
            w.Write((byte)1); w.Write(1u); w.Write(1200000); w.Write(5100000); w.Write(1900000); w.Write(4800000);
            // Byte count: 8 + 340 + 28 + 12 = 388 for the tree, then 21 + 12 + 16 bytes bring the
            // roads to 437.
            w.Write((byte)2); w.Write(Encoding.ASCII.GetBytes("CZE")); w.Write(1u); w.Write(437);
            w.Write(1200000); w.Write(5100000); w.Write(1900000); w.Write(4800000);
            w.Write(RoadsSection(437));
            return ms.ToArray();
        }

        private static void AssertRoads(RoadsSection section, string iso, int start)
        {
            Assert.Equal(2, section.Roads.Count);
            var first = section.Roads[0];
            Assert.Equal(section.SectionId, first.RoadId.SectionId);
            // The road id is the absolute offset of its record: 21 + 20 bytes of block header =
            // start + 41.
            Assert.Equal((uint)(start + 41), first.RoadId.RoadSectionId);
            Assert.Equal(iso, first.MapIso);
            Assert.Equal(50, first.SpeedLimit);
            Assert.Equal(2, first.RoadClass);
            Assert.Equal(RoadGeometry.DirectionEnum.ClosedNegDir, first.DefDirection);
            Assert.Equal(new[] { new GeoPosition(5008000, 1442000), new GeoPosition(5008005, 1442010), new GeoPosition(5008006, 1442007) }, first.RoadPoints);
            Assert.False(first.HasTimedRestrictions());

            var second = section.Roads[1];
            Assert.Equal(150, second.SpeedLimit);
            Assert.Equal(new[] { new GeoPosition(5009000, 1443000), new GeoPosition(5008800, 1443300) }, second.RoadPoints);
            var restriction = Assert.Single(second.Restrictions);
            Assert.Equal(RestrictionInTime.RestrictionType.Speed, restriction.Type);
            Assert.Equal(100, restriction.Value);
            Assert.Equal(Domain, section.GetTimeDomain(restriction.TimeDomainOffset));
        }

        [Fact]
        public void OfflineMapSectionIsReadThroughItsReader()
        {
            var provider = new RoadSpeedLimitProvider(new List<Stream> { new MemoryStream(WorldMap("008v")), new MemoryStream(WorldMap()) }, new FakeLog());
            // The reader ids come from a process-wide counter; the provider keeps only the valid map.
            var readers = (IDictionary)typeof(RoadSpeedLimitProvider).GetField("readers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(provider);
            var readerId = (uint)Assert.Single(readers.Keys.Cast<uint>());
            // The reader id fills the high 32 bits and the section offset 437 the low 32, after
            // the "OFF" prefix.
            var section = new OfflineRoadsSection("OFF" + ((ulong)readerId << 32 | 437), "CZE") { SubSectionCount = 1, SubSectionOffset = 437 };

            Assert.True(provider.IsSpeedLimitFromMbTiles(section));

            AssertRoads(section, "CZE", 437);
            Assert.True(section.IsValid);
            // A reader id the provider does not hold gives false.
            Assert.False(provider.IsSpeedLimitFromMbTiles(new OfflineRoadsSection("OFF" + ((ulong)(readerId + 99) << 32), "CZE") { SubSectionCount = 1, SubSectionOffset = 437 }));
        }

        [Fact]
        public void NationalSquareIsReadFromOffsetZero()
        {
            var section = new OnlineRoadsSection("sq1", "AUT", 4800000, 5100000, 1200000, 1900000);

            Assert.True(new NationalMapParser(new MemoryStream(RoadsSection(0)), "AUT").ParseRoadsSectionData(section));

            AssertRoads(section, "AUT", 0);
        }

        [Fact]
        public void BrokenMapsAreRefused()
        {
            var world = new WorldMapParser(new MemoryStream(WorldMap("008v")), 1);
            Assert.False(world.InitializeContent());
            Assert.False(world.IsValid());

            var badTag = RoadsSection(0);
            // Breaks the "TCER" tag.
            badTag[0] = (byte)'X';
            var section = new OnlineRoadsSection("sq1", "AUT", 0, 1, 0, 1);
            Assert.False(new NationalMapParser(new MemoryStream(badTag), "AUT").ParseRoadsSectionData(section));
            Assert.False(section.IsValid);

            // The block end is at 79, past these 70 bytes.
            var cut = RoadsSection(0).Take(70).ToArray();   // the block ends past the stream
            Assert.False(new NationalMapParser(new MemoryStream(cut), "AUT").ParseRoadsSectionData(new OnlineRoadsSection("sq1", "AUT", 0, 1, 0, 1)));
        }
    }
}
