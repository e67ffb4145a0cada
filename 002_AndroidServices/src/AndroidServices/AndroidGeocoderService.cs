/*
 * Turns coordinates into a short address string or a country code, trying the platform Geocoder
 * first and falling back to a GoogleGeocoder backup. Address results arrive through
 * OnGpsLocationReverseGeocodeCompleted from task continuations, while country codes come back as
 * tasks and are converted from two to three letters. An offline resolver, initialized in the
 * background at construction, serves synchronous country-code lookups.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using Contracts;
using Java.IO;
using Java.Lang;
using Java.Util;
using Model;
using Cyradex.Common.Geo;
using Utils;

namespace AndroidServices
{
	public class AndroidGeocoderService : IGeocoderService
	{
		public event GpsReverseGeocodeLocationDelegate OnGpsLocationReverseGeocodeCompleted;
		private readonly Geocoder geocoder;
		private readonly CommonServices.GoogleGeocoder backupGeocoder;

		public AndroidGeocoderService (ContextWrapper context)
		{
			geocoder = new Geocoder (context, Locale.Default);
		    backupGeocoder = new CommonServices.GoogleGeocoder();

            //start initialization first time
            Task.Run(() => {
		        OfflineCountryCodeResolver.Instance.Initialize();
		    });
		}

		public void GetAddressInfoForLocation (int LocationId, double Latitude, double Longitude)
		{
			// With no subscriber nothing is looked up.
			if (OnGpsLocationReverseGeocodeCompleted != null) {
				GetAddressInfoForLocationInternal (Latitude, Longitude)
					.ContinueWith((t) => {
						// Only null triggers the backup; an empty string from a failed platform
						// lookup is reported as is, on the continuation's thread.
						if (t.Result != null) {
							OnGpsLocationReverseGeocodeCompleted (LocationId, t.Result);
						} else {
						    //use backup geocode service when Google Services is not present or location not found
							backupGeocoder.GetAddressInfoForLocation(Latitude, Longitude)
                                .ContinueWith((r) => { OnGpsLocationReverseGeocodeCompleted(LocationId, r.Result); });
                        }
					});
			}
		}

		public async Task<string>GetAddressInfoForLocationInternal(double Latitude, double Longitude)
		{
			try {
				// With no platform geocoder the method returns null, which sends the caller to the
				// backup.
				if (Geocoder.IsPresent) {
					var addresses = await geocoder.GetFromLocationAsync (Latitude, Longitude, 3);
					string address = null;
					if (addresses != null) {
						//get street name
						var firstAddressWithStreet = addresses.FirstOrDefault (x => x.Thoroughfare != null);
						if (firstAddressWithStreet != null)
							address = firstAddressWithStreet.Thoroughfare;


						//get city name or state name	
						if (addresses.Count >= 3 && addresses [2].Locality != null) {
							if (address != null)
								address += ", " + addresses [2].Locality;
							else
								address = addresses [2].Locality;

						} else {
							var firstAddressWithSubAdminArea = addresses.FirstOrDefault (x => x.SubAdminArea != null);
							if (firstAddressWithSubAdminArea != null) {
								if (address != null)
									address += ", " + firstAddressWithSubAdminArea.SubAdminArea;
								else
									address = firstAddressWithSubAdminArea.SubAdminArea;
							}
						}

						return address;
					}
				}

                // An IOException or a missing geocoder gives null; any other exception gives an
                // empty string.
                return null;
			} catch (IOException ex) {
				return null;
			} catch {
				return string.Empty;
			}
		}

		public async Task<string> GetCountryCodeForLocation(double Latitude, double Longitude)
		{
            var result = await GetCountryCodeForLocationInternal(Latitude, Longitude);
            // Both null and empty fall through to the backup here, unlike the address path.
            if (string.IsNullOrEmpty(result))
            {
                result = await backupGeocoder.GetCountryCodeForLocation(Latitude, Longitude);
            }
            // A two-letter code such as "DE" becomes its three-letter form; null and other lengths
            // pass through unchanged.
            if (result != null && result.Length == 2)
			{
				result = GeoUtils.ConvertCountryIso2ToIso3(result);
			}
		    return result;
        }

        private async Task<string> GetCountryCodeForLocationInternal(double Latitude, double Longitude)
        {
            try
            {
                if (Geocoder.IsPresent)
                {
                    var addresses = await geocoder.GetFromLocationAsync(Latitude, Longitude, 3);
                    if (addresses != null)
                    {
                        var firstAddressWithCountryCode = addresses.FirstOrDefault(x => !string.IsNullOrEmpty(x.CountryCode));
                        if (firstAddressWithCountryCode != null)
                        {
                            return firstAddressWithCountryCode.CountryCode;
                        }
                        // Results without any country code give an empty string, which still
                        // triggers the backup.
                        return string.Empty;
                    }
                }

                return null;
            }
            catch (IOException ex)
            {
                return null;
            }
            catch
            {
                return string.Empty;
            }
        }

	    /// <summary>
	    /// Synchronous lookup against the offline resolver; nothing here waits for the
	    /// initialization started in the constructor.
	    /// </summary>
	    public string GetCountryCode(double latitude,double longitude) {
            return OfflineCountryCodeResolver.Instance.GetCountryCode(latitude, longitude);
	    }
	}
}
