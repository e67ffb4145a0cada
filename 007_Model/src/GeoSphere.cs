/*
 * Pairs a center GeoPosition with an integer radius, and both are fixed at construction.
 */
namespace Model
{
    public class GeoSphere
    {
        public readonly GeoPosition Center;
        public readonly int Radius;

        public GeoSphere(GeoPosition center, int radius)
        {
            this.Center = center;
            this.Radius = radius;
        }
    }
}
