using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;
using Android.Preferences;
using CommonServices;
using CommonServices.EventTracking;
using Contracts;
using Model;
using Model.EventTracking;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents;
using SpeedcamApp.Widget;
using Tests.AndroidServices;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The app's own parts through the stand-in host, with the app's [Application] as context.
    /// </summary>
    [Collection("Android host")]
    public class SpeedcamAppTests : IDisposable
    {
        private readonly Context previous;
        private readonly Application application;

        public SpeedcamAppTests(AndroidHost host)
        {
            previous = Application.Context;
            application = new SpeedcamApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            // Services and broadcasts in these tests resolve against the app's Application;
            // Dispose puts the previous context back.
            Application.Context = application;
        }

        public void Dispose()
        {
            // Deactivated only if a test left MainService running, so the next test starts without
            // it.
            if (MainService.Ready)
                MainService.Instance.Deactivate();
            // What a boot started, and the autostart switch a test turned on.
            application.StopService(new Intent(application, typeof(AutostartService)));
            application.StopService(new Intent(application, typeof(AndroidFloatingCarDataService)));
            PreferenceManager.GetDefaultSharedPreferences(application).Edit().PutBoolean("usersettings_autoStart", false).Commit();
            Application.Context = previous;
        }

        private MainService StartMainService()
        {
            application.StartService(new Intent(application, typeof(MainService)));
            // The service is expected to be ready as soon as StartService returns.
            Assert.True(MainService.Ready);
            return MainService.Instance;
        }

        [Fact]
        public void MainServiceMakesTheServicesAndHandsEachFixToScreensAndTripLog()
        {
            var service = StartMainService();
            var fixes = new List<GpsLocation>();
            service.OnGpsLocationChanged += fixes.Add;
            var locations = (LocationManager)application.GetSystemService(Context.LocationService);
            var start = DateTimeOffset.UtcNow.AddMinutes(-1).ToUnixTimeMilliseconds();
            // Fixes are 0.0002° of latitude (about 22 m) and 1 s apart, dated from a minute ago.
            Func<int, Location> fix = i => new Location(LocationManager.GpsProvider) { Latitude = 50.0 + i * 0.0002, Longitude = 14.4, Speed = 20f, Accuracy = 5f, Time = start + i * 1000 };

            for (int i = 0; i < 3; i++)
            {
                // The device's first GPS fix reaches the speedcam warnings, which stop at GeoUtils (a hidden string).
                var stop = Record.Exception(() => locations.PushLocation(fix(i)));
                Assert.True(stop == null || ((TypeInitializationException)stop).TypeName == "Utils.GeoUtils", stop?.ToString());
            }

            Assert.NotNull(service.GeoLocationService);
            Assert.NotNull(service.BlackboxCloudService);
            // The third fix is at 50.0 + 2 × 0.0002 = 50.0004.
            Assert.Equal(50.0004, service.LastLocation.Lat, 6);
            Assert.Equal(service.LastLocation, fixes.Last());
            // The trip log starts with the first fix; the distance to the next one needs GeoUtils, so it stops there.
            Assert.Single(service.TriplogService.GetLogPoints(service.TriplogService.CurrentLogID));

            service.Deactivate();
            Assert.False(MainService.Ready);
        }

        [Fact]
        public void TripListGroupsCurrentTodayYesterdayAndOlder()
        {
            var now = DateTime.Now;
            var trips = new List<TripLog>
            {
                new TripLog { Id = 1, EndTime = now.AddDays(-5) },
                new TripLog { Id = 2, EndTime = now.Date.AddHours(-2) },
                new TripLog { Id = 3, EndTime = now },
                new TripLog { Id = 4, EndTime = now },
                new TripLog { Id = 5, EndTime = now.Date.AddDays(-1).AddHours(1) }
            };
            var activity = (BaseActivity)Activator.CreateInstance(typeof(MainActivity));

            // Trip 4 is the one being recorded.
            var adapter = new MainService.TripLogAdapter(activity, trips, 4, UnitSystem.Metric, null);

            // The current trip comes first, then the groups newest first with their counts in the
            // header. Trip 4 is not counted under Today, and yesterday's trips run from the latest
            // end time.
            Assert.Equal(new object[] { "Currently_recording", 4L, "Today (1)", 3L, "Yesterday (2)", 2L, 5L, "Older (1)", 1L },
                adapter.TripLogs.Select(x => x is TripLog t ? (object)(long)t.Id : x));
            // Header rows cannot be selected and have item id -1.
            Assert.False(adapter.IsEnabled(0));
            Assert.Equal(-1, adapter.GetItemId(2));
        }

        [Fact]
        public void TripExportLineFollowsTheUnitsOfItsHeader()
        {
            var trip = new TripLog
            {
                Id = 7, Distance = 16093.44, MaxSpeed = 25f, AvgSpeed = 12.5f, Location = "Home, \"A\"", Destination = "Work",
                StartTime = new DateTime(2026, 3, 1, 7, 0, 0), EndTime = new DateTime(2026, 3, 1, 7, 30, 0)
            };

            Assert.Contains("Distance (km)", TriplogService.GetExportFileHeader(UnitSystem.Metric));
            // In metric units 16093.44 m = 16.09 km, 25 m/s × 3.6 = 90.0 km/h and 12.5 m/s = 45.0
            // km/h. Text fields are quoted, with inner quotes doubled.
            Assert.Equal("7,2026-03-01 07:00:00,2026-03-01 07:30:00,\"Home, \"\"A\"\"\",\"Work\",16.09,90.0,45.0",
                TriplogService.GetTripLogExportLine(trip, UnitSystem.Metric));
            // In imperial units 16093.44 m = 10.00 mi, 25 m/s ≈ 55.9 mph and 12.5 m/s ≈ 28.0 mph.
            Assert.EndsWith(",10.00,55.9,28.0", TriplogService.GetTripLogExportLine(trip, UnitSystem.Imperial));
        }

        [Fact]
        public void PlacesAreKeptInSettingsWithOneHomeAndOneWork()
        {
            var places = new PlaceDataManager(application);
            places.AddPlace("home-1", "Old home", PlaceType.Home);
            places.AddPlace("work-1", "Office", PlaceType.Work);
            places.AddPlace("home-2", "New home", PlaceType.Home);
            places.AddPlace("fav-1", "Shop", PlaceType.Favorite);
            // A place with an empty id is not kept.
            places.AddPlace("", "No id", PlaceType.Favorite);
            places.SavePlaces();

            var read = new PlaceDataManager(application).GetPlaces();

            // The second home replaces the first and takes its place at the front. A new manager
            // reads the list, so it comes from settings.
            Assert.Equal(new[] { "home-2", "work-1", "fav-1" }, read.Select(p => p.PlaceId));
            Assert.Equal("New home", read[0].Name);
            Assert.Equal(PlaceType.Favorite, read[2].Type);
        }

        /// <summary>The user turned autostart on, and the phone boots.</summary>
        private void BootWithAutostart()
        {
            PreferenceManager.GetDefaultSharedPreferences(application).Edit().PutBoolean("usersettings_autoStart", true).Commit();
            application.SendBroadcast(new Intent(Intent.ActionBootCompleted));
            // With autostart on, the boot broadcast brings AutostartService up.
            Assert.True(AutostartService.IsReady());
        }

        [Fact]
        public void AfterBootThreeConfidentInVehicleReadingsOpenTheAppThroughSplash()
        {
            BootWithAutostart();
            ActivityRecognition.PushActivities((DetectedActivity.InVehicle, 80), (DetectedActivity.Still, 20));
            // Two confident in-vehicle readings are not enough, so MainService stays down.
            ActivityRecognition.PushActivities((DetectedActivity.InVehicle, 80), (DetectedActivity.Still, 20));
            Assert.False(MainService.Ready);

            // SplashActivity starts MainService, then opens MainActivity, which stops at the hidden font name.
            var stop = Assert.Throws<TypeInitializationException>(() => ActivityRecognition.PushActivities((DetectedActivity.InVehicle, 80), (DetectedActivity.Still, 20)));

            // The stack trace shows that the start came through SplashActivity.
            Assert.Contains("SplashActivity.OnCreate", stop.StackTrace);
            Assert.True(MainService.Ready);
        }

        [Fact]
        public void InVehicleReadingsAtTheConfidenceThresholdOpenNothing()
        {
            BootWithAutostart();

            // Confidence 75 never counts, however many readings arrive; it must be above 75.
            for (int i = 0; i < 10; i++)
                ActivityRecognition.PushActivities((DetectedActivity.InVehicle, 75), (DetectedActivity.Still, 25));

            Assert.False(MainService.Ready);
        }

        [Fact]
        public void WidgetShowsTheHomePlaceAfterTheRefreshThatThePlaceScreenSends()
        {
            var update = new Intent(AppWidgetManager.ActionAppwidgetUpdate);
            // The update broadcast registers widget 41 with the manager.
            update.PutExtra(AppWidgetManager.ExtraAppwidgetIds, new[] { 41 });
            application.SendBroadcast(update);
            Assert.Contains(41, AppWidgetManager.GetInstance(application).GetAppWidgetIds(null));

            // As PlaceSearchFragment stores a chosen place and tells the widgets.
            var place = new Android.OS.Bundle();
            place.PutString(PlaceDataProvider.ExtraPlaceDescKey, "Widget home");
            place.PutInt(PlaceDataProvider.ExtraPlaceTypeKey, (int)PlaceType.Home);
            // The place is stored with id "home-widget" through the content provider.
            application.ContentResolver.Call(PlaceDataProvider.ContentUri, PlaceDataProvider.AddPlaceMethod, "home-widget", place);
            SpeedcamApp.AndroidComponents.Settings.PlaceWidgetUpdater.UpdateAll(application);

            var row = Assert.Single(AppWidgetManager.Rows[41]);
            // After UpdateAll, the widget row shows the place description.
            Assert.Contains(row.Actions, a => "Widget home".Equals(a.value));
        }

        [Fact]
        public void TrackingEventReachesEveryAgentEvenPastAFailingOne()
        {
            var first = DispatchProxyAgent.Create();
            var failing = DispatchProxyAgent.Create(fail: true);
            var last = DispatchProxyAgent.Create();
            var log = new Tests.Common.FakeLog();
            var tracking = new EventTrackingService(new List<IEventTrackingAgent> { first, failing, last }, log);

            tracking.SetScreen(AppScreen.TriplogList);
            tracking.MenuItemClicked(MainMenuItem.Help);

            // Both healthy agents get both calls in order, including the agent after the failing
            // one.
            foreach (var agent in new[] { first, last })
                Assert.Equal(new[] { "SetScreen(TriplogList)", "MenuItemClicked(Help)" }, ((DispatchProxyAgent)(object)agent).Calls);
            // The failing agent throws on each of the two calls, and each failure is logged once.
            Assert.Equal(2, log.Errors.Count);
        }
    }

    /// <summary>An event-tracking agent that records the calls it gets, or fails on each.</summary>
    public class DispatchProxyAgent : System.Reflection.DispatchProxy
    {
        public readonly List<string> Calls = new List<string>();
        private bool fail;

        public static IEventTrackingAgent Create(bool fail = false)
        {
            // Create returns the interface; the cast through object reaches the proxy's own
            // fields.
            var agent = Create<IEventTrackingAgent, DispatchProxyAgent>();
            ((DispatchProxyAgent)(object)agent).fail = fail;
            return agent;
        }

        protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
        {
            if (fail)
                throw new InvalidOperationException("agent down");
            // Enum arguments print by name, as in "SetScreen(TriplogList)".
            Calls.Add(method.Name + "(" + string.Join(",", args) + ")");
            return null;
        }
    }
}
