/*
 * Holds one position sample as plain data: three timestamps, coordinates with their accuracies,
 * reported and computed bearing and speed, a country code, and foreground and network-type values.
 * It has no logic.
 */
namespace Model
{
using System;

    public sealed class FcdEntity
    {
        public FcdEntity()
        {}
        
        public DateTime SyncDate { get; set; }
        public DateTime SensorDate { get; set; }
        public DateTime LocalDate { get; set; }
        
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        
        public double HorizontalAccuracy { get; set; }
        public double VerticalAccuracy { get; set; }
        
        public double Bearing { get; set; }
        /// <summary>
        /// The computed values sit beside the reported ones, and this class does not link them.
        /// </summary>
        public double ComputedBearing { get; set; }
        
        public double Speed { get; set; }
        public double ComputedSpeed { get; set; }

        public string CountryCode { get; set; }

        public int Foreground { get; set; }

        public byte NetworkType { get; set; }
    }
}
