// Stand-in for Google Play services Location and Places (Xamarin.GooglePlayServices.Location, .Places):
// Android.Gms.Location and Android.Gms.Location.Places. The location settings check answers from the
// stand-in device's GPS provider; activity recognition hands the activities the host detects to the
// pending intents that asked for updates; the stand-in has no Places backend, so a Places query
// answers a network error with no results.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.OS;

namespace Android.Gms.Location
{
	public sealed class LocationRequest : Java.Lang.Object
	{
		public const int PriorityHighAccuracy = 100;
		private const int PriorityBalancedPowerAccuracy = 102;

		private LocationRequest()
		{
		}

		internal int Priority { get; private set; } = PriorityBalancedPowerAccuracy;

		public static LocationRequest Create()
		{
			return new LocationRequest();
		}

		public LocationRequest SetPriority(int priority)
		{
			Priority = priority;
			return this;
		}
	}

	public sealed class LocationSettingsRequest : Java.Lang.Object
	{
		private LocationSettingsRequest(List<LocationRequest> requests, bool alwaysShow)
		{
			Requests = requests;
			AlwaysShow = alwaysShow;
		}

		internal List<LocationRequest> Requests { get; }
		internal bool AlwaysShow { get; }

		public sealed class Builder : Java.Lang.Object
		{
			private readonly List<LocationRequest> requests = new List<LocationRequest>();
			private bool alwaysShow;

			public Builder AddLocationRequest(LocationRequest request) { requests.Add(request); return this; }
			public Builder SetAlwaysShow(bool show) { alwaysShow = show; return this; }

			public LocationSettingsRequest Build()
			{
				return new LocationSettingsRequest(new List<LocationRequest>(requests), alwaysShow);
			}
		}
	}

	public static class LocationSettingsStatusCodes
	{
		public const int Success = 0;
		public const int ResolutionRequired = 6;
		public const int SettingsChangeUnavailable = 8502;
	}

	public sealed class LocationSettingsResult : Java.Lang.Object
	{
		internal LocationSettingsResult(Statuses status)
		{
			Status = status;
		}

		public Statuses Status { get; }
	}

	public interface ISettingsApi : Android.Runtime.IJavaObject
	{
		IPendingResult CheckLocationSettings(IGoogleApiClient client, LocationSettingsRequest locationSettingsRequest);
	}

	public static class LocationServices
	{
		public static readonly Api API = new Api("LocationServices.API");

		public static ISettingsApi SettingsApi { get; } = new Settings();

		/// <summary>Satisfied when the device's GPS provider is on (a high-accuracy request needs it); otherwise the user could switch it on.</summary>
		private sealed class Settings : Java.Lang.Object, ISettingsApi
		{
			/// <summary>
			/// Unlike the Play services settings API, which checks each request's priority against
			/// the device's location settings, this stub ignores the client, the requests and
			/// AlwaysShow and checks only the GPS provider. A balanced-power request therefore
			/// fails too when GPS is off, and SettingsChangeUnavailable is never returned.
			/// </summary>
			public IPendingResult CheckLocationSettings(IGoogleApiClient client, LocationSettingsRequest locationSettingsRequest)
			{
				var manager = (LocationManager)Host.GetSystemService(Context.LocationService);
				var gpsOn = manager.IsProviderEnabled(LocationManager.GpsProvider);
				var status = gpsOn
					? new Statuses(LocationSettingsStatusCodes.Success, null)
					: new Statuses(LocationSettingsStatusCodes.ResolutionRequired, "Location settings are not satisfied");
				return new ReadyResult(new LocationSettingsResult(status));
			}
		}
	}

	public class DetectedActivity : Java.Lang.Object
	{
		public const int InVehicle = 0;
		public const int OnBicycle = 1;
		public const int OnFoot = 2;
		public const int Still = 3;
		public const int Tilting = 5;
		public const int Walking = 7;
		public const int Running = 8;

		internal DetectedActivity(int activityType, int confidence)
		{
			Type = activityType;
			Confidence = confidence;
		}

		public int Type { get; }
		public int Confidence { get; }
	}

	/// <summary>A recognition result, carried by the intent of the pending intent that asked for updates.</summary>
	public class ActivityRecognitionResult : Java.Lang.Object, IParcelable
	{
		internal const string Extra = "com.google.android.location.internal.EXTRA_ACTIVITY_RESULT";

		internal ActivityRecognitionResult(IList<DetectedActivity> probableActivities)
		{
			ProbableActivities = probableActivities;
		}

		public IList<DetectedActivity> ProbableActivities { get; }

		public static bool HasResult(Intent intent)
		{
			return intent != null && intent.GetParcelableExtra(Extra) is ActivityRecognitionResult;
		}

		public static ActivityRecognitionResult ExtractResult(Intent intent)
		{
			return intent?.GetParcelableExtra(Extra) as ActivityRecognitionResult;
		}
	}

	public interface IActivityRecognitionApi : Android.Runtime.IJavaObject
	{
		IPendingResult RequestActivityUpdates(IGoogleApiClient client, long detectionIntervalMillis, PendingIntent callbackIntent);
		IPendingResult RemoveActivityUpdates(IGoogleApiClient client, PendingIntent callbackIntent);
	}

