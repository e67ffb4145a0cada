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

            Assert.False(stored.Contains("usersettings_speedalerttype"));
            Assert.Equal(SpeedAlertState.Fixed, settings.SpeedAlertState);
            settings.SpeedAlertValue = 0;
            Assert.Equal(SpeedAlertState.Fixed, settings.SpeedAlertState);
        }
    }
}
