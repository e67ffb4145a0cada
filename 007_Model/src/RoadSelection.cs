/*
 * Records one candidate match of a road: the road itself, its distance, a segment index and a
 * bearing difference set by the caller. SegmentBearing is derived from the segment's two points on
 * first read and then cached.
 */
namespace Model
{
    public class RoadSelection
    {
        public bool Priority;
        private string sectionId;
        private RoadGeometry road;
        private double distance;
        private float bearingDiff;
        private int segmentIdx;
        /// <summary>
        /// -1 marks the bearing as not yet computed.
        /// </summary>
        private float segmentBearing = -1f;

        public RoadSelection(RoadGeometry road, string sectionId, double distance, int segmentIdx)
        {
            Road = road;
            SectionId = sectionId;
            Distance = distance;
            SegmentIdx = segmentIdx;
        }

        private string SectionId
        {
            set
            {
                sectionId = value;
            }
        }

        public RoadGeometry Road
        {
            get
            {
                return road;
            }
            private set
            {
                road = value;
            }
        }

        public double Distance
        {
            get
            {
                return distance;
            }
            private set
            {
                distance = value;
            }
        }

        public float BearingDiff
        {
            get
            {
                return bearingDiff;
            }
            set
            {
                bearingDiff = value;
            }
        }

        public int SegmentIdx
        {
            get
            {
                return segmentIdx;
            }
            private set
            {
                segmentIdx = value;
            }
        }

        public float SegmentBearing
        {
            get
            {
                if (segmentBearing < 0.0f)
                {
                    // Reads points SegmentIdx and SegmentIdx + 1, so SegmentIdx must be below the
                    // last index. A negative result from BearingTo is not cached and is computed
                    // again on every read.
                    segmentBearing = (float) Road.RoadPoints[SegmentIdx].BearingTo(Road.RoadPoints[SegmentIdx + 1]);
                }
                return segmentBearing;
            }
        }
    }
}
