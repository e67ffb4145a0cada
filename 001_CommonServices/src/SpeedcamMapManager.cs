/*
 * Keeps the set of speedcams inside the visible area and reports which cams appeared or
 * disappeared. ChangeVisibleArea starts an asynchronous fetch from SpeedcamManager when the area
 * moved far enough. The continuation diffs the result against visibleSpeedcams under a lock,
 * applies the diff to that dictionary and then raises VisibleSpeedcamsChanged outside the lock.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonServices
{
    public class SpeedcamMapManager
    {
        /// <summary>
        /// Guards visibleSpeedcams, which fetch continuations read and write.
        /// </summary>
        private object visibleSpeedcamsLock = new object();
        /// <summary>
        /// Cams currently reported as visible, keyed by SpeedcamId.
        /// </summary>
        private Dictionary<int, SpeedcamApp> visibleSpeedcams = new Dictionary<int, SpeedcamApp>();

        public event VisibleSpeedcamsChangedHandler VisibleSpeedcamsChanged;

        private readonly SpeedcamManager speedcamManager;
        /// <summary>
        /// Area of the last fetch started; small moves relative to it start no new fetch.
        /// </summary>
        private GeoSquare lastVisibleArea;

        public SpeedcamMapManager(SpeedcamManager speedcamManager)
        {
            this.speedcamManager = speedcamManager;
        }

        public void ChangeVisibleArea(GeoSquare square)
        {
            if (lastVisibleArea == null || !AreSquareClosesEnough(lastVisibleArea, square))
            {
                // Stored before the fetch completes, so a nearby area that follows is skipped even
                // while this fetch is still running.
                lastVisibleArea = square;
                this.speedcamManager.GetSpeedcamsMerged(square).ContinueWith((t =>
                {
                    // A null result is ignored and the visible set stays as it was.
                    if (t.Result != null)
                    {
                        this.SpeedcamsRevieved(this.visibleSpeedcams, t.Result.Speedcams);
                    }
                }));
            }
        }


        private bool AreSquareClosesEnough(GeoSquare sq1, GeoSquare sq2)
        {
            // Close enough means every edge moved by at most 200 units: a shift of 150 on all
            // edges reuses the earlier fetch, while one edge moving by 201 triggers a new one.
            return !(Math.Abs(sq1.LatitudeFrom - sq2.LatitudeFrom) > 200 ||
                     Math.Abs(sq1.LatitudeTo - sq2.LatitudeTo) > 200 ||
                     Math.Abs(sq1.LongitudeFrom - sq2.LongitudeFrom) > 200 ||
                     Math.Abs(sq1.LongitudeTo - sq2.LongitudeTo) > 200);
        }

        private void SpeedcamsRevieved(IDictionary<int, SpeedcamApp> oldSpeedcams, IEnumerable<SpeedcamApp> revievedSpeedcams)
        {
            SpeedcamChanges camChanges = CompareSpeedcams(oldSpeedcams, revievedSpeedcams);
            if (this.VisibleSpeedcamsChanged != null)
            {
                // Raised only when at least one cam is to be added or hidden.
                if (camChanges.speedcamsToAdd.Any() || camChanges.speedcamsToHide.Any())
                    this.VisibleSpeedcamsChanged(camChanges.speedcamsToAdd, camChanges.speedcamsToHide);
            }
        }

        private SpeedcamChanges CompareSpeedcams(IDictionary<int, SpeedcamApp> oldSpeedcams,
            IEnumerable<SpeedcamApp> revievedSpeedcams)
        {
            SpeedcamChanges retVal;
            lock (this.visibleSpeedcamsLock)
            {
                // we need to copy to object because we need to retrieve 
                // it before because it should be prefilled before
                Dictionary<int, SpeedcamApp> revievedSpeedcamsDictionary =
                    new Dictionary<int, SpeedcamApp>(revievedSpeedcams.Count());

                // Each fetched cam needs a distinct SpeedcamId, as Dictionary.Add throws on a
                // repeated key.
                foreach (var revievedSpeedcam in revievedSpeedcams)
                {
                    revievedSpeedcamsDictionary.Add(revievedSpeedcam.SpeedcamId, revievedSpeedcam);
                }

                // Cams known before but missing from the result are hidden and cams new in the
                // result are added; cams present in both produce no change, even if their data
                // differs.
                var speedcamsToHide =
                    oldSpeedcams.Where(kvp => !revievedSpeedcamsDictionary.ContainsKey(kvp.Key))
                        .Select(kvp => kvp.Value).ToList();

                var speedcamsToAdd =
                    revievedSpeedcamsDictionary.Where(kvp => !oldSpeedcams.ContainsKey(kvp.Key))
                        .Select(kvp => kvp.Value).ToList();

                var changes = new SpeedcamChanges
                {
                    speedcamsToAdd = speedcamsToAdd,
                    speedcamsToHide = speedcamsToHide
                };

                //update changes to local property
                foreach (var speedcamToAdd in changes.speedcamsToAdd)
                {
                    // Applying the diff leaves oldSpeedcams, the shared visibleSpeedcams, holding
                    // the same ids as the fetched set before the lock is released.
                    if (!oldSpeedcams.ContainsKey(speedcamToAdd.SpeedcamId))
                    {
                        oldSpeedcams.Add(speedcamToAdd.SpeedcamId, speedcamToAdd);
                    }
                }

                foreach (var speedcamToHide in changes.speedcamsToHide)
                {
                    if (oldSpeedcams.ContainsKey(speedcamToHide.SpeedcamId))
                        oldSpeedcams.Remove(speedcamToHide.SpeedcamId);
                }

                retVal = changes;
            }
            return retVal;
        }

        /// <summary>
        /// Carries the diff out of the lock to the event raiser.
        /// </summary>
        class SpeedcamChanges
        {
            public List<SpeedcamApp> speedcamsToAdd { get; set; }

            public List<SpeedcamApp> speedcamsToHide { get; set; }
        }
    }
}
