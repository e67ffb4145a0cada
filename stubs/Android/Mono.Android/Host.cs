// Stand-in for Mono.Android: the Android system behind Context — the device's storage, its system
// services, the app's components (by their attributes: activities, services, broadcast receivers
// and content providers) and the broadcast receivers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.App
{
	internal static class Host
	{
		private static readonly object sync = new object();
		private static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
		private static readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();
		private static readonly List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(Context, BroadcastReceiver, IntentFilter)>();
		private static readonly Dictionary<Type, Service> runningServices = new Dictionary<Type, Service>();
		private static readonly Dictionary<string, ContentProvider> providers = new Dictionary<string, ContentProvider>();
		private static int lastStartId;

		internal static readonly ContentResolver ContentResolver = new ContentResolver();

		/// <summary>
		/// The app's private storage: the user's Personal folder, as in Xamarin, where Personal is
		/// the app's files folder. It is created when missing, as Android always has it.
		/// </summary>
		internal static string DataRoot
		{
			get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create); }
		}

		/// <summary>The device's shared ("external") storage: a folder "sdcard" in the app's storage.</summary>
		internal static string ExternalStorageRoot
		{
			get { return Path.Combine(DataRoot, "sdcard"); }
		}

		internal static Java.IO.File Dir(params string[] parts)
		{
			var path = Path.Combine(parts);
			Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}

		internal static Java.Lang.Object GetSystemService(string name)
		{
			lock (services)
			{
				if (!services.TryGetValue(name, out var service))
				{
					service = Create(name);
					if (service != null)
						services[name] = service;
				}
				return service;
			}
		}

		private static Java.Lang.Object Create(string name)
		{
			switch (name)
			{
				case "alarm": return new AlarmManager();
				case "notification": return new NotificationManager();
				case Context.AudioService: return new AudioManager();
				case Context.ConnectivityService: return new ConnectivityManager();
				case Context.InputMethodService: return new InputMethodManager();
				case Context.LayoutInflaterService: return new LayoutInflater(Application.Context);
				case Context.LocationService: return new LocationManager();
				case Context.PowerService: return new PowerManager();
				case Context.SensorService: return new SensorManager();
				case Context.WifiService: return new WifiManager();
				case Context.WindowService: return new WindowManager();
				default: return null;
			}
		}

		internal static SharedPreferences GetSharedPreferences(string name)
		{
			lock (preferences)
			{
				if (!preferences.TryGetValue(name, out var prefs))
					preferences[name] = prefs = new SharedPreferences();
				return prefs;
			}
		}

		internal static void RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (sync) receivers.Add((context, receiver, filter));
		}

		internal static void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (sync)
			{
				if (receivers.RemoveAll(r => r.receiver == receiver) == 0)
					throw new Java.Lang.IllegalArgumentException("The receiver is not registered: " + receiver);
			}
		}

		/// <summary>The sticky broadcast that matches the filter: the battery's state (discharging, unplugged).</summary>
		internal static Intent StickyIntent(IntentFilter filter)
		{
			if (!filter.HasAction(Intent.ActionBatteryChanged))
				return null;
			var battery = new Intent(Intent.ActionBatteryChanged);
			battery.PutExtra(BatteryManager.ExtraStatus, (int)BatteryStatus.Discharging);
			battery.PutExtra(BatteryManager.ExtraPlugged, 0);
			return battery;
		}

		/// <summary>
		/// Delivers at once: to the component an explicit intent names, else to the registered
		/// receivers whose filter has the action and to every [BroadcastReceiver] class whose
		/// [IntentFilter] lists it, each a new instance.
		/// </summary>
		internal static void SendBroadcast(Context sender, Intent intent)
		{
			var appContext = Application.Context ?? sender;
			if (intent.ComponentType != null)
			{
				Create<BroadcastReceiver>(intent.ComponentType).OnReceive(appContext, intent);
				return;
			}
			List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> matching;
			lock (sync) matching = receivers.Where(r => r.filter.HasAction(intent.Action) && r.filter.MatchesData(intent.Data)).ToList();
			foreach (var r in matching)
				r.receiver.OnReceive(r.context, intent);
			foreach (var type in Declared<BroadcastReceiverAttribute, BroadcastReceiver>(intent.Action))
				Create<BroadcastReceiver>(type).OnReceive(appContext, intent);
		}

		/// <summary>The app's activity class that the intent names, or whose [IntentFilter] lists its action.</summary>
		internal static Type ActivityFor(Intent intent)
		{
			return intent.ComponentType ?? Declared<ActivityAttribute, Activity>(intent.Action).FirstOrDefault();
		}

		/// <summary>Creates the activity and runs OnCreate, OnStart and OnResume; OnDestroy instead when OnCreate finished it.</summary>
		internal static void StartActivity(Context sender, Intent intent)
		{
			var type = ActivityFor(intent);
			if (type == null)
				throw new ActivityNotFoundException("No activity of the app answers " + intent.Action);
			var activity = Create<Activity>(type);
			activity.BaseContext = Application.Context ?? sender;
			activity.Intent = intent;
			activity.OnCreate(null);
			if (activity.IsFinishing)
			{
				activity.OnDestroy();
				return;
			}
			activity.OnStart();
			activity.OnResume();
			activity.IsResumed = !activity.IsFinishing;
		}

		/// <summary>
		/// Creates the service (OnCreate) unless it runs already, then hands it the intent
		/// (OnStartCommand). Null when no service answers the intent.
		/// </summary>
		internal static ComponentName StartService(Context sender, Intent intent)
		{
			var type = intent.ComponentType ?? Declared<ServiceAttribute, Service>(intent.Action).FirstOrDefault();
			if (type == null)
				return null;
			Service service;
			bool created = false;
			int startId;
			lock (sync)
			{
				if (!runningServices.TryGetValue(type, out service))
				{
					service = Create<Service>(type);
					service.BaseContext = Application.Context ?? sender;
					runningServices[type] = service;
					created = true;
				}
				startId = ++lastStartId;
			}
			if (created)
				service.OnCreate();
			service.OnStartCommand(intent, 0, startId);
			return new ComponentName(sender, type.FullName);
		}

		/// <summary>Destroys the running service (OnDestroy); false when it was not running.</summary>
		internal static bool StopService(Intent intent)
		{
			var type = intent.ComponentType ?? Declared<ServiceAttribute, Service>(intent.Action).FirstOrDefault();
			Service service;
			lock (sync)
			{
				if (type == null || !runningServices.TryGetValue(type, out service))
					return false;
				runningServices.Remove(type);
			}
			service.OnDestroy();
			return true;
		}

		/// <summary>
		/// The app's [ContentProvider] for the authority, created with the app's context and
		/// OnCreate on first use; null when no provider declares it.
		/// </summary>
		internal static ContentProvider ContentProvider(string authority)
		{
			ContentProvider provider;
			lock (sync)
			{
				if (providers.TryGetValue(authority ?? "", out provider))
					return provider;
				var type = AppDomain.CurrentDomain.GetAssemblies()
					.SelectMany(Types)
					.FirstOrDefault(t => !t.IsAbstract && typeof(ContentProvider).IsAssignableFrom(t)
						&& t.GetCustomAttribute<ContentProviderAttribute>(false)?.Authorities?.Contains(authority) == true);
				if (type == null)
					return null;
				provider = Create<ContentProvider>(type);
				provider.Context = Application.Context;
				providers[authority] = provider;
			}
			provider.OnCreate();
			return provider;
		}

		/// <summary>
		/// Binds the RemoteViewsService the intent names, as the home screen does for a widget's
		/// collection, and creates its factory (OnCreate).
		/// </summary>
		internal static Android.Widget.RemoteViewsService.IRemoteViewsFactory BindRemoteViews(Intent intent)
		{
			var service = Create<Android.Widget.RemoteViewsService>(intent.ComponentType);
			service.BaseContext = Application.Context;
			service.OnCreate();
			var factory = service.OnGetViewFactory(intent);
			factory.OnCreate();
			return factory;
		}

		private static T Create<T>(Type type) where T : class
		{
			return (T)Activator.CreateInstance(type, true);
		}

		/// <summary>The component classes of kind TBase, declared with TAttribute, whose [IntentFilter] lists the action.</summary>
		private static IEnumerable<Type> Declared<TAttribute, TBase>(string action) where TAttribute : Attribute
		{
			if (action == null)
				return Enumerable.Empty<Type>();
			return AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(Types)
				.Where(t => !t.IsAbstract && typeof(TBase).IsAssignableFrom(t) && t.IsDefined(typeof(TAttribute), false))
				.Where(t => t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions != null && f.Actions.Contains(action)))
				.ToList();
		}

		private static IEnumerable<Type> Types(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				return ex.Types.Where(t => t != null);
			}
		}

		/// <summary>The window service, on a portrait 1080×1920 display: a view added to it takes its layout parameters.</summary>
		private sealed class WindowManager : Java.Lang.Object, IWindowManager
		{
			public Display DefaultDisplay { get; } = new Display(1080, 1920, SurfaceOrientation.Rotation0);

			public void AddView(View view, ViewGroup.LayoutParams @params)
			{
				view.LayoutParameters = @params;
			}

			public void UpdateViewLayout(View view, ViewGroup.LayoutParams @params)
			{
				view.LayoutParameters = @params;
			}

			public void RemoveView(View view)
			{
			}
		}
	}
}
