/*
 * Converts speeds between km/h, m/s and mph and metres to yards, and turns a metre distance into
 * display text. FormatDistance uses MToYd for imperial output, keeps short units below 1000 and
 * switches to miles or kilometres with one decimal above that, returning a DistanceInfo whose
 * ToString joins value and unit.
 */
using Model;
using System;

namespace Utils
{
    /// <summary>
    /// Static class for speed and distance unit conversions.
    /// </summary>
    public static class UnitConversionUtils
    {
        /// <summary>
        /// Rounds toward zero, so 2.7 gives 2 and -2.7 gives -2; zero is returned unchanged.
        /// </summary>
        public static double Truncate(double d)
        {
            if (d > 0)
                return Math.Floor(d);
            else if (d < 0)
                return Math.Ceiling(d);
            else
                return d;
        }

        /// <summary>
        /// Math.Round rounds to a whole number of m/s, e.g. 36 km/h gives 10.00001, which becomes
        /// 10.
        /// </summary>
        public static double KmHToMs(double speed,bool round){
            if(round)
                return Math.Round(speed * 0.277778); //1 km/h = 0.277778 m/s
            else
                return speed * 0.277778;
        }
        /// <summary>
        /// Divides by the same factor that KmHToMs multiplies by, so 10 m/s gives 35.99997, or 36
        /// when rounded.
        /// </summary>
        public static double MsToKmH(double speed, bool round){
            if (round)
                return Math.Round(speed / 0.277778);
            else
                return speed / 0.277778;
        }
        public static double MsToMpH(double speed,bool round){
            if(round)
                return Math.Round(speed * 2.23694);
            else
                return speed * 2.23694;
        }
        public static double MpHToMS(double speed, bool round)
        {
            if (round)
                return Math.Round(speed * 0.44704);
            else
                return speed * 0.44704;
        }
        public static double MToYd(double distance, bool round)
        {//1 yd = 0.9144m
            if (round)
                return Math.Round(distance * 1.0936133);
            else
                return distance * 1.0936133;
        }
        /// <summary>
        /// Truncates to a multiple of 10 in the chosen unit; for imperial the metres become yards
        /// first, so 457 m gives 499.78 yd, then 49, then 490.
        /// </summary>
        public static decimal RoundDistance(decimal MetricDistance, UnitSystem Units) {
            switch(Units){
                case UnitSystem.Metric: return Convert.ToDecimal((int)((MetricDistance / 10)) * 10);
                case UnitSystem.Imperial: return Convert.ToDecimal((int)(MetricDistance * 1.0936133m / 10) * 10);
                default: return Convert.ToDecimal(MetricDistance);
            }
        }
        public static DistanceInfo FormatDistance(double Distance, UnitSystem unitSystem) {//MetricDistance is in meters, distance rounded to 10m/yd
            DistanceInfo ret = new DistanceInfo() { UnitSystem = unitSystem };
            if (unitSystem == UnitSystem.Imperial){
                double distanceInYd = MToYd((float)Distance, false);
                // The threshold is in yards, so 950 m (1038.9 yd) is already shown in miles, as
                // "0.6".
                if (distanceInYd < 1000) { 
                    ret.Units = "yd";
                    // For example, 987.4 yd becomes 98 tens and is shown as "980".
                    ret.Distance = Truncate(((int)(distanceInYd / 10)) * 10).ToString();
                } else {
                    ret.Units = "mi";
                    ret.Distance = (distanceInYd / 1760).ToString("0.0");
                }
            } else { 
                if (Distance < 1000) { 
                    ret.Units = "m";
                    ret.Distance = Truncate(((int)(Distance / 10)) * 10).ToString();
                } else {
                    ret.Units = "km";
                    // For example, 1530 m is shown as "1.5", with the decimal separator of the
                    // current culture.
                    ret.Distance = (Distance / 1000).ToString("0.0");
                }
            }
            return ret;
        }
    }

    public class DistanceInfo{
        private UnitSystem _unitSystem;
        public UnitSystem UnitSystem { set { _unitSystem = value; } }
        public string Distance { get; set; }
        public string Units { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1}", Distance, Units);
        }
    }
}
