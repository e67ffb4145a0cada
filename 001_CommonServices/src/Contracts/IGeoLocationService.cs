using Model;

namespace Contracts
{
	/// <summary>
	/// GPS fixes and the state of the GPS provider.
	/// </summary>
	public interface IGeoLocationService
	{
		event GpsLocationChangedDelegate OnGpsLocationChanged;
		event GpsStatusChangedDelegate OnGpsStatusChanged;
		event GpsProviderChangedDelegate OnGpsProviderChanged;
		GpsLocation GetLastKnownLocation();
		bool HasGpsEnabled();
		bool IsDemonstrating();
	}
}
