/*
 * Settable data holder for a route alert on one device, with origin and destination as integer
 * coordinates, alert time, weekend flag and IANA time-zone name.
 */
namespace CommonServices
{
    public class UpdateRouteAlertProfileQuery
    {
        public string DeviceId { get; set; }
        public string AlertName { get; set; }
        public int OriginLatitude { get; set; }
        public int OriginLongitude { get; set; }
        public int DestinationLatitude { get; set; }
        public int DestinationLongitude { get; set; }
        public short AlertTime { get; set; }
        public bool AlertOnWeekend { get; set; }
        public string TimeZoneIana { get; set; }
    }
}
