/*
 * Starts the app's background services after the device finishes booting, including the standard
 * boot broadcast and two quick-boot power-on variants.
 */
using Android.App;
using Android.Content;
using AndroidServices;

namespace SpeedcamApp.AndroidComponents.BroadcastReceivers
{
    [BroadcastReceiver]
    [IntentFilter(new[] {
         Android.Content.Intent.ActionBootCompleted,
         @"android.intent.action.QUICKBOOT_POWERON",
         @"com.htc.intent.action.QUICKBOOT_POWERON"
     })]
    public class BootCompleteReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Intents without an action are ignored, and only the three boot actions listed in the
            // filter start anything.
            if (intent == null || string.IsNullOrEmpty(intent.Action))
                return;
            if (intent.Action.Equals(Android.Content.Intent.ActionBootCompleted) ||
                intent.Action.Equals(@"android.intent.action.QUICKBOOT_POWERON") ||
                intent.Action.Equals(@"com.htc.intent.action.QUICKBOOT_POWERON"))
            {
                //Start the background service
                context.StartService(new Intent(context, typeof(AndroidFloatingCarDataService)));
                // Settings are read through a new manager wrapping the receiver context;
                // AutostartService starts only when AutoStart is enabled, while the floating car
                // data service starts on every boot.
                var userSettings = new UserSettingsManager(new ContextWrapper(context));
                if (userSettings.AutoStart)
                {
                    //Start the autostart background service
                    context.StartService(new Intent(context, typeof(AutostartService)));
                }
            }
        }
    }
}
