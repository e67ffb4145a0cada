// Stand-in for Mono.Android: Android.Net (ConnectivityManager, NetworkInfo, Uri) and Android.Net.Wifi.
using Android.App;
using Android.Content;

namespace Android.Net
{
	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1,
		Ethernet = 9
	}

	public class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(ConnectivityType type, bool isConnected, bool isRoaming)
		{
			Type = type;
			IsConnected = isConnected;
			IsRoaming = isRoaming;
		}

		public ConnectivityType Type { get; }
		public bool IsConnected { get; }
		public bool IsRoaming { get; }
	}

	/// <summary>The device's network: connected Wi-Fi until the host changes it (SetActiveNetwork).</summary>
	public class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

		private volatile NetworkInfo active = new NetworkInfo(ConnectivityType.Wifi, true, false);

		internal ConnectivityManager()
		{
		}

		public NetworkInfo ActiveNetworkInfo
		{
			get { return active; }
		}

		/// <summary>
		/// The host's hook: the device's active network changes (null type: no network), and the
		/// system broadcasts ConnectivityAction, as Android does.
		/// </summary>
		public void SetActiveNetwork(ConnectivityType? type, bool isConnected = true, bool isRoaming = false)
		{
			active = type == null ? null : new NetworkInfo(type.Value, isConnected, isRoaming);
			Host.SendBroadcast(Application.Context, new Intent(ConnectivityAction));
		}
	}

	/// <summary>Only named by the code (an alias); none of its members is used.</summary>
	public abstract class Uri : Java.Lang.Object
	{
	}
}

namespace Android.Net.Wifi
{
	public enum WifiState
	{
		Disabling = 0,
		Disabled = 1,
		Enabling = 2,
		Enabled = 3,
		Unknown = 4
	}

	public class WifiInfo : Java.Lang.Object
	{
		/// <summary>What Android 6 and later report to apps instead of the real address.</summary>
		public string MacAddress
		{
			get { return "02:00:00:00:00:00"; }
		}
	}

	public class WifiManager : Java.Lang.Object
	{
		internal WifiManager()
		{
		}

		public WifiState WifiState { get; private set; } = WifiState.Enabled;

		public WifiInfo ConnectionInfo
		{
			get { return new WifiInfo(); }
		}

		public bool SetWifiEnabled(bool enabled)
		{
			WifiState = enabled ? WifiState.Enabled : WifiState.Disabled;
			return true;
		}
	}
}

namespace Android.Telephony
{
	/// <summary>The stand-in device has no telephony: GetSystemService("phone") gives null.</summary>
	public class TelephonyManager : Java.Lang.Object
	{
		private TelephonyManager()
		{
		}

		public string DeviceId
		{
			get { return null; }
		}
	}
}
