/*
 * Six menu entries with explicit numeric identifiers from 0 to 5.
 */
namespace SpeedcamApp.AndroidComponents
{
    public enum MenuID
    {
        Triplogs = 0,
        Recordings = 1,
        Settings = 2,
        Navigation = 3,
        Premium = 4,
        Help = 5,
    }
}
