/*
 * Adds a back-stack extension for fragment transactions; the three logging helpers have empty
 * bodies, so calling them does nothing.
 */
using Android.App;

namespace SpeedcamApp
{	
	static class AndroidValidationExtension
	{
		public static void AddLineToHistory(this FragmentTransaction fragmentTransaction, string tag)
		{
			fragmentTransaction.AddToBackStack(tag);
		}

		public static void LogDebug(string message)
		{
		}

		public static void LogInfo(string message)
		{
		}

		public static void LogWarning(string message)
		{
		}
	}

}
