/*
 * Plain data shapes for speed camera data: a pair of camera and zone lists, a service response
 * whose data adds an integer position and radius to those lists, and a report describing one
 * camera sighting.
 */
namespace CommonServices
{
	using Model;
	using System;
	using System.Collections.Generic;

	public class SpeedcamsAndZones
	{
		public List<SpeedcamApp> Speedcams { get; set; }
		public List<DangerZone> Zones { get; set; }
	}

	public class SpeedcamsResponse : ServiceProxyResponse
	{
		public SpeedcamsResponseData data { get; set; }
	}

	public class SpeedcamsResponseData
	{
		public int Latitude { get; set; }
		public int Longitude { get; set; }
		public int Radius { get; set; }
		public List<SpeedcamApp> Speedcams { get; set; }
		public List<DangerZone> Zones { get; set; }
	}

	public class SpeedcamAppReport
	{
		public int Type { get; set; }
		public int Latitude { get; set; }
		public short Accuracy { get; set; }
		public int Longitude { get; set; }
		/// <summary>
		/// Speed, Angle and RoadClass are nullable, so a report may omit them, while Accuracy and
		/// Age always carry a value.
		/// </summary>
		public short? Speed { get; set; }
		public short? Angle { get; set; }
		public string DeviceId { get; set; }
		public string Country { get; set; }
		public short? RoadClass { get; set; }
		public int Age { get; set; }
	}
}
