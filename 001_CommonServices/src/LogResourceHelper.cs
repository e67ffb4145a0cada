using System.Collections.Generic;

namespace CommonServices
{
	/// <summary>
	/// Texts of the log messages, by key.
	/// </summary>
	public static class LogResourceHelper
	{
		private static readonly Dictionary<string, string> Messages = new Dictionary<string, string>
		{
			{ "mod_1480", "Speedcam download is already running" },
			{ "mod_2403", "Speedcam warning check failed" },
			{ "mod_8397", "Speedcam rating failed, kept for the next try" },
			{ "mod_8475", "Speedcam report failed, kept for the next try" },
			{ "mod_8531", "Speedcam download failed" },
			{ "mod_suspicious_gps", "Downloading speedcams around {0}, {1}" }
		};

		/// <summary>
		/// The message of a key; an unknown key is returned as it is.
		/// </summary>
		public static string GetMessage(string key)
		{
			string message;
			return Messages.TryGetValue(key, out message) ? message : key;
		}
	}
}
