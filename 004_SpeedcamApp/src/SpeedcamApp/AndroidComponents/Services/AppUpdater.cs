using Android.Content;

namespace Contracts.Services
{
    /// <summary>
    /// Result of an update check: true while an update of the app is being installed.
    /// </summary>
    public delegate void UpChecked(bool found);

    /// <summary>
    /// Watches for an update of this app's own package. The package manager removes the old
    /// version and then adds the new one, so a removal of the package reports an update found and
    /// the following addition reports that none is pending any more. Start reports the state at
    /// once: no update is being installed while the app itself is running.
    /// </summary>
    public class AppUpdater : BroadcastReceiver
    {
        private const string PackageScheme = "package:";

        public event UpChecked UpdateChecked;

        public override void OnReceive(Context context, Intent intent)
        {
            // Package broadcasts carry the package as "package:<name>"; other apps are ignored.
            if (intent.Data == null || intent.Data.ToString() != PackageScheme + context.PackageName)
            {
                return;
            }

            if (intent.Action == Intent.ActionPackageRemoved)
            {
                OnUpdateChecked(true);
            }
            else if (intent.Action == Intent.ActionPackageAdded)
            {
                OnUpdateChecked(false);
            }
        }

        public void Start(Context context)
        {
            if (context == null)
                return;

            // Both filters register the same receiver, so one unregister call in Stop removes both.
            var removedFilter = new IntentFilter(Intent.ActionPackageRemoved);
            removedFilter.AddDataScheme("package");
            context.RegisterReceiver(this, removedFilter);

            var addedFilter = new IntentFilter(Intent.ActionPackageAdded);
            addedFilter.AddDataScheme("package");
            context.RegisterReceiver(this, addedFilter);

            OnUpdateChecked(false);
        }

        public void Stop(Context context)
        {
            if (context == null)
                return;

            context.UnregisterReceiver(this);
        }

        private void OnUpdateChecked(bool found)
        {
            if (UpdateChecked != null)
            {
                UpdateChecked(found);
            }
        }
    }
}
