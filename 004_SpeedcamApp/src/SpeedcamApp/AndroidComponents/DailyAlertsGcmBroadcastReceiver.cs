/*
 * Takes GCM push broadcasts for the app's own package, meaning received messages, registration
 * results and retries, accepts them only from senders holding the C2DM SEND permission, and hands
 * them to DailyAlertsGcmService.
 */
#region

using Android.App;
using Android.Content;
using Gcm.Client;

#endregion

namespace SpeedcamApp.AndroidComponents
{
	[BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
	[IntentFilter(new[]
	{
		"com.google.android.c2dm.intent.RECEIVE"
	}, Categories = new[]
	{
		"@PACKAGE_NAME@"
	})]
	[IntentFilter(new[]
	{
		"com.google.android.c2dm.intent.REGISTRATION"
	}, Categories = new[]
	{
		"@PACKAGE_NAME@"
	})]
	[IntentFilter(new[]
	{
		"com.google.android.gcm.intent.RETRY"
	}, Categories = new[]
	{
		"@PACKAGE_NAME@"
	})]
	public class DailyAlertsGcmBroadcastReceiver : GcmBroadcastReceiverBase<DailyAlertsGcmService>
	{
		// The DailyAlertsGcmService constructor reads this array and passes it to GcmServiceBase.
		public static string[] SENDER_IDS = new[] { A.XF.K(3405) };
	}
}
