using System;
using System.Collections.Generic;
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
        public void UnsetSettingsGiveTheirDefaultsAndValuesAreKeptAsText()
        {
            var settings = new UserSettingsManager(host.Context);
            var stored = PreferenceManager.GetDefaultSharedPreferences(host.Context);

            Assert.Equal("en", settings.Language);
            Assert.Equal(UnitSystem.Metric, settings.UnitSystem);
            Assert.Equal("M", settings.OverlaySize);
            Assert.Equal(-1f, settings.OverlaySpeedLayoutY);
            Assert.Equal(480, settings.HomeToWorkAlertTime);
            Assert.Equal(default(DateTime), settings.AppRatingCheckLaunchTime);
            Assert.Empty(settings.Places);

            settings.Dashboard_MapZoom = 15.5f;
            settings.SpeedcamsMode = SpeedcamsMode.Flat;
            settings.Places = new List<string> { "home", "work" };

            Assert.Equal("15.5", stored.GetString("Dashboard_MapZoom2", null));
            Assert.Equal(15.5f, settings.Dashboard_MapZoom);
            Assert.Equal("2", stored.GetString("usersettings_speedcamsMode", null));
            Assert.Equal(SpeedcamsMode.Flat, new UserSettingsManager(host.Context).SpeedcamsMode);
            Assert.Equal(new[] { "home", "work" }, settings.Places);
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

        [Fact]
        public void StoredNumberThatDoesNotParseThrowsOnRead()
        {
            var settings = new UserSettingsManager(host.Context);
            PreferenceManager.GetDefaultSharedPreferences(host.Context).Edit().PutString("usersettings_speedlimitpercent", "ten").Commit();

            Assert.Throws<FormatException>(() => settings.SpeedLimitPercent);
        }
    }
}
