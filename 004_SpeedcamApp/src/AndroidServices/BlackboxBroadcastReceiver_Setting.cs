using System;
using Android.App;
using Android.Content;
using Android.OS;



namespace AndroidServices
{
	/// <summary>
	/// Raises Changed with true when a package is installed and false when one is removed.
	/// </summary>
	class BlackboxBroadcastReceiver_Setting : BroadcastReceiver
	{
		public delegate void HandleSettingChanged(bool on);

		public event HandleSettingChanged Changed;

		public override void OnReceive(Context context, Intent intent)
		{
			// Without subscribers the broadcast is ignored.
			if (Changed != null)
			{
				if (intent.Action == Intent.ActionPackageAdded)
				{
					Changed(true);
				}
				else if (intent.Action == Intent.ActionPackageRemoved)
				{
					Changed(false);
				}
			}
		}

		public void RegisterReceiver_Setting(Context context)
		{
			if (context == null)
				return;

			var actionCallAcceptedIntentFilter = new IntentFilter(Intent.ActionPackageAdded);
			actionCallAcceptedIntentFilter.AddDataScheme("package");
			var actionCallAcceptedIntent = context.RegisterReceiver(this, actionCallAcceptedIntentFilter);

			var actionCallEndedIntentFilter = new IntentFilter(Intent.ActionPackageRemoved);
			actionCallEndedIntentFilter.AddDataScheme("package");
			// Both filters register the same receiver object, so one unregister call removes both.
			var actionCallEndedIntent = context.RegisterReceiver(this, actionCallEndedIntentFilter);

		}

		public void UnregisterReceiver_Setting(Context context)
		{
			if (context == null)
				return;

			context.UnregisterReceiver(this);
		}
	}
}
