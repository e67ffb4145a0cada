// Stand-in for Mono.Android: Android.Provider (Settings, Settings.Secure, ThumbnailKind).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;

namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

		/// <summary>The device's secure settings: mock locations off, and an id made from the host's name.</summary>
		public static class Secure
		{
			public const string AndroidId = "android_id";
			public const string MockLocation = "mock_location";

			private static readonly Dictionary<string, string> values = new Dictionary<string, string>
			{
				{ MockLocation, "0" },
				{ AndroidId, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(System.Environment.MachineName)), 0, 8).ToLowerInvariant() }
			};

			public static string GetString(ContentResolver resolver, string name)
			{
				lock (values) return values.TryGetValue(name, out var value) ? value : null;
			}

			public static bool PutString(ContentResolver resolver, string name, string value)
			{
				// Any app may write here, while Android requires WRITE_SECURE_SETTINGS.
				lock (values) values[name] = value;
				return true;
			}
		}
	}

	public enum ThumbnailKind
	{
		MicroKind = 3
	}
}
