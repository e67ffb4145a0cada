/*
 * Base fragment that writes a debug log line at OnCreate, OnResume, OnPause and OnStop, each after
 * the base call, tagged with the concrete fragment's full type name.
 */
using Android.App;
using Android.OS;
using A;

namespace SpeedcamApp.Fragments
{
    public class BaseFragment : Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // GetType() returns the runtime subclass, so each derived fragment logs under its own
            // name.
            LogHelper.Debug(XF.K(3635) + GetType().FullName);
        }

        public override void OnResume()
        {
            base.OnResume();
            LogHelper.Debug(XF.K(3654) + GetType().FullName);
        }

        public override void OnPause()
        {
            base.OnPause();
            LogHelper.Debug(XF.K(3673) + GetType().FullName);
        }

        public override void OnStop()
        {
            base.OnStop();
            LogHelper.Debug(XF.K(3690) + GetType().FullName);
        }

    }
}
