/*
 * Identifies a road by a section string and an unsigned number, both set only in the constructor.
 * It overrides no equality, so two instances holding the same values are still distinct keys in
 * collections.
 */
namespace Model
{
    public class RoadId
    {
        private string sectionId;
        private uint roadSectionId;

        public RoadId(string sectionId, uint roadSectId)
        {
            SectionId = sectionId;
            RoadSectionId = roadSectId;
        }

        public string SectionId
        {
            get
            {
                return sectionId;
            }
            private set
            {
                sectionId = value;
            }
        }

        public uint RoadSectionId
        {
            get
            {
                return roadSectionId;
            }
            private set
            {
                roadSectionId = value;
            }
        }
    }
}
