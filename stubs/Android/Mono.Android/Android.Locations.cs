// Stand-in for Mono.Android: Android.Locations (Location, LocationManager and its listeners and pending intents, Criteria, Geocoder).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
	public class Location : Java.Lang.Object, IParcelable
	{
		private float speed, bearing, accuracy;
		private double altitude;

		public Location(string provider)
		{
			Provider = provider;
		}

		/// <summary>A copy of the location.</summary>
		public Location(Location l)
		{
			Provider = l.Provider;
			Latitude = l.Latitude;
			Longitude = l.Longitude;
			Time = l.Time;
			speed = l.speed;
			bearing = l.bearing;
			accuracy = l.accuracy;
			altitude = l.altitude;
			HasSpeed = l.HasSpeed;
			HasBearing = l.HasBearing;
			HasAccuracy = l.HasAccuracy;
			HasAltitude = l.HasAltitude;
			IsFromMockProvider = l.IsFromMockProvider;
		}

		public string Provider { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		/// <summary>UTC time of the fix in milliseconds since 1970.</summary>
		public long Time { get; set; }

		public float Speed { get { return speed; } set { speed = value; HasSpeed = true; } }
		public float Bearing { get { return bearing; } set { bearing = value; HasBearing = true; } }
		public float Accuracy { get { return accuracy; } set { accuracy = value; HasAccuracy = true; } }
		public double Altitude { get { return altitude; } set { altitude = value; HasAltitude = true; } }

		public bool HasSpeed { get; private set; }
		public bool HasBearing { get; private set; }
		public bool HasAccuracy { get; private set; }
		public bool HasAltitude { get; private set; }

		/// <summary>True for a fix that came from a test provider.</summary>
		public bool IsFromMockProvider { get; internal set; }

		/// <summary>Writes the distance in metres into results[0]: the great circle on a sphere of the Earth's mean radius.</summary>
		public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
		{
			if (results == null || results.Length < 1)
				throw new Java.Lang.IllegalArgumentException("results is null or has length < 1");
			double lat1 = startLatitude * Math.PI / 180, lat2 = endLatitude * Math.PI / 180;
			double dLat = lat2 - lat1, dLon = (endLongitude - startLongitude) * Math.PI / 180;
			double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLon / 2), 2);
			results[0] = (float)(2 * 6371008.8 * Math.Asin(Math.Sqrt(a)));
		}
	}

	public interface ILocationListener : IJavaObject
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
	}

	public sealed class GpsStatus : Java.Lang.Object
	{
		public interface IListener : IJavaObject
		{
			void OnGpsStatusChanged([GeneratedEnum] GpsEvent e);
		}
	}

	public enum GpsEvent
	{
		FirstFix = 3,
		SatelliteStatus = 4
	}

	public enum Availability
	{
		OutOfService = 0,
		TemporarilyUnavailable = 1,
		Available = 2
	}

	public enum Accuracy
	{
		Fine = 1,
		Medium = 2
	}

	public enum Power
	{
		NoRequirement = 0
	}

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
		public Power PowerRequirement { get; set; }
	}

	/// <summary>
	/// The device's location service, with the providers "gps" and "network", both on. The host
	/// gives it fixes (PushLocation) and switches providers (SetProviderEnabled); it hands both to
	/// the listeners registered for that provider, and the first GPS fix to the GPS status listeners.
	/// </summary>
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";
		internal const string KeyLocationChanged = "location";

		private readonly object sync = new object();
		private readonly Dictionary<string, bool> providers = new Dictionary<string, bool> { { GpsProvider, true }, { NetworkProvider, true } };
		private readonly HashSet<string> testProviders = new HashSet<string>();
		private readonly List<(string provider, ILocationListener listener)> listeners = new List<(string, ILocationListener)>();
		private readonly List<(string provider, PendingIntent intent)> intentRequests = new List<(string, PendingIntent)>();
		private readonly List<GpsStatus.IListener> statusListeners = new List<GpsStatus.IListener>();
		private readonly Dictionary<string, Location> lastKnown = new Dictionary<string, Location>();
		private bool hasGpsFix;

		internal LocationManager()
		{
		}

		/// <summary>The host's hook: a fix from the location's provider ("gps" when it names none).</summary>
		public void PushLocation(Location location)
		{
			Deliver(location.Provider ?? GpsProvider, location);
		}

		/// <summary>The host's hook: the user switches a provider on or off in the settings.</summary>
		public void SetProviderEnabled(string provider, bool enabled)
		{
			List<ILocationListener> targets;
			lock (sync)
			{
				if (providers.TryGetValue(provider, out var was) && was == enabled)
					return;
				providers[provider] = enabled;
				if (provider == GpsProvider && !enabled)
					hasGpsFix = false;
				targets = listeners.Where(l => l.provider == provider).Select(l => l.listener).ToList();
			}
			foreach (var listener in targets)
			{
				if (enabled)
					listener.OnProviderEnabled(provider);
				else
					listener.OnProviderDisabled(provider);
			}
		}

		public IList<string> GetProviders(bool enabledOnly)
		{
			lock (sync) return providers.Where(p => p.Value || !enabledOnly).Select(p => p.Key).ToList();
		}

		public bool IsProviderEnabled(string provider)
		{
			lock (sync) return providers.TryGetValue(provider, out var enabled) && enabled;
		}

		/// <summary>The first provider, of the enabled ones when asked; any criteria are met.</summary>
		public string GetBestProvider(Criteria criteria, bool enabledOnly)
		{
			return GetProviders(enabledOnly).FirstOrDefault();
		}

		public Location GetLastKnownLocation(string provider)
		{
			lock (sync) return lastKnown.TryGetValue(provider, out var location) ? location : null;
		}

		/// <summary>Every fix of the provider goes to the listener; a provider that is off is reported at once.</summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			bool enabled;
			lock (sync)
			{
				if (!providers.TryGetValue(provider, out enabled))
					throw new Java.Lang.IllegalArgumentException("The device has no location provider " + provider);
				listeners.Add((provider, listener));
			}
			if (!enabled)
				listener.OnProviderDisabled(provider);
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (sync) listeners.RemoveAll(l => l.listener == listener);
		}

		/// <summary>Every fix of the provider is sent with the pending intent, in the extra "location" (KeyLocationChanged).</summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, PendingIntent intent)
		{
			lock (sync)
			{
				if (!providers.ContainsKey(provider))
					throw new Java.Lang.IllegalArgumentException("The device has no location provider " + provider);
				intentRequests.RemoveAll(r => r.intent.SameAs(intent));
				intentRequests.Add((provider, intent));
			}
		}

		public void RemoveUpdates(PendingIntent intent)
		{
			lock (sync) intentRequests.RemoveAll(r => r.intent.SameAs(intent));
		}

		public bool AddGpsStatusListener(GpsStatus.IListener listener)
		{
			lock (sync) statusListeners.Add(listener);
			return true;
		}

		public void RemoveGpsStatusListener(GpsStatus.IListener listener)
		{
			lock (sync) statusListeners.Remove(listener);
		}

		public GpsStatus GetGpsStatus(GpsStatus status)
		{
			return status ?? new GpsStatus();
		}

		/// <summary>A mock provider of that name, which replaces a real one of the same name.</summary>
		public void AddTestProvider(string name, bool requiresNetwork, bool requiresSatellite, bool requiresCell, bool hasMonetaryCost, bool supportsAltitude, bool supportsSpeed, bool supportsBearing, [GeneratedEnum] Power powerRequirement, [GeneratedEnum] Accuracy accuracy)
		{
			lock (sync)
			{
				testProviders.Add(name);
				if (!providers.ContainsKey(name))
					providers[name] = false;
			}
		}

		public void SetTestProviderEnabled(string provider, bool enabled)
		{
			CheckTestProvider(provider);
			SetProviderEnabled(provider, enabled);
		}

		public void SetTestProviderLocation(string provider, Location loc)
		{
			CheckTestProvider(provider);
			loc.IsFromMockProvider = true;
			Deliver(provider, loc);
		}

		private void CheckTestProvider(string provider)
		{
			lock (sync)
			{
				if (!testProviders.Contains(provider))
					throw new Java.Lang.IllegalArgumentException("No test provider was added as " + provider);
			}
		}

		/// <summary>A provider that is off gives no fixes.</summary>
		private void Deliver(string provider, Location location)
		{
			List<ILocationListener> targets;
			List<PendingIntent> intents;
			List<GpsStatus.IListener> firstFix = new List<GpsStatus.IListener>();
			lock (sync)
			{
				if (!providers.TryGetValue(provider, out var enabled) || !enabled)
					return;
				lastKnown[provider] = location;
				targets = listeners.Where(l => l.provider == provider).Select(l => l.listener).ToList();
				intents = intentRequests.Where(r => r.provider == provider).Select(r => r.intent).ToList();
				if (provider == GpsProvider && !hasGpsFix)
				{
					hasGpsFix = true;
					firstFix = statusListeners.ToList();
				}
			}
			foreach (var listener in firstFix)
				listener.OnGpsStatusChanged(GpsEvent.FirstFix);
			foreach (var listener in targets)
				listener.OnLocationChanged(location);
			foreach (var intent in intents)
				intent.Send(fillIn => fillIn.PutExtra(KeyLocationChanged, location));
		}
	}

	public class Address : Java.Lang.Object
	{
		public string CountryCode { get; set; }
		public string Locality { get; set; }
		public string SubAdminArea { get; set; }
		public string Thoroughfare { get; set; }
	}

	/// <summary>The stand-in device has no geocoding backend.</summary>
	public sealed class Geocoder : Java.Lang.Object
	{
		public Geocoder(Context context, Java.Util.Locale locale)
		{
		}

		public static bool IsPresent
		{
			get { return false; }
		}

		public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
		{
			return Task.FromException<IList<Address>>(new Java.IO.IOException("The device has no geocoding backend"));
		}
	}
}
