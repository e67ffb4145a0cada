/*
 * Kinds of saved place: home, work and favorite, numbered 0 to 2.
 */
namespace SpeedcamApp.Widget
{
    public enum PlaceType
    {
        Home = 0,
        Work = 1,
        Favorite = 2,
    }
}
