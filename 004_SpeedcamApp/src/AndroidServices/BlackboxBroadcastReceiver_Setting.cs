/*
 * Reports package installs and removals to one subscriber through the Changed event: true for an
 * added package, false for a removed one, for any package. RegisterReceiver_Setting registers the
 * same receiver for both broadcasts. Each filter needs the "package" data scheme because these
 * broadcasts carry a package URI and would not match otherwise. UnregisterReceiver_Setting drops
 * both registrations with one call.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;



namespace AndroidServices
{
	class BlackboxBroadcastReceiver_Setting : BroadcastReceiver
	{
		public delegate void HandleSettingChanged(bool on);

		public event HandleSettingChanged Changed;

		public override void OnReceive(Context context, Intent intent)
		{
			// With no subscriber the broadcast is ignored, and so is any other action.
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

			var packageAddedFilter = new IntentFilter(Intent.ActionPackageAdded);
			packageAddedFilter.AddDataScheme("package");
			context.RegisterReceiver(this, packageAddedFilter);

			var packageRemovedFilter = new IntentFilter(Intent.ActionPackageRemoved);
			packageRemovedFilter.AddDataScheme("package");
			context.RegisterReceiver(this, packageRemovedFilter);

		}

		public void UnregisterReceiver_Setting(Context context)
		{
			if (context == null)
				return;

			context.UnregisterReceiver(this);
		}
	}
}
