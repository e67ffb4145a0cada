using System;
using Model;

namespace Contracts
{
	/// <summary>
	/// The user's settings, kept between runs.
	/// </summary>
	public interface IUserSettingsManager
	{
		string Language { get; set; }
		/// <summary>
		/// UnitSystem, SoundsEnabled and WarningsEnabled are read-only through this interface;
		/// callers of it cannot change them.
		/// </summary>
		UnitSystem UnitSystem { get; }
		bool SoundsEnabled { get; }
		bool WarningsEnabled { get; }
		SpeedAlertState SpeedAlertState { get; set; }
		int SpeedAlertValue { get; set; }
		int SpeedLimitValue { get; set; }
		int SpeedLimitPercent { get; set; }
		SpeedcamsMode SpeedcamsMode { get; set; }
		bool AppRatingCheck { get; set; }
		string AppRatingVersion { get; set; }
		/// <summary>
		/// A DateTime kept between runs, like the other settings here.
		/// </summary>
		DateTime AppRatingCheckLaunchTime { get; set; }
		bool AppRatingSpeedCamera { get; set; }
		bool AppRatingSpeedAlert { get; set; }
		int AppRatingReportCount { get; set; }
		double AppRatingTripDistance { get; set; }
		string PersonalSpeedcamsData { get; set; }
		string VisitedPromos { get; set; }
		string GeometrySyncData { get; set; }
		string OfflineSpeedcamsVersionETag { get; set; }
	}
}
