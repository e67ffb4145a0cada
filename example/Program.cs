// Plays the host's part: Android starts the app, delivers GPS fixes, activity readings and
// broadcasts. Run with no argument to start the app and drive, or with `boot`, `autostart`,
// `widget`, `push TEXT` or `update FILE`.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;
using Android.Preferences;
using AndroidServices;
using CommonServices;
using SpeedcamApp.AndroidComponents;

class Program
{
    static readonly Assembly App = typeof(MainService).Assembly;

    static int Main(string[] args)
    {
        // A fresh stand-in device each run: its storage lies under the Personal folder of HOME.
        var device = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "speedcamapp-example");
        if (System.IO.Directory.Exists(device))
            System.IO.Directory.Delete(device, true);
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(device, "Documents"));
        Environment.SetEnvironmentVariable("HOME", device);
        var application = CreateApplication();
        switch (args.FirstOrDefault())
        {
            case null:
                Launch(application);
                Drive(application);
                break;
            case "boot":
                Step("BOOT_COMPLETED", () => application.SendBroadcast(new Intent(Intent.ActionBootCompleted)));
                Console.WriteLine("  services running: " + string.Join(", ", RunningServices()));
                break;
            case "autostart":
                Autostart(application);
                break;
            case "widget":
                // The user puts the widget on the home screen: the first one enables the provider.
                Step("APPWIDGET_ENABLED", () => application.SendBroadcast(new Intent(AppWidgetManager.ActionAppwidgetEnabled)));
                var update = new Intent(AppWidgetManager.ActionAppwidgetUpdate);
                update.PutExtra(AppWidgetManager.ExtraAppwidgetIds, new[] { 1 });
                Step("APPWIDGET_UPDATE for widget 1", () => application.SendBroadcast(update));
                Console.WriteLine("  services running: " + string.Join(", ", RunningServices()));
                Console.WriteLine("  widget 1 placed: " + AppWidgetManager.GetInstance(application).GetAppWidgetIds(null).Contains(1));
                if (AppWidgetManager.Rows.TryGetValue(1, out var rows))
                    Console.WriteLine("  widget 1 route rows: " + rows.Count);
                break;
            case "push":
                var message = new Intent("com.google.android.c2dm.intent.RECEIVE");
                message.PutExtra("message", string.Join(" ", args.Skip(1)));
                Step("GCM message", () => application.SendBroadcast(message));
                break;
            case "update" when args.Length > 1:
                return Update(application, args[1]);
            default:
                Console.WriteLine("usage: dotnet run --project example [boot | autostart | widget | push TEXT | update FILE]");
                return 2;
        }
        return 0;
    }

    /// <summary>Creates the app's [Application] as Android does, before any component.</summary>
    static Application CreateApplication()
    {
        var type = App.GetTypes().First(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
        var application = (Application)Activator.CreateInstance(type, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
        Application.Context = application;
        application.OnCreate();
        Console.WriteLine("application: " + type.Name + " created");
        return application;
    }

    /// <summary>Opens the activity marked MainLauncher, as a tap on the app's icon does.</summary>
    static void Launch(Application application)
    {
        var launcher = App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        Step("launch " + launcher.Name, () => application.StartActivity(new Intent(application, launcher)));
        Console.WriteLine("  MainService ready: " + MainService.Ready);
        if (MainService.Ready)
        {
            var service = MainService.Instance;
            Console.WriteLine("  services: " + string.Join(", ", typeof(MainService).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(p => p.Name.EndsWith("Service") || p.Name.EndsWith("Manager") || p.Name.EndsWith("Recorder") || p.Name.EndsWith("Detector") || p.Name == "FileStorage")
                .Select(p => p.Name + (p.GetValue(service) == null ? " (not made)" : ""))));
        }
    }

    /// <summary>A short drive north at 20 m/s (72 km/h), one fix a second.</summary>
    static void Drive(Application application)
    {
        if (!MainService.Ready)
            return;
        var service = MainService.Instance;
        var locations = (LocationManager)application.GetSystemService(Context.LocationService);
        var start = DateTimeOffset.UtcNow.AddSeconds(-10);
        for (int i = 0; i < 6; i++)
        {
            var fix = new Location(LocationManager.GpsProvider)
            {
                Latitude = 50.0755 + i * 0.00018,
                Longitude = 14.4378,
                Speed = 20f,
                Bearing = 0f,
                Accuracy = 5f,
                Time = start.AddSeconds(i).ToUnixTimeMilliseconds()
            };
            Step(string.Format("GPS fix {0}: {1:0.00000}, {2:0.00000}", i + 1, fix.Latitude, fix.Longitude), () => locations.PushLocation(fix));
        }
        Console.WriteLine("  last location: " + (service.LastLocation == null ? "none" : service.LastLocation.Lat.ToString("0.00000") + ", " + service.LastLocation.Lon.ToString("0.00000")));
        Console.WriteLine("  alerted speedcam: " + (service.AlertedSpeedcam?.Speedcam.SpeedcamId.ToString() ?? "none"));
        foreach (var log in service.TriplogService.GetLogs())
            Console.WriteLine(string.Format("  trip log {0}: {1:0} m, max {2:0.0} m/s, {3} points", log.Id, log.Distance, log.MaxSpeed, service.TriplogService.GetLogPoints(log.Id).Count()));
    }

    /// <summary>
    /// The user turns autostart on, the phone boots, and the user walks to the car and drives off:
    /// the host detects walking, then a vehicle.
    /// </summary>
    static void Autostart(Application application)
    {
        // The switch on the settings screen, which can't open here: the key UserSettingsManager.AutoStart reads.
        PreferenceManager.GetDefaultSharedPreferences(application).Edit().PutBoolean("usersettings_autoStart", true).Commit();
        Console.WriteLine("settings: autostart on");
        Step("BOOT_COMPLETED", () => application.SendBroadcast(new Intent(Intent.ActionBootCompleted)));
        Console.WriteLine("  services running: " + string.Join(", ", RunningServices()));
        Console.WriteLine("  AutostartService started: " + AutostartService.IsReady() + ", armed: " + Armed());
        for (int i = 1; i <= 3; i++)
            Step("activity reading " + i + ": on foot 90%, still 10%", () => ActivityRecognition.PushActivities((DetectedActivity.OnFoot, 90), (DetectedActivity.Still, 10)));
        Console.WriteLine("  armed: " + Armed() + ", app opened: " + MainService.Ready);
        for (int i = 1; i <= 3 && !MainService.Ready; i++)
        {
            var stop = Step("activity reading " + (i + 3) + ": in vehicle 90%, still 10%", () => ActivityRecognition.PushActivities((DetectedActivity.InVehicle, 90), (DetectedActivity.Still, 10)));
            if (stop != null)
                Console.WriteLine("  car detected; opened: " + Opened(stop));
        }
        Console.WriteLine("  MainService ready: " + MainService.Ready);
    }

    /// <summary>
    /// A stand-in of the database server serves FILE, the updater's address points at it, and the
    /// app starts as a tap on its icon does: on Wi-Fi, MainService's SpeedcamManager updates the
    /// offline database itself. The update has ended when the new ETag is stored.
    /// </summary>
    static int Update(Application application, string file)
    {
        if (!System.IO.File.Exists(file))
        {
            Console.WriteLine("no such file: " + file);
            return 1;
        }
        using (var server = new Stubs.SpeedcamDbServer(file))
        {
            OfflineSpeedcamsUpdater.offlineCamerasAddress = server.Address;
            Console.WriteLine("database server: " + file + " at " + server.Address);
            var settings = new UserSettingsManager(new ContextWrapper(application));
            var before = settings.OfflineSpeedcamsVersionETag;
            Launch(application);
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (settings.OfflineSpeedcamsVersionETag == before && waited.Elapsed.TotalSeconds < 10)
                System.Threading.Thread.Sleep(50);
            if (settings.OfflineSpeedcamsVersionETag == before)
            {
                Console.WriteLine("update: no new database within 10 s");
                return 1;
            }
            Console.WriteLine("update ended: ETag stored " + settings.OfflineSpeedcamsVersionETag);
            try
            {
                // The app's own connection to the database it installed.
                var count = new AndroidSpeedcamsSQLiteHelper().GetConnection().ExecuteScalar<int>("SELECT COUNT(*) FROM SPEEDCAM");
                Console.WriteLine("  offline database: " + count + " speedcams");
            }
            catch (SQLite.SQLiteException ex)
            {
                Console.WriteLine("  offline database: " + file + " is not a speedcams database: " + ex.Message);
                return 1;
            }
        }
        return 0;
    }

    /// <summary>The start and create calls of the app's components that a stop came through, outermost first.</summary>
    static string Opened(Exception stop)
    {
        var calls = stop.StackTrace.Split('\n').Select(l => l.Trim())
            .Where(l => l.StartsWith("at SpeedcamApp.") && (l.Contains(".TryStartApp(") || l.Contains(".OnCreate(")))
            .Select(l => l.Substring(3, l.IndexOf('(') - 3).Split('.'))
            .Select(parts => parts[parts.Length - 2] + "." + parts[parts.Length - 1]);
        return string.Join(" -> ", calls.Reverse());
    }

    /// <summary>Whether the running AutostartService is armed to open the app.</summary>
    static bool Armed()
    {
        var service = Services()[typeof(AutostartService)];
        return service != null && (bool)typeof(AutostartService).GetField("_autostartActivated", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
    }

    static Exception Step(string what, Action action)
    {
        Console.WriteLine(what);
        try
        {
            action();
            return null;
        }
        catch (Exception ex)
        {
            Console.WriteLine("  stopped: " + Describe(ex));
            return ex;
        }
    }

    /// <summary>The innermost exception, the types whose static initializers failed, and the app's frame.</summary>
    static string Describe(Exception ex)
    {
        var inner = ex;
        var initializers = new System.Collections.Generic.List<string>();
        while (inner.InnerException != null)
        {
            if (inner is TypeInitializationException tie)
                initializers.Add(tie.TypeName);
            inner = inner.InnerException;
        }
        var text = inner.GetType().Name + ": " + inner.Message;
        if (initializers.Count > 0)
            text += Environment.NewLine + "    in the static initializer of " + string.Join(" <- ", initializers);
        var frame = ex.StackTrace?.Split('\n').Select(l => l.Trim())
            .FirstOrDefault(l => !l.StartsWith("at System.") && !l.Contains(" A.StringTable.") && !l.Contains(" A.XF.") && !l.Contains("Android.App.Host") && !l.Contains("Android.Content.Context"));
        return frame == null ? text : text + Environment.NewLine + "    " + frame;
    }

    static System.Collections.IDictionary Services()
    {
        var host = typeof(Application).Assembly.GetType("Android.App.Host");
        var field = host.GetField("runningServices", BindingFlags.NonPublic | BindingFlags.Static);
        return (System.Collections.IDictionary)field.GetValue(null);
    }

    static string[] RunningServices()
    {
        return Services().Keys.Cast<Type>().Select(t => t.Name).ToArray();
    }
}
