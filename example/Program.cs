// Plays the host's part: Android starts the app, delivers GPS fixes and broadcasts. Run with no
// argument to start the app and drive, or with `boot`, `widget` or `push TEXT`.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Locations;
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
            default:
                Console.WriteLine("usage: dotnet run --project example [boot | widget | push TEXT]");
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

    static void Step(string what, Action action)
    {
        Console.WriteLine(what);
        try
        {
            action();
        }
        catch (Exception ex)
        {
            Console.WriteLine("  stopped: " + Describe(ex));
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

    static string[] RunningServices()
    {
        var host = typeof(Application).Assembly.GetType("Android.App.Host");
        var field = host.GetField("runningServices", BindingFlags.NonPublic | BindingFlags.Static);
        var services = (System.Collections.IDictionary)field.GetValue(null);
        return services.Keys.Cast<Type>().Select(t => t.Name).ToArray();
    }
}
