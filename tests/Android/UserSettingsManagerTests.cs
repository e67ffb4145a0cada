using System.Globalization;
using Android.Preferences;
using AndroidServices;
using Model;
using Xunit;

namespace Tests.AndroidServices
{
    [Collection("Android host")]
    public class UserSettingsManagerTests
    {
        private readonly AndroidHost host;

        public UserSettingsManagerTests(AndroidHost host)
        {
            this.host = host;
        }

        [Fact]
        public void SpeedAlertStateIsDerivedOnceFromTheOlderAlertValue()
        {
            var settings = new UserSettingsManager(host.Context);
            var stored = PreferenceManager.GetDefaultSharedPreferences(host.Context);
            settings.SpeedAlertValue = 90;

            // Setting the older value does not store an alert type.
            Assert.False(stored.Contains("usersettings_speedalerttype"));
            // With no stored type, a nonzero alert value reads as Fixed.
            Assert.Equal(SpeedAlertState.Fixed, settings.SpeedAlertState);
            // Once derived, the state no longer follows the value, so zero still reads as Fixed.
            settings.SpeedAlertValue = 0;
            Assert.Equal(SpeedAlertState.Fixed, settings.SpeedAlertState);
        }

        [Fact]
        public void NumbersAndTimesSavedUnderOneCultureReadBackUnderAnother()
        {
            var settings = new UserSettingsManager(host.Context);
            var launch = new System.DateTime(2026, 3, 4, 10, 0, 0);
            var saved = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                settings.OverlaySpeedLayoutX = 0.25f;
                settings.AppRatingTripDistance = 1234.5;
                settings.AppRatingCheckLaunchTime = launch;

                // cs-CZ writes 1234.5 as "1234,5", so these values must be stored in a form that
                // does not depend on the culture to read back equal.
                CultureInfo.CurrentCulture = new CultureInfo("cs-CZ");
                Assert.Equal(0.25f, settings.OverlaySpeedLayoutX);
                Assert.Equal(1234.5, settings.AppRatingTripDistance);
                Assert.Equal(launch, settings.AppRatingCheckLaunchTime);
            }
            finally
            {
                // The culture is restored so later tests are unaffected.
                CultureInfo.CurrentCulture = saved;
            }
        }
    }
}
