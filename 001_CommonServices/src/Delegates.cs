using System.Collections.Generic;
using Model;

namespace CommonServices
{
	/// <summary>
	/// common callback delegate for results
	/// </summary>
	/// <param name="success">true if we succeed in operation, false if not</param>
	public delegate void SpeedcamRateCompleteHandler(bool success);

	/// <summary>
	/// Common delegate for an action after speedcam reporting is completed.
	/// This includes success and failure cases.
	/// </summary>
	public delegate void SpeedcamReportingCompleteHandler(ReportingResult result);

	/// <summary>
	/// Raised when no speedcam is in range, as the opposite of SpeedcamAlertedHandler.
	/// </summary>
	public delegate void NoSpeedcamAlertedHandler();

	/// <summary>
	/// The three pin callbacks each pass the batch of map pins affected by one change, not single
	/// pins.
	/// </summary>
	public delegate void PinsAddedHandler(IList<MapPin> pinsToAdd);
	public delegate void PinsRemovedHandler(IList<MapPin> pinsToRemove);
	public delegate void PinsUpdatedHandler(IList<MapPin> pinsToUpdate);

	/// <summary>
	/// Callback delegate for when speedcam is found in vicinity
	/// </summary>
	/// <param name="speedcam">The speedcam.</param>
	/// <param name="currentLocation">The gps location used during calculation.</param>
	public delegate void SpeedcamAlertedHandler(SpeedcamDistance speedcam, GpsLocation currentLocation);

	/// <summary>
	/// Passes the new limit together with the sign type to show; the speed unit is not fixed by
	/// this signature.
	/// </summary>
	public delegate void SpeedlimitChangeHandler(float speed, SpeedLimitSignType signType);
	public delegate void SpeedlimitRoadChangeHandler();
	public delegate void SpeedlimitUnavailableHandler(string reason);

	public delegate void ZoneAlertedHandler(DangerZone zone);
	/// <summary>
	/// Raised when no danger zone is in range, as the opposite of ZoneAlertedHandler.
	/// </summary>
	public delegate void NoZoneAlerted();

	/// <summary>
	/// Notifies main activity that the visible speedcam collection has changed and perform operations on the view
	/// </summary>
	/// <param name="speedcamsToAdd">The speedcams to add.</param>
	/// <param name="speedcamsToHide">The speedcams to hide.</param>
	public delegate void VisibleSpeedcamsChangedHandler(IEnumerable<SpeedcamApp> speedcamsToAdd, IEnumerable<SpeedcamApp> speedcamsToHide);

	public delegate void OfflineSpeedcamsDatabaseUpdated();
	
	public delegate void OnTriplogsUpdateHandler();

	/// <summary>
	/// Passes the ID of one changed triplog, while OnTriplogsUpdateHandler reports a change to the
	/// whole set.
	/// </summary>
	public delegate void OnTriplogUpdateHandler(int triplogId);
	
}
