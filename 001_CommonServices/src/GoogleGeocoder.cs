using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using A;
using Newtonsoft.Json;

namespace CommonServices
{
	/// <summary>
	/// Reverse geocoding through the Google geocoding web API, the fallback when the device has
	/// no geocoder result.
	/// </summary>
	public class GoogleGeocoder
	{
		public static string apiBaseAddress = "https://maps.googleapis.com/maps/api/";

		/// <summary>
		/// Street and town of the position ("Street, Town"), or null when the service gives none.
		/// </summary>
		public async Task<string> GetAddressInfoForLocation(double latitude, double longitude)
		{
			var result = await ReverseGeocode(latitude, longitude);
			if (result == null)
			{
				return null;
			}
			var parts = new[] { Component(result, "route"), Component(result, "locality") ?? Component(result, "administrative_area_level_2") };
			var address = string.Join(", ", parts.Where(x => x != null));
			return address.Length > 0 ? address : null;
		}

		/// <summary>
		/// Two-letter code of the country of the position, or null.
		/// </summary>
		public async Task<string> GetCountryCodeForLocation(double latitude, double longitude)
		{
			var result = await ReverseGeocode(latitude, longitude);
			if (result == null || result.AddressComponents == null)
			{
				return null;
			}
			var country = result.AddressComponents.FirstOrDefault(x => x.Types != null && x.Types.Contains("country"));
			return country == null ? null : country.ShortName;
		}

		private static string Component(GeocodingResult result, string type)
		{
			var component = result.AddressComponents?.FirstOrDefault(x => x.Types != null && x.Types.Contains(type));
			return component == null ? null : component.LongName;
		}

		private async Task<GeocodingResult> ReverseGeocode(double latitude, double longitude)
		{
			try
			{
				using (var client = new HttpClient { BaseAddress = new Uri(apiBaseAddress), Timeout = TimeSpan.FromSeconds(20) })
				{
					var content = await client.GetStringAsync(string.Format(CultureInfo.InvariantCulture, "geocode/json?latlng={0},{1}", latitude, longitude));
					var response = JsonConvert.DeserializeObject<ResultsResponse>(content);
					if (response == null || response.Status != "OK" || response.Results == null)
					{
						return null;
					}
					return response.Results.FirstOrDefault();
				}
			}
			catch (HttpRequestException)
			{
				return null;
			}
			catch (TaskCanceledException)
			{
				return null;
			}
		}
	}
}
