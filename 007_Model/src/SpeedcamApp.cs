using System;

namespace Model
{
	/// <summary>
	/// This class holds all crucial information for a Speedcam in Speed Cameras.
	/// </summary>
	public class SpeedcamApp
	{
		/// <summary>
		/// Constructor for the de-serializer.
		/// </summary>
		public SpeedcamApp()
		{

		}

		/// <summary>
		/// Copy-constructor.
		/// </summary>
		public SpeedcamApp(SpeedcamApp speedcamApp)
		{
			// Field-by-field shallow copy: AddressInfo is a string and the nullable values are
			// structs, so no field is shared in a way that a later change through one instance
			// shows through the other.
			this.SpeedcamId = speedcamApp.SpeedcamId;
			this.Type = speedcamApp.Type;
			this.SignType = speedcamApp.SignType;
			this.SpeedLimit = speedcamApp.SpeedLimit;
			this.SpeedLimitUI = speedcamApp.SpeedLimitUI;
			// Latitude and Longitude are copied as the same integers, so the copy keeps the same
			// GeoId as its source.
			this.Latitude = speedcamApp.Latitude;
			this.Longitude = speedcamApp.Longitude;
			this.Angle = speedcamApp.Angle;
			this.BothWays = speedcamApp.BothWays;
			this.AddressInfo = speedcamApp.AddressInfo;
			this.AddressResolved = speedcamApp.AddressResolved;
			this.IsOffline = speedcamApp.IsOffline;
			this.Score = speedcamApp.Score;
			this.Age = speedcamApp.Age;
			this.TimeToLive = speedcamApp.TimeToLive;
			this.Expiration = speedcamApp.Expiration;
			this.Trust = speedcamApp.Trust;
			this.Osm = speedcamApp.Osm;
		}

		/// <summary>
		/// Local Id of the Speedcam. Is assigned by the ZenmeFen backend. Should value be "-1", the Speedcam is invalid/not served as Speedcam.
		/// </summary>
		public int SpeedcamId { get; set; }

		/// <summary>
		/// Type of the Speedcam.
		/// </summary>
		public SpeedcamTypeEnum Type { get; set; }

		/// <summary>
		/// If Speedcam is a TrafficSign, e.g. maxspeed, it has a sign-type.
		/// </summary>
		public SpeedLimitSignType SignType { get; set; }

		/// <summary>
		/// (max-)speed-limit for this speedcam.
		/// </summary>
		public float SpeedLimit { get; set; }

		/// <summary>
		/// (max-)speed-limit, converted to UI units. (eg. kilometers per hour, miles per hour,..).
		/// </summary>
		public int SpeedLimitUI { get; set; }

		/// <summary>
		/// Latitude in micro degree.
		/// </summary>
		public int Latitude { get; set; }

		/// <summary>
		/// Longitude in micro degree.
		/// </summary>
		public int Longitude { get; set; }

		/// <summary>
		/// Angle that must match for a Speedcam to be valid.
		/// </summary>
		public short? Angle { get; set; }

		/// <summary>
		/// If true, the Speedcam is monitored for both directions.
		/// </summary>
		public bool BothWays { get; set; }

		/// <summary>
		/// Address info, if in cache.
		/// </summary>
		public string AddressInfo { get; set; }

		/// <summary>
		/// Is set to true, if address is resolved.
		/// </summary>
		public bool AddressResolved { get; set; }

		/// <summary>
		/// Set to true is speedcam data is offline. Has the same meaning as Trust = 0.
		/// </summary>
		public bool IsOffline { get; set; }

		/// <summary>
		/// Contains the three bytes for round/weather/time.
		/// </summary>
		public short Score { get; set; }

		/// <summary>
		/// Age in days.
		/// </summary>
		public int Age { get; set; }

		/// <summary>
		/// Time in minutes.
		/// </summary>
		public int TimeToLive { get; set; }

		/// <summary>
		/// Dateinformation when the speedcam expires.
		/// </summary>
		public DateTime? Expiration { get; set; }

		/// <summary>
		/// The Trust factor.
		/// </summary>
		public byte Trust { get; set; }

		/// <summary>
		/// If it's a OSM HighwayCamera.
		/// </summary>
		public bool Osm { get; set; }

		/// <summary>
		/// Generates a unique Geo-Id based solely on location.
		/// </summary>
		public string GeoId
		{
			// Built from the integer coordinates only, so two cameras at the same point get the
			// same GeoId whatever their type or SpeedcamId; for example Latitude 48137154 and
			// Longitude 11576124 give "48137154_11576124".
			get
			{
				return string.Format("{0}_{1}", Latitude, Longitude);
			}
		}
	}
}
