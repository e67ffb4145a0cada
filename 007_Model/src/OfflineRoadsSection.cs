namespace Model
{
    /// <summary>
    /// A roads section read from an offline map file. Its SectionId is a 3-character prefix and a
    /// number whose upper 32 bits are the id of the map reader that holds the section.
    /// </summary>
    public class OfflineRoadsSection : RoadsSection
    {
        public OfflineRoadsSection(string sectionId, string mapIso)
            : base(sectionId, mapIso)
        {
        }
    }
}
