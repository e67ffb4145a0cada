/*
 * A junction node with an id, a mutable Used flag and a list of connected road ids; AddRoad
 * appends without checking for duplicates.
 */
using System.Collections.Generic;

namespace Model
{
    public class RoadJoint
    {
        public bool Used;
        private ulong jointId;
        public readonly IList<RoadId> ConnectedRoads = new List<RoadId>();

        public RoadJoint(ulong jointId)
        {
            JointId = jointId;
        }

        public ulong JointId
        {
            get
            {
                return jointId;
            }
            private set
            {
                jointId = value;
            }
        }

        public void AddRoad(RoadId roadId)
        {
            ConnectedRoads.Add(roadId);
        }

        public static ulong CreateId(GeoPosition pos)
        {
            long latitude = pos.Latitude;
            int shift = 32;
            int longitude = pos.Longitude;
            // Latitude fills the upper 32 bits and longitude is added as a signed int: latitude 1
            // with longitude 2 gives 4294967298, and with longitude -1 gives 4294967295.
            return (ulong) ((latitude << shift) + longitude);
        }
    }
}
