using System;
using System.IO;
using System.Linq;
using Model;
using Utils;
using Xunit;

namespace Tests.Core
{
    public class TripLogPointTests
    {
        [Fact]
        public void PointWrittenReadsBack()
        {
            var point = new TripLogPoint
            {
                Time = new DateTime(2026, 5, 1, 8, 30, 15, DateTimeKind.Utc),
                Location = new GpsLocation { Lat = 50.087451, Lon = 14.420671, Speed = 52.3f },
                IsSignificantTurn = true
            };
            var plain = new TripLogPoint { Time = point.Time.AddSeconds(5), Location = new GpsLocation { Lat = 50.1, Lon = 14.5, Speed = 1f } };

            // The two strings are joined with nothing between them, so each record must carry its
            // own terminator.
            var read = TripLogPoint.PointsFromString(point.ToString() + plain.ToString()).ToList();

            Assert.Equal(2, read.Count);
            // The time may be read back in local kind, so it is compared in UTC.
            Assert.Equal(point.Time, read[0].Time.ToUniversalTime());
            // Six decimal places must survive the round trip.
            Assert.Equal(50.087451, read[0].Location.Lat, 6);
            Assert.Equal(14.420671, read[0].Location.Lon, 6);
            Assert.Equal(52.3f, read[0].Location.Speed, 3);
            Assert.True(read[0].IsSignificantTurn);
            // A speed of 1 (written as ",10") is not taken for a turn marker.
            Assert.False(read[1].IsSignificantTurn);
            Assert.Equal(1f, read[1].Location.Speed, 3);
        }

        [Fact]
        public void PointWithoutCoordinatesIsRefused()
        {
            // A time with only one coordinate is rejected rather than read with a default
            // longitude.
            Assert.Throws<FormatException>(() => TripLogPoint.FromString("1700000000,50.1"));
        }

        [Fact]
        public void EachPathPartHasTheColorOfItsOwnPoints()
        {
            var speeds = new[] { 5f, 5f, 100f, 100f };
            // Longitudes step by 0.001 so that no two points coincide.
            var points = speeds.Select((speed, i) => new TripLogPoint { Time = new DateTime(2026, 5, 1).AddSeconds(i), Location = new GpsLocation { Lat = 50, Lon = 14 + i / 1000.0, Speed = speed } });

            var parts = TripLogPath.FromPoints(points).Parts;

            // Speeds 5,5,100,100 give two parts, coloured by scale entries 1 and 5.
            Assert.Equal(new[] { TripLogPath.SpeedColorScale[1], TripLogPath.SpeedColorScale[5] }, parts.Select(p => p.Color));
        }
    }

    public class TimeDomainTests
    {
        [Fact]
        public void WorkdayHoursDomain()
        {
            // Monday to Friday (five days from Monday 0:00), intersected with 7:00 to 17:00.
            var domain = TimeDomains.Parse("[[(t2){d5}]*[(h7){h10}]]");

            Assert.True(domain.IsTimeInDomain(new DateTime(2026, 12, 16, 9, 0, 0)));   // Wednesday
            Assert.False(domain.IsTimeInDomain(new DateTime(2026, 12, 16, 18, 0, 0)));
            Assert.False(domain.IsTimeInDomain(new DateTime(2026, 12, 19, 9, 0, 0)));  // Saturday
        }

        [Fact]
        public void NightRangeWrapsPastMidnight()
        {
            // 22:00 plus 8 hours ends at 6:00 the next day, so 2:00 falls inside and 12:00 does
            // not.
            var domain = TimeDomains.Parse("[(h22){h8}]");

            Assert.True(domain.IsTimeInDomain(new DateTime(2026, 12, 16, 23, 30, 0)));
            Assert.True(domain.IsTimeInDomain(new DateTime(2026, 12, 17, 2, 0, 0)));
            Assert.False(domain.IsTimeInDomain(new DateTime(2026, 12, 17, 12, 0, 0)));
        }

        [Fact]
        public void EndTermsCloseTheWindowAfterItsStart()
        {
            // 22:00 to 6:00 runs overnight.
            var night = TimeDomains.Parse("[(h22)(h6)]");
            Assert.True(night.IsTimeInDomain(new DateTime(2026, 12, 16, 23, 30, 0)));
            Assert.False(night.IsTimeInDomain(new DateTime(2026, 12, 16, 12, 0, 0)));
            // The 25th to the 5th runs into the next month.
            Assert.True(TimeDomains.Parse("[(d25)(d5)]").IsTimeInDomain(new DateTime(2026, 12, 28, 12, 0, 0)));
            // The 20th to the next Tuesday (t3), past the month's first week.
            Assert.True(TimeDomains.Parse("[(d20)(t3)]").IsTimeInDomain(new DateTime(2026, 12, 21, 12, 0, 0)));
            // June with no end month runs to the end of the year, not to the next January.
            var fromJune = TimeDomains.Parse("[(M6d1)(d31)]");
            Assert.True(fromJune.IsTimeInDomain(new DateTime(2026, 8, 1)));
            Assert.False(fromJune.IsTimeInDomain(new DateTime(2027, 1, 15)));
        }

