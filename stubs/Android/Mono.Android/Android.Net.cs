// Stand-in for Mono.Android: Android.Net (ConnectivityManager, NetworkInfo, Uri), Android.Net.Wifi and
// Android.Telephony (TelephonyManager).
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

	/// <summary>A URI kept as its text: scheme, then "//authority/path" or an opaque part.</summary>
	public abstract class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		private readonly string text;

		private protected Uri(string text)
		{
			this.text = text;
		}

		internal string Scheme
		{
			get
			{
				var colon = text.IndexOf(':');
				var end = text.IndexOfAny(new[] { '/', '?', '#' });
				return colon > 0 && (end < 0 || colon < end) ? text.Substring(0, colon) : null;
			}
		}

		/// <summary>The part between "//" and the next "/", "?" or "#"; null for an opaque URI.</summary>
		internal string Authority
		{
			get
			{
				var rest = Scheme == null ? text : text.Substring(Scheme.Length + 1);
				if (!rest.StartsWith("//", System.StringComparison.Ordinal))
					return null;
				rest = rest.Substring(2);
				var end = rest.IndexOfAny(new[] { '/', '?', '#' });
				return end < 0 ? rest : rest.Substring(0, end);
			}
		}

		public static Uri Parse(string uriString)
		{
			if (uriString == null)
				throw new Java.Lang.NullPointerException("uriString");
			return new StringUri(uriString);
		}

		/// <summary>An opaque URI, such as "mailto:someone@example.org"; the parts are encoded.</summary>
		public static Uri FromParts(string scheme, string ssp, string fragment)
		{
			var text = scheme + ":" + System.Uri.EscapeDataString(ssp ?? "");
			return new StringUri(fragment == null ? text : text + "#" + System.Uri.EscapeDataString(fragment));
		}

		public static Uri FromFile(Java.IO.File file)
		{
			return new StringUri("file://" + file.AbsolutePath);
		}

		public override string ToString()
		{
			return text;
		}

		private sealed class StringUri : Uri
		{
			internal StringUri(string text) : base(text)
			{
			}
		}
	}
}

namespace Android.Net.Wifi
{
	public enum WifiState
	{
		Disabled = 1,
		Enabled = 3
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
