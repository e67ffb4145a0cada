/*
 * Watches the device's linear-acceleration sensor and raises OnCrashDetected when any axis reading
 * reaches 20. Register hooks this object up as the sensor listener, OnSensorChanged tests each
 * reading, and Unregister detaches it. A timestamp shared by these methods limits the event to
 * once per minute.
 */
using System;
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Android.Util;
using Java.Lang;

namespace SpeedcamApp.AndroidComponents
{
    public class AndroidCrashDetector
        : Java.Lang.Object, ISensorEventListener
    {
        private readonly Context context;

        /// <summary>
        /// Time of the last raised crash in JavaSystem.NanoTime units; zero after construction or
        /// Unregister.
        /// </summary>
        private long lastCrashTimestamp;

        public event CrashDetectedHandler OnCrashDetected;

        // low-pass filter variables
        private readonly float[] gravity = new float[3];

        public AndroidCrashDetector(Context ctx)
        {
            this.context = ctx;
        }

        /// <summary>
        /// Returns quietly when the context, sensor service or linear-acceleration sensor is
        /// missing, so no events will arrive.
        /// </summary>
        public void Register()
        {
            if (this.context == null)
                return;
            var sensorManager = (SensorManager)this.context.GetSystemService(Context.SensorService);
            if (sensorManager == null)
                return;
            var linearSensor = sensorManager.GetDefaultSensor(SensorType.LinearAcceleration);

            if (linearSensor != null)
            {
                sensorManager.RegisterListener(this, linearSensor, SensorDelay.Normal);
                Log.Info("SpeedcamCrashDetector", "Registered");
            }
        }

        public void Unregister()
        {
            // Restarts the one-minute throttle before the listener is removed.
            this.lastCrashTimestamp = 0;
            var sensorManager = (SensorManager)this.context.GetSystemService(Context.SensorService);
            if (sensorManager != null)
            {
                sensorManager.UnregisterListener(this);
                Log.Info("SpeedcamCrashDetector", "Unregistered");
            }
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
            // not needed
        }

        public void OnSensorChanged(SensorEvent sensorEvent)
        {
            if (sensorEvent.Sensor.Type == SensorType.Accelerometer)
            {
                // Each axis moves 20 percent toward the new reading, e.g. estimate 0 and reading
                // 10 give about 2; the subtraction below overwrites the event's own Values.
                gravity[0] = 0.8f * gravity[0] + 0.19999999f * sensorEvent.Values[0];
                gravity[1] = 0.8f * gravity[1] + 0.19999999f * sensorEvent.Values[1];
                gravity[2] = 0.8f * gravity[2] + 0.19999999f * sensorEvent.Values[2];

                sensorEvent.Values[0] -= gravity[0];
                sensorEvent.Values[1] -= gravity[1]; 
                sensorEvent.Values[2] -= gravity[2];
            }

            // Largest absolute axis value, e.g. (3, -21, 5) gives 21, which passes the 20 check.
            var crashTreshold = System.Math.Max(System.Math.Abs(sensorEvent.Values[0]), System.Math.Abs(sensorEvent.Values[1]));
            crashTreshold = System.Math.Max(crashTreshold, System.Math.Abs(sensorEvent.Values[2]));

            if (crashTreshold >= 20f)
            {
                Log.Info("SpeedcamCrashDetector", "Crash Treshold {0}", crashTreshold);

                var nanoTime = JavaSystem.NanoTime();
                // Readings within a minute of the last raised crash are only logged, so one impact
                // fires the event once.
                if ((nanoTime - this.lastCrashTimestamp) >= 1 * 60 * 1000000000L) // 1 minute
                {
                    this.lastCrashTimestamp = nanoTime;
                    if (OnCrashDetected != null)
                        OnCrashDetected();

                    Log.Info("SpeedcamCrashDetector", "OnCrashDetected");
                }
            }
        }
    }
}
