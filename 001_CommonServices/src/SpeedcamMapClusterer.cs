/*
 * Turns the speedcams reported by SpeedcamMapManager into map pins and reports the changes through
 * the PinsRemoved, PinsUpdated and PinsAdded events. Each cam gets its own pin, or cams are
 * grouped into one cluster pin per grid cell. ChangeVisibleArea snaps the requested square to a
 * power-of-two grid, stores that SubGrid and asks the manager to load cams for the snapped square.
 * The manager later calls VisibleSpeedcamsChanged with the cams to show and hide.
 * ShouldClusterPins handles the unclustered case itself; otherwise the cams are bucketed into grid
 * cells and the resulting pin changes are raised. Both entry points hold takeAreaLock, so the
 * sub-grid, the pin collection and the single-pin dictionary are changed by only one of them at a
 * time.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonServices
{
    public class SpeedcamMapClusterer
    {
        /// <summary>
        /// Serialises ChangeVisibleArea with the VisibleSpeedcamsChanged callback, which the
        /// manager raises from a task continuation.
        /// </summary>
        private readonly object takeAreaLock = new object();
        /// <summary>
        /// Grid of the last area accepted by ChangeVisibleArea; while it is null, the clustered
        /// path stops after updating the cam collection.
        /// </summary>
        private SubGrid subGrid;

        /// <summary>
        /// Holds the current cams and the cluster pins built from them, which each new region grid
        /// is applied against.
        /// </summary>
        private readonly SpeedcamPinCollection speedcamPinCollection = new SpeedcamPinCollection();


        //Keeps track of added non-clustered pins
        private readonly Dictionary<string, MapPin> speedcamPinsDictionary = new Dictionary<string, MapPin>();

        public event PinsRemovedHandler PinsRemoved;
        public event PinsAddedHandler PinsAdded;
        public event PinsUpdatedHandler PinsUpdated;

        private int parts;
        private SpeedcamMapManager mapManager;
        private int maxNonClusteredCams;

        /// <summary>
        /// Subscribes to the manager right away, so cam changes can arrive before any area has been
        /// set here.
        /// </summary>
        public SpeedcamMapClusterer(SpeedcamMapManager mapManager, int maxNonClusteredCams = 50, int gridParts = 10)
        {
            this.MapManager = mapManager;
            MaxNonClusteredCams = maxNonClusteredCams;
            Parts = gridParts;

            mapManager.VisibleSpeedcamsChanged += VisibleSpeedcamsChanged;
        }

        private int Parts
        {
            get { return this.parts; }
            set { this.parts = value; }
        }

        private SpeedcamMapManager MapManager
        {
            get { return this.mapManager; }
            set { this.mapManager = value; }
        }

        private int MaxNonClusteredCams
        {
            get { return this.maxNonClusteredCams; }
            set { this.maxNonClusteredCams = value; }
        }

        public void ChangeVisibleArea(GeoSquare square)
        {
            lock (this.takeAreaLock)
            {
                var newSubGrid = GetRelevantGrid(square);
                // A null grid leaves both the previous sub-grid and the manager's area unchanged.
                if (newSubGrid == null) return;
                this.subGrid = newSubGrid;

                // Passes the snapped square, not the requested one, so the fetched cams cover
                // every cell of the grid later built from them.
                MapManager.ChangeVisibleArea(this.subGrid.NormalizedSquare);
            }
        }

        private void VisibleSpeedcamsChanged(IEnumerable<SpeedcamApp> camsToShow, IEnumerable<SpeedcamApp> camsToHide)
        {
            lock (this.takeAreaLock)
            {
                // Materialised once because both lists are counted and enumerated more than once
                // below.
                var camsToShowList = camsToShow.ToList();
                var camsToHideList = camsToHide.ToList();

                // In case we have few Pins we just add them all(without clustering) to be more efficient
                if (!ShouldClusterPins(camsToShowList, camsToHideList))
                {
                    // ShouldClusterPins has already updated the cam collection and the single
                    // pins, so nothing is left to do.
                    return;
                }

                // If while clustering pins became unclustered we should remove them and create again with normal cams
                if (this.speedcamPinsDictionary.Any())
                {
                    // Switching to clustered mode: every single pin shown so far is withdrawn,
                    // since its cam comes back inside a cluster pin.
                    if (this.PinsRemoved != null)
                    {
                        PinsRemoved(this.speedcamPinsDictionary.Values.ToList());
                    }
                    this.speedcamPinsDictionary.Clear();
                }


                // Updated before the grid is built so the cells hold the cams as they are after
                // this change.
                this.speedcamPinCollection.UpdateCams(camsToShowList, camsToHideList);
                if (this.subGrid == null) return;

                // One slot per grid cell; a slot stays null when no cam falls in it.
                var regionGrid = new SpeedcamPin[this.subGrid.SizeX, this.subGrid.SizeY];
                foreach (var cam in this.speedcamPinCollection.Cams)
                {
                    int latitude = cam.Latitude;
                    int longitude = cam.Longitude;
                    // Cell index is the offset from the grid's starting corner divided by the cell
                    // size, e.g. with LongitudeFrom 768 and PartX 256 a cam at longitude 1300 goes
                    // to column (1300-768)/256 = 2.
                    int x = (longitude - this.subGrid.NormalizedSquare.LongitudeFrom) / this.subGrid.PartX;
                    int y = (latitude - this.subGrid.NormalizedSquare.LatitudeFrom) / this.subGrid.PartY;
                    // Cams whose index lies outside the grid are left out of this pass.
                    if (x >= 0 && y >= 0 && x < this.subGrid.SizeX && y < this.subGrid.SizeY)
                    {
                        var pin = regionGrid[x, y];
                        if (pin == null)
                        {
                            // The first cam found in a cell gives the cluster its position; the
                            // cluster spans one full cell.
                            pin = new SpeedcamPin
                            {
                                ClusterLatitude = latitude,
                                ClusterLongitude = longitude,
                                ClusterLatitudeHeight = this.subGrid.PartY,
                                ClusterLongitudeWidth = this.subGrid.PartX,
                                Speedcams = new SpeedcamAppCollection()
                            };
                            regionGrid[x, y] = pin;
                        }
                        pin.Speedcams.Add(cam);
                    }
                }

                // Returns which cluster pins to remove, update and add for the new cells.
                var pinChanges = this.speedcamPinCollection.ApplyRegionGrid(regionGrid);

                // Remove Pins
                if (PinsRemoved != null)
                {
                    // Events fire in the order remove, update, add, and only for non-empty lists.
                    if (pinChanges.PinsToRemove.Count > 0)
                    {
                        PinsRemoved(MapSpeedcamPinCollectionToMapPinCollection(pinChanges.PinsToRemove));
                    }
                }

                // Update Pins
                if (PinsUpdated != null)
                {
                    if (pinChanges.PinsToUpdate.Count > 0)
                    {
                        PinsUpdated(MapSpeedcamPinCollectionToMapPinCollection(pinChanges.PinsToUpdate));
                    }
                }

                // Add Pins
                if (PinsAdded != null)
                {
                    if (pinChanges.PinsToAdd.Count > 0)
                    {
                        PinsAdded(MapSpeedcamPinCollectionToMapPinCollection(pinChanges.PinsToAdd));
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the cam count after this change would exceed MaxNonClusteredCams;
        /// otherwise performs the whole unclustered update itself and returns false. With the
        /// default limit of 50, 45 current cams plus 10 shown minus 3 hidden gives 52, so
        /// clustering is chosen; with 6 shown it gives 48 and single pins are used.
        /// </summary>
        private bool ShouldClusterPins(List<SpeedcamApp> camsToShow, List<SpeedcamApp> camsToHide)
        {
            // We want to clusterify changed pins too, thats why we take count non-clustered cams list like it would be finally,
            // meaning updated cam that used be shown will be now hidden
            if ((this.speedcamPinCollection.Cams.Count() + camsToShow.Count - camsToHide.Count) > MaxNonClusteredCams)
            {
                // The clustered path changes no state here; the caller does all updates.
                return true;
            }

            // Should not clusterify
            var removedSpeedcamPins = this.speedcamPinCollection.ClearPins();
            // Non-empty when cluster pins exist from a clustered pass; those clusters are broken
            // up into single-cam pins.
            if (removedSpeedcamPins.Any())
            {
                // Remove SpeedcamPins as theyll be transformed to normal Pins
                if (PinsRemoved != null)
                {
                    PinsRemoved(MapSpeedcamPinCollectionToMapPinCollection(removedSpeedcamPins));
                }


                // Add removed as normal Pins
                var pinsToAdd = new List<MapPin>(removedSpeedcamPins.Count);
                foreach (var pin in removedSpeedcamPins)
                {
                    // Clusters positioned outside the current grid are dropped instead of being
                    // expanded.
                    if (this.subGrid.IsInGrid(pin))
                    {
                        var mapPinCams = pin.ToMapPinCams();
                        pinsToAdd.AddRange(mapPinCams);
                        foreach (var mapPin in mapPinCams)
                        {
                            // Removing first lets a cam already tracked be replaced instead of
                            // being added twice.
                            if (this.speedcamPinsDictionary.ContainsKey(mapPin.PinId))
                            {
                                this.speedcamPinsDictionary.Remove(mapPin.PinId);
                            }
                            this.speedcamPinsDictionary.Add(mapPin.PinId, mapPin);
                        }
                    }
                }
                if (PinsAdded != null)
                {
                    if (pinsToAdd.Count > 0)
                    {
                        PinsAdded(pinsToAdd);
                    }
                }
            }


            // Runs after the old clusters were expanded; the hide and show steps below then adjust
            // the single pins by cam id.
            this.speedcamPinCollection.UpdateCams(camsToShow, camsToHide);

            // We remove hidden Pins
            var pinsToRemove = new List<MapPin>(camsToHide.Count);
            foreach (var appCam in camsToHide)
            {
                // Only cams that currently have a single pin are removed; the pin sent out is
                // rebuilt from the cam and carries the same id.
                if (this.speedcamPinsDictionary.ContainsKey(appCam.SpeedcamId.ToString()))
                {
                    var cam = appCam.ToMapPinCam();
                    pinsToRemove.Add(cam);
                    this.speedcamPinsDictionary.Remove(cam.PinId);
                }
            }
            if (PinsRemoved != null)
            {
                if (pinsToRemove.Count > 0)
                {
                    PinsRemoved(pinsToRemove);
                }
            }


            // We also add new Pins
            var pinsToAdd2 = new List<MapPin>(camsToShow.Count);
            foreach (var appCam in camsToShow)
            {
                var cam = appCam.ToMapPinCam();
                pinsToAdd2.Add(cam);
                // Keys are the cam id as text, the same key the hide step above looks up.
                this.speedcamPinsDictionary.Add(cam.PinId, cam);
            }
            if (PinsAdded != null)
            {
                if (pinsToAdd2.Count > 0)
                {
                    PinsAdded(pinsToAdd2);
                }
            }


            // In case that we should not clusterify return false
            return false;
        }

        private IList<MapPin> MapSpeedcamPinCollectionToMapPinCollection(IEnumerable<SpeedcamPin> speedcamPinCollection)
        {
            // Converts cluster pins into the map pin form the events carry.
            return speedcamPinCollection.Select(result => result.ToMapPinCluster()).ToList();
        }

        // Returns subGrid for specified square.
        private SubGrid GetRelevantGrid(GeoSquare square)
        {
            // calculate ratio/size of grid by calculating distance between latitude and dividing it with parts
            try
            {
                // Cell size is the power of two nearest to the square's diagonal divided by Parts.
                // Longitudes 1000..3000 and latitudes 500..2000 give a diagonal of 2500; with
                // Parts 10 that is 250, log2 is about 7.97, which rounds to 8, so the cell size is
                // 256.
                var distance = Math.Sqrt(Math.Pow(square.LongitudeTo - square.LongitudeFrom, 2) +
                                         Math.Pow(square.LatitudeTo - square.LatitudeFrom, 2));
                double grid = distance / Parts;
                double log = Math.Log(grid, 2);
                int scale = (int)Math.Round(log);

                int quadrant = (int)Math.Pow(2, scale);

                int longitudeF = square.LongitudeFrom;
                // The lower edge is floored to a multiple of the cell size, also for negative
                // values: 1000 gives 768 and -300 gives -512.
                int deltaX = (int)Math.Floor(longitudeF / (double)quadrant) * quadrant;
                int widthX = square.LongitudeTo - deltaX;
                // One cell is added past the last full one, so the upper edge is always covered:
                // (3000-768)/256 + 1 = 9 cells, giving longitudes 768..3072; the same steps give
                // latitudes 256..2048 in 7 cells.
                int offsetX = widthX / quadrant + 1;
                int longitudeTo = deltaX + offsetX * quadrant;

                int latitudeF = square.LatitudeFrom;

                int deltaY = (int)Math.Floor(latitudeF / (double)quadrant) * quadrant;
                int heightY = square.LatitudeTo - deltaY;
                int offsetY = heightY / quadrant + 1;
                int latitudeTo = deltaY + offsetY * quadrant;

                var normalizedSquare = new GeoSquare
                {
                    LongitudeFrom = deltaX,
                    LongitudeTo = longitudeTo,

                    LatitudeFrom = deltaY,
                    LatitudeTo = latitudeTo
                };

                // Cells are square: PartX and PartY both get the same size.
                var newSubGrid = new SubGrid
                {
                    NormalizedSquare = normalizedSquare,
                    PartX = quadrant,
                    PartY = quadrant,
                    SizeX = offsetX,
                    SizeY = offsetY
                };
                return newSubGrid;

            }
            catch (DivideByZeroException)
            {
                // When the cell size rounds to zero (grid value below about 0.7), the integer
                // division by quadrant throws and null is returned.
                return null;
            }
        }
    }

    /// <summary>
    /// Snapped area together with its cell size and cell count on each axis.
    /// </summary>
    internal class SubGrid
    {
        public SubGrid()
        {
        }

        public GeoSquare NormalizedSquare { get; set; }
        public int PartX { get; set; }
        public int PartY { get; set; }
        public int SizeX { get; set; }
        public int SizeY { get; set; }


        internal bool IsInGrid(SpeedcamPin pin)
        {
            // Bounds are inclusive on all four edges.
            return ((pin.ClusterLatitude >= this.NormalizedSquare.LatitudeFrom) &&
                    (pin.ClusterLatitude <= this.NormalizedSquare.LatitudeTo) &&
                    (pin.ClusterLongitude >= this.NormalizedSquare.LongitudeFrom) &&
                    (pin.ClusterLongitude <= this.NormalizedSquare.LongitudeTo));
        }
    }

    internal static class SpeedcamAppMapPinExtensions
    {
        /// <summary>
        /// Builds a single-cam pin whose id is the cam id as text, matching the keys of the
        /// single-pin dictionary.
        /// </summary>
        internal static MapPinCam ToMapPinCam(this SpeedcamApp speedcam)
        {
            var mapPinCam = new MapPinCam
            {
                PinId = speedcam.SpeedcamId.ToString(),
                Latitude = speedcam.Latitude,
                Longitude = speedcam.Longitude,
                SpeedcamCount = 1,
                Speedcam = speedcam
            };
            return mapPinCam;
        }
    }
}