        [Fact]
        public void UnionOfSeveralDomains()
        {
            // "+" is a union. 8:00 lies in 7:00+2h, 17:00 lies in 16:00+2h, and 25 December lies
            // in 24 to 27 December. Noon lies in none.
            var domain = TimeDomains.Parse("[(h7){h2}]+[(h16){h2}]+[(M12d24)(M12d27)]");

            Assert.True(domain.IsTimeInDomain(new DateTime(2026, 6, 3, 8, 0, 0)));
            Assert.True(domain.IsTimeInDomain(new DateTime(2026, 6, 3, 17, 0, 0)));
            Assert.True(domain.IsTimeInDomain(new DateTime(2026, 12, 25, 12, 0, 0)));
            Assert.False(domain.IsTimeInDomain(new DateTime(2026, 6, 3, 12, 0, 0)));
        }

        [Fact]
        public void InvalidTextGivesNoDomain()
        {
            // An unclosed bracket, an unknown unit letter and an empty duration each give null
            // instead of throwing.
            Assert.Null(TimeDomains.Parse("[(h7){h2}"));
            Assert.Null(TimeDomains.Parse("[(x7){h2}]"));
            Assert.Null(TimeDomains.Parse("[(h7){}]"));
        }
    }

    public class FcdAndHashTests
    {
        [Fact]
        public void TwoEntitiesGiveTwoFixedRecords()
        {
            var sync = new DateTime(2001, 1, 1, 0, 1, 0, DateTimeKind.Utc);
            var first = new FcdEntity
            {
                SyncDate = sync, SensorDate = sync.AddSeconds(1), LocalDate = sync.AddSeconds(2),
                Latitude = 50.087451, Longitude = 14.420671, Speed = 13.6, Bearing = 359.6, ComputedBearing = 90,
                CountryCode = "CZE", Altitude = 250, HorizontalAccuracy = 5, VerticalAccuracy = 8, ComputedSpeed = 14, Foreground = 1, NetworkType = 2
            };
            var second = new FcdEntity { SyncDate = sync, SensorDate = sync, LocalDate = sync, CountryCode = "AUT", Latitude = -1 };

            var bytes = FcdUtils.SerializeFcdEntities(new[] { first, second });

            // Each record is 40 bytes: three Int32 dates, two Int32 coordinates, two Int16, four
            // chars, five Int16 and two bytes.
            Assert.Equal(2 * 40, bytes.Length);
            var reader = new BinaryReader(new MemoryStream(bytes));
            // Dates are written as seconds from 2001-01-01 00:00 UTC, so 00:01:00 gives 60.
            Assert.Equal(60, reader.ReadInt32());
            Assert.Equal(61, reader.ReadInt32());
            Assert.Equal(62, reader.ReadInt32());
            // Longitude comes before latitude, scaled by 100000: 14.420671 gives 1442067.
            Assert.Equal(1442067, reader.ReadInt32());
            Assert.Equal(5008745, reader.ReadInt32());
            // Speed 13.6 rounds to 14.
            Assert.Equal(14, reader.ReadInt16());
            Assert.Equal(0, reader.ReadInt16());        // 359.6 rounds to 360, folded to 0
            // The country code is padded with NUL to four chars.
            Assert.Equal("CZE\0", new string(reader.ReadChars(4)));
            Assert.Equal(250, reader.ReadInt16());
            Assert.Equal(5, reader.ReadInt16());
            Assert.Equal(8, reader.ReadInt16());
            Assert.Equal(14, reader.ReadInt16());
            Assert.Equal(90, reader.ReadInt16());
            Assert.Equal(1, reader.ReadByte());
            Assert.Equal(2, reader.ReadByte());
            // Skips the second record's three dates and its longitude, 16 bytes in all.
            reader.ReadBytes(16);
            // Latitude -1 times 100000 gives -100000.
            Assert.Equal(-100000, reader.ReadInt32());
        }

        [Fact]
        public void NetworkTypeWireCodes()
        {
            Assert.Equal(0, FcdUtils.ConvertNetworkType(NetworkTypeEnum.Wifi));
            Assert.Equal(1, FcdUtils.ConvertNetworkType(NetworkTypeEnum.Offline));
            Assert.Equal(2, FcdUtils.ConvertNetworkType(NetworkTypeEnum.MobileNetwork));
            Assert.Equal(3, FcdUtils.ConvertNetworkType(NetworkTypeEnum.NotDefined));
        }

        [Fact]
        public void Sha1HashIsLowercaseHex()
        {
            // The standard SHA-1 of "abc", as 40 lowercase hex digits with no separators.
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", SecurityHelper.GetSHA1Hash("abc"));
        }
    }
}
