namespace Model
{
	/// <summary>
	/// Plain settings holder sent by the server; every value is an int and defaults to 0 when the
	/// server leaves a field out, so a missing setting reads as zero.
	/// </summary>
	public class SpeedcamConfigResult
	{
		/// <summary>
		/// Interval of jobs downloading Speedcam-Information from SpeedcamDownloadService.
		/// </summary>
		public int SpeedcamDownloadInterval { get; set; }

		/// <summary>
		/// Notification distance for position updates.
		/// </summary>
		public int NotifyDistance { get; set; }

		/// <summary>
		/// Lower-Limit for Accurancy. Above this value, position updates are getting ignored.
		/// </summary>
		public int AccurancyLimit { get; set; }

		/// <summary>
		/// Distance in meters until driver is considered as left Speedcam test-radius.
		/// </summary>
		public int DistanceToLeaveRadius { get; set; }

		/// <summary>
		/// Max-Meters for Speedcam alarm to be neutral as Weak.
		/// </summary>
		public int GpsMaxMetersGood { get; set; }

		/// <summary>
		/// Max-Meters for Speedcam to be neutral as Bad.
		/// </summary>
		public int GpsMaxMetersOk { get; set; }

		/// <summary>
		/// Max-Meters for Speedcam as Very Bad.
		/// </summary>
		public int GpsMaxMetersWeak { get; set; }

		/// <summary>
		/// If driver is further away from speedcam, the alarm is considered as potential bad provided data.
		/// </summary>
		public int GpsMaxMetersBad { get; set; }

		/// <summary>
		/// increases square size around the position in percent (e.g. 110 => +10%)
		/// </summary>
		public int SpeedlimitSquareGrow { get; set; }
	}
}
