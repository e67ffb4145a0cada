/*
 * Describes one road section: its id, map code, class, points, default speed limit and default
 * direction. Timed restrictions are an optional list filled from outside. After
 * UpdateTimedRestrictions, SpeedLimit and Direction return the supplied current values, each only
 * while the list holds a restriction of the matching type. The bounding sphere of the points is
 * computed on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Model
{
    public class RoadGeometry
    {
        private readonly int defSpeedLimit;
        private int currentSpeedLimit;
        private readonly RoadGeometry.DirectionEnum defDirection;
        private RoadGeometry.DirectionEnum currentDirection;
        /// <summary>
        /// Public and null until assigned; HasTimedRestrictions treats null and empty alike.
        /// </summary>
        public List<RestrictionInTime> Restrictions;
        /// <summary>
        /// Set by UpdateTimedRestrictions and never cleared, so the current values stay in force
        /// for every later read.
        /// </summary>
        private bool timedRestrictionsUpdated;
        private GeoSphere roadBoundary;
        private string mapIso;
        private RoadId roadId;
        private int roadClass;
        private GeoPosition[] roadPoints;

        public RoadGeometry(RoadId roadId, string mapIso, int roadClass, int speed, RoadGeometry.DirectionEnum direction,
            GeoPosition[] roadPoints)
        {
            RoadId = roadId;
            MapIso = mapIso;
            RoadClass = roadClass;
            defSpeedLimit = speed;
            defDirection = direction;
            RoadPoints = roadPoints;
        }

        public string MapIso
        {
            get
            {
                return mapIso;
            }
            private set
            {
                mapIso = value;
            }
        }

        public RoadId RoadId
        {
            get
            {
                return roadId;
            }
            private set
            {
                roadId = value;
            }
        }

        public int RoadClass
        {
            get
            {
                return roadClass;
            }
            private set
            {
                roadClass = value;
            }
        }

        public int DefSpeedLimit
        {
            get
            {
                return defSpeedLimit;
            }
        }

        public int SpeedLimit
        {
            get
            {
                if (timedRestrictionsUpdated)
                {
                    RestrictionInTime.RestrictionType restrictionType = RestrictionInTime.RestrictionType.Speed;
                    if (HasTimedRestrictions(restrictionType))
                    {
                        return currentSpeedLimit;
                    }
                }
                return defSpeedLimit;
            }
        }

        public RoadGeometry.DirectionEnum DefDirection
        {
            get
            {
                return defDirection;
            }
        }

        public RoadGeometry.DirectionEnum Direction
        {
            get
            {
                if (timedRestrictionsUpdated && HasTimedRestrictions(RestrictionInTime.RestrictionType.Direction))
                {
                    return currentDirection;
                }
                return defDirection;
            }
        }

        public bool IsOpenPositiveDir
        {
            get
            {
                // Flag test: the ClosedPosDir bit must be clear. ClosedNegDir (1) leaves this
                // direction open, while ClosedPosDir (2) and ClosedBothDir (3) close it.
                return (RoadGeometry.DirectionEnum.ClosedPosDir & Direction) == RoadGeometry.DirectionEnum.OpenBothDir;
            }
        }

        public bool IsOpenNegativeDir
        {
            get
            {
                // Same test on the ClosedNegDir bit, so values 1 and 3 close the negative
                // direction.
                return (RoadGeometry.DirectionEnum.ClosedNegDir & Direction) == RoadGeometry.DirectionEnum.OpenBothDir;
            }
        }

        public bool HasTimedRestrictions(
            RestrictionInTime.RestrictionType restrType = RestrictionInTime.RestrictionType.Any)
        {
            if (Restrictions == null || Restrictions.Count == 0)
            {
                return false;
            }
            if (restrType == RestrictionInTime.RestrictionType.Any)
            {
                return true;
            }
            // A specific type needs at least one restriction of exactly that type.
            return Restrictions.Any(restriction => restriction.Type == restrType);
        }

        public void UpdateTimedRestrictions(RoadGeometry.DirectionEnum currDirection, int currSpeed)
        {
            // Stores both values whatever restriction types exist; each getter decides on its own
            // whether to use them.
            timedRestrictionsUpdated = true;
            currentDirection = currDirection;
            currentSpeedLimit = currSpeed;
        }

        public GeoPosition[] RoadPoints
        {
            get
            {
                return roadPoints;
            }
            private set
            {
                roadPoints = value;
            }
        }

        public GeoSphere RoadBoundary
        {
            get
            {
                // Computed once and cached. With null or empty points it stays null, and this
                // check runs again on every read.
                if (roadBoundary == null)
                {
                    if (RoadPoints != null)
                    {
                        if (RoadPoints.Length > 0)
                        {
                            // Seeds a zero-sized box at the first point and grows it over the
                            // rest, so a single point gives a sphere of radius 0.
                            GeoSquare square = new GeoSquare(RoadPoints[0]);
                            for (int i = 1; i < RoadPoints.Length; i++)
                            {
                                square.Grow(RoadPoints[i]);
                            }
                            roadBoundary = square.BoundingSphere();
                        }
                    }
                }
                return roadBoundary;
            }
        }

        public GeoPosition StartPosition()
        {
            if (RoadPoints == null || RoadPoints.Length == 0)
            {
                // Returns null rather than throwing when there are no points.
                return null;
            }
            return RoadPoints[0];
        }

        public GeoPosition EndPosition()
        {
            if (RoadPoints == null || RoadPoints.Length == 0)
            {
                return null;
            }
            return RoadPoints[RoadPoints.Length - 1];
        }

        /// <summary>
        /// Bit flags: value 1 closes the negative direction, value 2 the positive one, and 3
        /// combines both.
        /// </summary>
        [Flags]
        public enum DirectionEnum
        {
            OpenBothDir = 0,
            ClosedNegDir = 1,
            ClosedPosDir = 2,
            ClosedBothDir = 3,
        }
    }
}
