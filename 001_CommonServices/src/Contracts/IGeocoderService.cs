using System.Threading.Tasks;

namespace Contracts
{
	/// <summary>
	/// Addresses and country codes of positions.
	/// </summary>
	public interface IGeocoderService
	{
		event GpsReverseGeocodeLocationDelegate OnGpsLocationReverseGeocodeCompleted;
		void GetAddressInfoForLocation(int LocationId, double Latitude, double Longitude);
		Task<string> GetCountryCodeForLocation(double Latitude, double Longitude);
	}
}