	public static class ActivityRecognition
	{
		public static readonly Api API = new Api("ActivityRecognition.API");

		public static IActivityRecognitionApi ActivityRecognitionApi { get; } = new Recognition();

		/// <summary>
		/// The host's hook: the activities the device detects, each with its confidence (0 to 100).
		/// Each pending intent that asked for updates is sent a result, most probable activity first.
		/// </summary>
		public static void PushActivities(params (int activityType, int confidence)[] activities)
		{
			var detected = activities.Select(a => new DetectedActivity(a.activityType, a.confidence)).OrderByDescending(a => a.Confidence).ToList();
			((Recognition)ActivityRecognitionApi).Deliver(new ActivityRecognitionResult(detected));
		}

		/// <summary>Keeps the pending intents that asked for updates and sends each result with them.</summary>
		private sealed class Recognition : Java.Lang.Object, IActivityRecognitionApi
		{
			private readonly List<PendingIntent> requests = new List<PendingIntent>();

			internal void Deliver(ActivityRecognitionResult result)
			{
				List<PendingIntent> targets;
				lock (requests) targets = new List<PendingIntent>(requests);
				foreach (var request in targets)
					request.Send(intent => intent.PutExtra(ActivityRecognitionResult.Extra, result));
			}

			/// <summary>
			/// Unlike Play services, which delivers results about once per detection interval, this
			/// stub ignores the client and detectionIntervalMillis. Results reach the pending
			/// intent only when the host calls PushActivities.
			/// </summary>
			public IPendingResult RequestActivityUpdates(IGoogleApiClient client, long detectionIntervalMillis, PendingIntent callbackIntent)
			{
				lock (requests)
				{
					requests.RemoveAll(r => r.SameAs(callbackIntent));
					requests.Add(callbackIntent);
				}
				return new ReadyResult(new Statuses(CommonStatusCodes.Success, null));
			}

			public IPendingResult RemoveActivityUpdates(IGoogleApiClient client, PendingIntent callbackIntent)
			{
				lock (requests) requests.RemoveAll(r => r.SameAs(callbackIntent));
				return new ReadyResult(new Statuses(CommonStatusCodes.Success, null));
			}
		}
	}
}

namespace Android.Gms.Location.Places
{
	public class AutocompleteFilter : Java.Lang.Object
	{
		private AutocompleteFilter()
		{
		}
	}

	/// <summary>Results of a Places query; Get gives an item as a plain Java object, as the binding does.</summary>
	public abstract class AbstractDataBuffer : Java.Lang.Object
	{
		private readonly List<Java.Lang.Object> items;

		internal AbstractDataBuffer(Statuses status, List<Java.Lang.Object> items)
		{
			Status = status;
			this.items = items;
		}

		public Statuses Status { get; }

		public int Count
		{
			get { return items.Count; }
		}

		public Java.Lang.Object Get(int position)
		{
			return items[position];
		}

		public void Release()
		{
			items.Clear();
		}
	}

	public class AutocompletePredictionBuffer : AbstractDataBuffer
	{
		internal AutocompletePredictionBuffer(Statuses status, List<Java.Lang.Object> items) : base(status, items)
		{
		}
	}

	public interface IPlace : Android.Runtime.IJavaObject
	{
		LatLng LatLng { get; }
	}

	public class PlaceBuffer : AbstractDataBuffer
	{
		internal PlaceBuffer(Statuses status, List<Java.Lang.Object> items) : base(status, items)
		{
		}
	}

	public interface IGeoDataApi : Android.Runtime.IJavaObject
	{
		IPendingResult GetAutocompletePredictions(IGoogleApiClient client, string query, LatLngBounds bounds, AutocompleteFilter filter);
		IPendingResult GetPlaceById(IGoogleApiClient client, params string[] placeIds);
	}

	public static class Places
	{
		public static readonly Api GEO_DATA_API = new Api("Places.GEO_DATA_API");
		public static readonly Api PLACE_DETECTION_API = new Api("Places.PLACE_DETECTION_API");

		public static IGeoDataApi GeoDataApi { get; } = new GeoData();

		/// <summary>The stand-in has no Places backend: every query answers a network error with no results.</summary>
		private sealed class GeoData : Java.Lang.Object, IGeoDataApi
		{
			public IPendingResult GetAutocompletePredictions(IGoogleApiClient client, string query, LatLngBounds bounds, AutocompleteFilter filter)
			{
				return new ReadyResult(new AutocompletePredictionBuffer(NoBackend(), new List<Java.Lang.Object>()));
			}

			public IPendingResult GetPlaceById(IGoogleApiClient client, params string[] placeIds)
			{
				return new ReadyResult(new PlaceBuffer(NoBackend(), new List<Java.Lang.Object>()));
			}

			private static Statuses NoBackend()
			{
				return new Statuses(CommonStatusCodes.NetworkError, "The stand-in has no Places backend");
			}
		}
	}
}
