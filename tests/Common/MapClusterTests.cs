using System.Linq;
using CommonServices;
using Model;
using Xunit;

namespace Tests.Common
{
    public class MapClusterTests
    {
        // The map's own path (SpeedcamMapClusterer.ChangeVisibleArea -> SpeedcamMapManager -> SpeedcamManager.GetSpeedcamsMerged)
        // stops at its first line, where GeoSquare.ToString reads a hidden string, before any camera reaches the
        // clusterer; these are the rules the clusterer applies to the cameras it is given.
        private static SpeedcamPin Pin(int lat, int lon, params int[] ids)
        {
            var pin = new SpeedcamPin { ClusterLatitude = lat, ClusterLongitude = lon, ClusterLatitudeHeight = 100, ClusterLongitudeWidth = 100, Speedcams = new SpeedcamAppCollection() };
            // Camera i sits at (lat + i, lon + 2i), so the means and bounds the tests check follow
            // from the ids.
            foreach (var id in ids) pin.Speedcams.Add(new Model.SpeedcamApp { SpeedcamId = id, Latitude = lat + id, Longitude = lon + 2 * id });
            return pin;
        }

        [Fact]
        public void ClusterTypeFollowsCameraCount()
        {
            Assert.Equal(MapPinClusterType.Cam, Pin(0, 0, 1).PinType);
            // Counts: 1 gives Cam, up to 9 gives ClusterSmall, 10 to 19 give ClusterMedium, and 20
            // gives ClusterLarge.
            Assert.Equal(MapPinClusterType.ClusterSmall, Pin(0, 0, Enumerable.Range(1, 9).ToArray()).PinType);
            Assert.Equal(MapPinClusterType.ClusterMedium, Pin(0, 0, Enumerable.Range(1, 10).ToArray()).PinType);
            Assert.Equal(MapPinClusterType.ClusterMedium, Pin(0, 0, Enumerable.Range(1, 19).ToArray()).PinType);
            Assert.Equal(MapPinClusterType.ClusterLarge, Pin(0, 0, Enumerable.Range(1, 20).ToArray()).PinType);

            var cluster = Assert.IsType<MapPinCluster>(Pin(1000, 2000, 1, 3).ToMapPinCluster());
            Assert.Equal(2, cluster.SpeedcamCount);
            // Cameras 1 and 3 are at (1001, 2002) and (1003, 2006). Mean (1002, 2004), latitude
            // from 1001, longitude to 2006.
            Assert.Equal(1002, cluster.Latitude);      // mean of the cameras
            Assert.Equal(2004, cluster.Longitude);
            Assert.Equal(1001, cluster.BoundingSquare.LatitudeFrom);
            Assert.Equal(2006, cluster.BoundingSquare.LongitudeTo);
        }

        [Fact]
        public void RegridReportsOnlyAddedChangedAndGonePins()
        {
            var pins = new SpeedcamPinCollection();
            // The first grid fills an empty collection. Only the second call's changes are
            // checked.
            pins.ApplyRegionGrid(new[,] { { Pin(0, 0, 1), Pin(0, 100, 2) }, { Pin(100, 0, 3), null } });

            var changes = pins.ApplyRegionGrid(new[,] { { Pin(0, 0, 1), Pin(0, 100, 2, 4) }, { null, Pin(100, 100, 5) } });

            // Pin (0, 100) gains camera 4 and is updated, (100, 0) turns null and is removed, and
            // (100, 100) is new and is added. The unchanged (0, 0) is not reported.
            Assert.Equal("0_100_100_100", Assert.Single(changes.PinsToUpdate).PinId);
            Assert.Equal("100_0_100_100", Assert.Single(changes.PinsToRemove).PinId);
            Assert.Equal("100_100_100_100", Assert.Single(changes.PinsToAdd).PinId);
        }
    }
}
