// Stand-in for Google Play services Base/Basement (Xamarin.GooglePlayServices.Base): Android.Gms.Common
// and Android.Gms.Common.Apis. Play services are available on the stand-in device: a client connects at
// once (OnConnected) and a pending result is ready at once.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Util.Concurrent;

namespace Android.Gms.Common
{
	public sealed class ConnectionResult : Java.Lang.Object
	{
		public const int Success = 0;
	}

	public class GoogleApiAvailability : Java.Lang.Object
	{
		private GoogleApiAvailability()
		{
		}

		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

		/// <summary>The stand-in device has Play services: ConnectionResult.Success.</summary>
		public int IsGooglePlayServicesAvailable(Context context)
		{
			return ConnectionResult.Success;
		}
	}

	public class GooglePlayServicesNotAvailableException : Java.Lang.Exception
	{
		public GooglePlayServicesNotAvailableException(int errorCode) : base("Google Play services not available: " + errorCode)
		{
		}
	}

	public class GooglePlayServicesRepairableException : Java.Lang.Exception
	{
		public GooglePlayServicesRepairableException(int connectionStatusCode, string msg, Intent intent) : base(msg)
		{
		}
	}
}

namespace Android.Gms.Common.Apis
{
	/// <summary>An API that a client can be built for.</summary>
	public sealed class Api : Java.Lang.Object
	{
		internal Api(string name)
		{
		}
	}

	/// <summary>Common status codes of Play services.</summary>
	internal static class CommonStatusCodes
	{
		public const int Success = 0;
		public const int NetworkError = 7;
	}

	/// <summary>A result's status; a status that needs a resolution has none the stand-in can start.</summary>
	public sealed class Statuses : Java.Lang.Object
	{
		internal Statuses(int statusCode, string message)
		{
			StatusCode = statusCode;
		}

		public int StatusCode { get; }

		public bool IsSuccess
		{
			get { return StatusCode <= 0; }
		}

		/// <summary>No system dialog can resolve it on the stand-in device.</summary>
		public void StartResolutionForResult(Activity activity, int requestCode)
		{
			throw new IntentSender.SendIntentException("no resolution for status " + StatusCode);
		}
	}

	public interface IResultCallback : IJavaObject
	{
		void OnResult(Java.Lang.Object result);
	}

	public interface IPendingResult : IJavaObject
	{
		Java.Lang.Object Await(long time, TimeUnit units);
		void SetResultCallback(IResultCallback callback);
		void SetResultCallback(IResultCallback callback, long maxTime, TimeUnit timeUnit);
	}

	/// <summary>A result that is ready at once: a callback gets it when it is set.</summary>
	internal sealed class ReadyResult : Java.Lang.Object, IPendingResult
	{
		private readonly Java.Lang.Object result;

		internal ReadyResult(Java.Lang.Object result)
		{
			this.result = result;
		}

		public Java.Lang.Object Await(long time, TimeUnit units)
		{
			return result;
		}

		public void SetResultCallback(IResultCallback callback)
		{
			callback.OnResult(result);
		}

		public void SetResultCallback(IResultCallback callback, long maxTime, TimeUnit timeUnit)
		{
			callback.OnResult(result);
		}
	}

	public interface IGoogleApiClientConnectionCallbacks : IJavaObject
	{
		void OnConnected(Bundle connectionHint);
		void OnConnectionSuspended(int cause);
	}

	public interface IGoogleApiClientOnConnectionFailedListener : IJavaObject
	{
		void OnConnectionFailed(ConnectionResult result);
	}

	public interface IGoogleApiClient : IJavaObject
	{
		bool IsConnected { get; }
		bool IsConnecting { get; }
		void Connect();
		void Disconnect();
	}

	public class GoogleApiClientBuilder : Java.Lang.Object
	{
		private readonly List<Api> apis = new List<Api>();
		private readonly List<IGoogleApiClientConnectionCallbacks> callbacks = new List<IGoogleApiClientConnectionCallbacks>();

		public GoogleApiClientBuilder(Context context)
		{
		}

		public GoogleApiClientBuilder AddApi(Api api) { apis.Add(api); return this; }
		public GoogleApiClientBuilder AddConnectionCallbacks(IGoogleApiClientConnectionCallbacks listener) { callbacks.Add(listener); return this; }
		public GoogleApiClientBuilder AddOnConnectionFailedListener(IGoogleApiClientOnConnectionFailedListener listener) { return this; }

		/// <summary>Throws IllegalArgumentException without an API.</summary>
		public IGoogleApiClient Build()
		{
			if (apis.Count == 0)
				throw new Java.Lang.IllegalArgumentException("A client needs at least one API (AddApi)");
			return new Client(callbacks);
		}

		/// <summary>Connects at once and tells its connection callbacks (OnConnected).</summary>
		private sealed class Client : Java.Lang.Object, IGoogleApiClient
		{
			private readonly List<IGoogleApiClientConnectionCallbacks> callbacks;

			internal Client(List<IGoogleApiClientConnectionCallbacks> callbacks)
			{
				this.callbacks = new List<IGoogleApiClientConnectionCallbacks>(callbacks);
			}

			public bool IsConnected { get; private set; }

			public bool IsConnecting
			{
				get { return false; }
			}

			public void Connect()
			{
				if (IsConnected)
					return;
				IsConnected = true;
				foreach (var callback in callbacks.ToArray())
					callback.OnConnected(null);
			}

			public void Disconnect()
			{
				IsConnected = false;
			}
		}
	}
}
