namespace Model
{
    using System;

    /// <summary>
    /// Instance of one real Danger Zone in the World
    /// </summary>
    public class DangerZone
    {
        public DangerZone()
        {}

        /// <summary>
        /// Blackbox internal reference ID value. Not official/guaranteed ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Type of Danger Zone (i.e Speed Camera, General DZ etc...)
        /// </summary>
        public DangerZoneType Type { get; set; }

        /// <summary>
        /// Speed Limit of the Danger Zone.
        /// If limit is not found, value is 0
        /// </summary>
        public float SpeedLimit { get; set; }

        #region Position, Distance
        /// <summary>
        /// Locigal TL point latitude - North-West of Danger Zone
        /// </summary>
        public int LatitudeMin { get; set; }

        /// <summary>
        /// Locigal TL point longitude - North-West of Danger Zone
        /// </summary>
        public int LongitudeMin { get; set; }

        /// <summary>
        /// Locigal BR point latitude - South-East of Danger Zone
        /// </summary>
        public int LatitudeMax { get; set; }

        /// <summary>
        /// Locigal BR point longitude - South-East of Danger Zone
        /// </summary>
        public int LongitudeMax { get; set; }

        /// <summary>
        /// Direct access to method that will tell if a geo point is inside of the danger zone
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <returns></returns>
        public bool ContainsPoint(int latitude, int longitude)
        {
            // Bounds are exclusive, so a point exactly on an edge is outside. With LatitudeMin 100
            // and LatitudeMax 200, latitude 100 fails and 150 passes.
            if(this.LatitudeMin < latitude 
                && this.LatitudeMax > latitude
                && this.LongitudeMin < longitude
                && this.LongitudeMax > longitude)
                return true;
            return false;
        }
        /// <summary>
        /// Stays NaN until a difference is assigned. NaN compares false with every number, so test
        /// it with double.IsNaN.
        /// </summary>
        public double BearingDiff = double.NaN;
        public bool IsOffline { get; set; }
        public Int32 TimeToLive { get; set; }
        public DateTime? Expiration { get; set; }
        public double Distance { get; set; }
        #endregion

        public string GetTypeName()
        {
            // Any type other than the two listed falls back to the generic name from the string
            // table.
            switch (this.Type)
            {
                case DangerZoneType.ZoneSpeedCamera:
                    return A.StringTable.GetString(32);
                case DangerZoneType.FavouriteCopsZone:
                    return A.StringTable.GetString(97);
                default:
                    return A.StringTable.GetString(166);
            }
        }
    }

}
