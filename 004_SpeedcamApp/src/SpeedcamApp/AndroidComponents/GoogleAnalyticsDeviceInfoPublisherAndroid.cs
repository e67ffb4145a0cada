/*
 * Gives the device-info service base class a fixed application name and passes the context wrapper
 * through unchanged.
 */
using Android.Content;
using Android.Gms.Analytics;
using AndroidServices;

namespace SpeedcamApp.AndroidComponents
{
	internal class GoogleAnalyticsDeviceInfoPublisherAndroid : AndroidDeviceInfoService
	{
		public GoogleAnalyticsDeviceInfoPublisherAndroid(ContextWrapper contextWrapper)
			: base(contextWrapper)
		{
		}


		public override string AppName
		{
			get { return "SpeedcamApp"; }
		}
	}
}
