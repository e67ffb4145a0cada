using System;
using System.Linq;

namespace Utils
{
    /// <summary>
    /// Helper methods for spedometer
    /// </summary>
    public class SpeedmeterUtils{
        #region Needle animation
        /// <summary>
        /// Gets tachometer picture number for specified gps speed.
        /// </summary>
        /// <param name="gpsSpeed">Gps speed [kmph]</param>
        public static int GetTachometerPictureNumber(double gpsSpeed) {
            // Clamp to 0..61.1 km/h so the log curve below stays in its calibrated range.
            if (gpsSpeed >= 61.1f) {
                gpsSpeed = 61.1f;
            }
            if (gpsSpeed < 0) {
                gpsSpeed = 0;
            }
            // Log curve: 0 km/h gives about -0.34 and returns 0; 61.1 km/h gives about 61.0,
            // scaled to 59.9, rounding to 60. The index therefore stays within 0..60.
            gpsSpeed = (Math.Log10(gpsSpeed + 15) - 1.18) * (87.0f);
            if (gpsSpeed > 0) {
                int n =(Convert.ToInt32(Math.Min(Math.Round((gpsSpeed / 61.1F) * 60F, 0),60)));
                return n;
            }
            return 0;
        }
        #endregion
    }
}
