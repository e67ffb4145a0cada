using System;
using System.Diagnostics;

using Android.App;
using Android.Content;
using Android.Runtime;

namespace SpeedcamApp.AndroidComponents
{
    [Application(Debuggable = false, Icon = "@drawable/icon")]
    public class SpeedcamApplication : Application
    {
        public SpeedcamApplication(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();

#if !DEBUG
            AppDomain.CurrentDomain.UnhandledException += HandleAppDomainUnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidEnvironmentUnhandledExceptionRaiser;
#endif

            Debug.WriteLine("SpeedcamApplication.OnCreate()");
        }

        protected override void Dispose(bool disposing)
        {
#if !DEBUG
            AppDomain.CurrentDomain.UnhandledException -= HandleAppDomainUnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser -= HandleAndroidEnvironmentUnhandledExceptionRaiser;
#endif

            base.Dispose(disposing);
        }

        void HandleAppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        void HandleAndroidEnvironmentUnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
        }
    }
}
