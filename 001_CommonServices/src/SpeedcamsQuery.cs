using System;

namespace CommonServices
{
	/// <summary>
	/// Search for cameras and zones, around a point (Latitude, Longitude, Radius) or in a box
	/// (LatitudeFrom..LatitudeTo, LongitudeFrom..LongitudeTo), in integer coordinates.
	/// </summary>
	public class SpeedcamsQuery
	{
		public string DeviceId { get; set; }
		public int Latitude { get; set; }
		public int Longitude { get; set; }
		public int Radius { get; set; }
		public int LatitudeFrom { get; set; }
		public int LatitudeTo { get; set; }
		public int LongitudeFrom { get; set; }
		public int LongitudeTo { get; set; }
		/// <summary>
		/// The SpeedcamsMode of the user.
		/// </summary>
		public byte Premium { get; set; }
		public DateTime? LastDownloaded { get; set; }
	}
}
