using System;
using System.Collections.Generic;
using Model;

namespace CommonServices
{
	/// <summary>
	/// The speed-limit squares around the queried point.
	/// </summary>
	public class SpeedlimitResponse : ServiceProxyResponse
	{
		public SpeedlimitResponseData data { get; set; }
	}

	/// <summary>
	/// Kept as JSON in the user settings (GeometrySyncData), so the squares can be rebuilt offline.
	/// </summary>
	public class SpeedlimitResponseData
	{
		public int Latitude { get; set; }
		public int Longitude { get; set; }
		/// <summary>
		/// The loaded area is the queried point grown by this many coordinate units.
		/// </summary>
		public int Radius { get; set; }
		public List<SpeedlimitSquareDescription> Speedlimits { get; set; }
	}

	/// <summary>
	/// One square of map data as the server describes it.
	/// </summary>
	public class SpeedlimitSquareDescription
	{
		public Guid Id { get; set; }
		public string CountryCode { get; set; }
		public string VersionCode { get; set; }
		public int LatitudeFrom { get; set; }
		public int LatitudeTo { get; set; }
		public int LongitudeFrom { get; set; }
		public int LongitudeTo { get; set; }

		public SpeedlimitSquare ToSquare()
		{
			return new SpeedlimitSquare
			{
				Id = Id,
				CountryCode = CountryCode,
				VersionCode = VersionCode,
				LatitudeFrom = LatitudeFrom,
				LatitudeTo = LatitudeTo,
				LongitudeFrom = LongitudeFrom,
				LongitudeTo = LongitudeTo
			};
		}
	}
}
