using Model;

namespace Contracts
{
	public delegate void GpsLocationChangedDelegate(GpsLocation location);
	public delegate void GpsStatusChangedDelegate(GpsStatusEnum status);
	public delegate void GpsProviderChangedDelegate(bool isEnabled, string provider);
	/// <summary>
	/// locationId says which location the address belongs to.
	/// </summary>
	public delegate void GpsReverseGeocodeLocationDelegate(int locationId, string address);

	/// <summary>
	/// Raised with the connection state, whether it roams, and the network's type.
	/// </summary>
	public delegate void NetworkStateHandler(bool isConnected, bool isRoaming, NetworkTypeEnum networkType);

	public delegate void OnStatusMessageChangeHandler(StatusMessageChangeEventArgs args);
	/// <summary>
	/// visible says whether the speed alert is shown; fromSpeedLimit says whether it comes from the
	/// speed limit.
	/// </summary>
	public delegate void OnSpeedAlertChangeHeandler(bool visible, bool fromSpeedLimit);
	public delegate void OnSpeedAlertPlaySoundHandler();
	public delegate void OnDriveDetectedHandler(bool driving);
}
