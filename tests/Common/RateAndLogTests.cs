using System;
using System.IO;
using System.Linq;
using CommonServices;
using Xunit;

namespace Tests.Common
{
    public class RateCheckerTests
    {
        private static FakeSettings ThreeDaysUsed()
        {
            // 3.1 days clears the three-day wait, and the matching version keeps the stored
            // counters.
            return new FakeSettings { AppRatingVersion = "2.0", AppRatingCheckLaunchTime = DateTime.Now.AddDays(-3.1) };
        }

        [Fact]
        public void FirstStartOrNewVersionRestartsTheCount()
        {
            var first = new FakeSettings();
            // The first start stores the version and the current time as launch time, so no prompt
            // comes at once.
            Assert.False(new RateChecker(first, "2.0").IsRateable());
            Assert.Equal("2.0", first.AppRatingVersion);
            Assert.InRange(first.AppRatingCheckLaunchTime, DateTime.Now.AddMinutes(-1), DateTime.Now);

            var upgraded = ThreeDaysUsed();
            upgraded.AppRatingVersion = "1.9";
            upgraded.AppRatingReportCount = 5;
            upgraded.AppRatingSpeedAlert = true;
            Assert.False(new RateChecker(upgraded, "2.0").IsRateable());
            // A version change clears the counters.
            Assert.Equal(0, upgraded.AppRatingReportCount);
            Assert.False(upgraded.AppRatingSpeedAlert);
        }

        [Fact]
        public void PromptNeedsThreeDaysAndTwoOfFourUses()
        {
            var checker = new RateChecker(ThreeDaysUsed(), "2.0");
            // One report and 49.9 km each fall short, so only the speed alert counts. A second
            // report makes two uses.
            checker.Reports = 1;
            checker.TripDistance = 49.9;
            checker.SpeedAlert = true;
            Assert.False(checker.IsRateable());
            checker.Reports = 2;
            Assert.True(checker.IsRateable());

            // A speed camera and a trip distance of 50 are two uses, but 2.9 days is short of
            // three.
            var young = new FakeSettings { AppRatingVersion = "2.0", AppRatingCheckLaunchTime = DateTime.Now.AddDays(-2.9), AppRatingSpeedCamera = true, AppRatingTripDistance = 50 };
            Assert.False(new RateChecker(young, "2.0").IsRateable());
            young.AppRatingCheckLaunchTime = DateTime.Now.AddDays(-3.1);
            Assert.True(new RateChecker(young, "2.0").IsRateable());
        }

        [Fact]
        public void TurnedOffStaysOff()
        {
            var settings = ThreeDaysUsed();
            settings.AppRatingSpeedAlert = settings.AppRatingSpeedCamera = true;
            // Turning rating off is kept in settings. A new checker, even for a new version,
            // neither resets the stored version nor prompts.
            new RateChecker(settings, "2.0").Enabled = false;

            var checker = new RateChecker(settings, "3.0");
            checker.Reports = 4;

            Assert.False(checker.IsRateable());
            Assert.Equal("2.0", settings.AppRatingVersion);
            // Reports set on a turned-off checker are not stored.
            Assert.Equal(0, settings.AppRatingReportCount);
        }
    }

    public class RollingLogTests
    {
        [Fact]
        public void LogFileRollsPastItsSize()
        {
            // LoggingService opens the file and a new handler of 32000 bytes for every line.
            var path = Path.GetTempFileName();
            try
            {
                for (int i = 1; i <= 321; i++)
                    using (var file = File.Open(path, FileMode.OpenOrCreate))
                        new RollingLogHandler(file, 32000).WriteLine(("line " + i).PadRight(99, '.'));

                using var log = File.Open(path, FileMode.Open);
                // A 4-byte header followed by 32000 bytes of lines.
                Assert.Equal(4 + 320 * 100, log.Length);           // line 321 went back to the start
                var text = new RollingLogHandler(log, 32000).GetLog();
                Assert.Equal(104, text.Position);
                var lines = text.LogText.Split('\n', StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(320, lines.Length);
                Assert.StartsWith("line 2.", lines.First());
                Assert.StartsWith("line 321.", lines.Last());
            }
            finally { File.Delete(path); }
        }
    }
}
