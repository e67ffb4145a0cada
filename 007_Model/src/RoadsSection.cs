/*
 * Extends a section header with road data: an id, a map ISO string, a list of road geometries, a
 * validity flag, and a lazily created map from time-domain offsets to expression strings.
 * OnlineRoadsSection builds a section with a single subsection and a boundary taken from four
 * coordinates.
 */
namespace Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Section that handles one Quadmap of roads. In most cases this will be the last section, but may vary, hence `Level` member.
    /// </summary>
    public abstract class RoadsSection : SectionHeader
    {
        public readonly string SectionId;
        public readonly string MapIso;
        public List<RoadGeometry> Roads = new List<RoadGeometry>();
        public bool IsValid = true;
        private Dictionary<int, string> _timeDomains;
        
        protected RoadsSection(string sectionId, string mapIso)
        {
            SectionId = sectionId;
            MapIso    = mapIso;
        }
        
        /// <summary>
        /// A section counts as loaded only when it holds at least one road, so a section with zero
        /// roads never reads as loaded.
        /// </summary>
        public bool IsLoaded()
        {
            return Roads.Count != 0;
        }

        #region Time Domain methods

        public void AddTimeDomain(int timeDomainOffset, string expression)
        {
            // The dictionary is created on the first add, so the lookups must handle it being
            // null.
            if(_timeDomains == null)
                _timeDomains = new Dictionary<int, string>();
            // A repeated offset keeps its first expression, and later ones are dropped without
            // notice.
            if(!_timeDomains.ContainsKey(timeDomainOffset))
                _timeDomains.Add(timeDomainOffset, expression);
        }
        public string GetTimeDomain(int timeDomainOffset)
        {
            string result;
            
            if(_timeDomains == null)
                return null;

            // Returns null both when nothing was ever added and when the offset is absent.
            return _timeDomains.TryGetValue(timeDomainOffset, out result)
                       ? result
                       : null;
        }

        public bool HasTimeDomain(int timeDomainOffset)
        {
            if(_timeDomains != null)
                return _timeDomains.ContainsKey(timeDomainOffset);
            return false;
        }
        #endregion
    }
    /// <summary>
    /// RoadSection that handles broken boundaries etc...
    /// </summary>
    public class OnlineRoadsSection : RoadsSection
    {
        public OnlineRoadsSection(string sectionId, string mapIso, int latitudeFrom, int latitudeTo, int longitudeFrom, int longitudeTo)
            : base(sectionId, mapIso)
        {
            base.SubSectionCount = 1;
            
            // Replaces the empty boundary created by the base field initializer with one built
            // from the arguments.
            base.SectionBoundary = new GeoSquare
            {
                LatitudeFrom = latitudeFrom,
                LatitudeTo   = latitudeTo,
                LongitudeFrom = longitudeFrom,
                LongitudeTo   = longitudeTo
            };
        }
    }
}
