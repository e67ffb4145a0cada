// Stand-in for Mono.Android: Android.Content (Context, ContextWrapper, Intent, IntentFilter, BroadcastReceiver,
// ComponentName, ContentResolver, ContentProvider, ContentValues, shared preferences, dialog clicks),
// Android.Content.PM and Android.Content.Res.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
	/// <summary>
	/// What the code asks of its context. Every context of the process shares one stand-in device
	/// (its storage, system services and components), which the Host class keeps.
	/// </summary>
	public abstract class Context : Java.Lang.Object
	{
		public const string AudioService = "audio";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string LayoutInflaterService = "layout_inflater";
		public const string LocationService = "location";
		public const string PowerService = "power";
		public const string SensorService = "sensor";
		public const string WifiService = "wifi";
		public const string WindowService = "window";

		public virtual Context ApplicationContext
		{
			get { return Application.Context ?? this; }
		}

		public virtual ApplicationInfo ApplicationInfo
		{
			get { return new ApplicationInfo { PackageName = PackageName }; }
		}

		/// <summary>The app's package: here the name of the assembly of its [Application] class.</summary>
		public virtual string PackageName
		{
			get { return (Application.Context ?? this).GetType().Assembly.GetName().Name; }
		}

		public virtual PackageManager PackageManager
		{
			get { return new PackageManager(); }
		}

		public virtual ContentResolver ContentResolver
		{
			get { return Host.ContentResolver; }
		}

		/// <summary>The device's resources: its configuration and display, and no app resources.</summary>
		public virtual Res.Resources Resources
		{
			get { return Res.Resources.System; }
		}

		/// <summary>The app ships no assets.</summary>
		public virtual Res.AssetManager Assets
		{
			get { return Res.AssetManager.Instance; }
		}

		public virtual Res.Resources.Theme Theme
		{
			get { return Res.Resources.Theme.Default; }
		}

		public virtual Java.Lang.ClassLoader ClassLoader
		{
			get { return new Java.Lang.ClassLoader(); }
		}

		public virtual Looper MainLooper
		{
			get { return Looper.MainLooper; }
		}

		public virtual Java.IO.File CacheDir
		{
			get { return Host.Dir(Host.DataRoot, "cache"); }
		}

		public virtual Java.IO.File FilesDir
		{
			get { return Host.Dir(Host.DataRoot); }
		}

		public virtual Java.IO.File GetExternalFilesDir(string type)
		{
			var files = Path.Combine(Host.ExternalStorageRoot, "Android", "data", PackageName, "files");
			return type == null ? Host.Dir(files) : Host.Dir(files, type);
		}

		/// <summary>The host grants the app every permission it asks about.</summary>
		public virtual Permission CheckCallingOrSelfPermission(string permission)
		{
			return Permission.Granted;
		}

		/// <summary>The device's service of that name, or null when the stand-in device has none.</summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			return Host.GetSystemService(name);
		}

		/// <summary>The string id's name in the app's Resource class.</summary>
		public string GetString(int resId)
		{
			return Resources.GetString(resId);
		}

		/// <summary>The preferences of that name, kept in memory for the life of the process.</summary>
		public virtual ISharedPreferences GetSharedPreferences(string name, [GeneratedEnum] FileCreationMode mode)
		{
			return Host.GetSharedPreferences(name);
		}

		/// <summary>Registers the receiver (none when null) and returns the sticky intent that matches the filter, if any.</summary>
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			if (receiver != null)
				Host.RegisterReceiver(this, receiver, filter);
			return Host.StickyIntent(filter);
		}

		/// <summary>Throws IllegalArgumentException for a receiver that is not registered.</summary>
		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			Host.UnregisterReceiver(receiver);
		}

		public virtual void SendBroadcast(Intent intent)
		{
			Host.SendBroadcast(this, intent);
		}

		public virtual void StartActivity(Intent intent)
		{
			Host.StartActivity(this, intent);
		}

		public virtual ComponentName StartService(Intent service)
		{
			return Host.StartService(this, service);
		}

		public virtual bool StopService(Intent service)
		{
			return Host.StopService(service);
		}
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper(Context @base)
		{
			BaseContext = @base;
		}

		public Context BaseContext { get; internal set; }
	}

	[Flags]
	public enum ActivityFlags
	{
		SingleTop = 0x20000000,
		NewTask = 0x10000000,
		ClearTop = 0x04000000
	}

	public enum IntentUriType
	{
		Scheme = 1
	}

	public enum FileCreationMode
	{
		Private = 0
	}

	/// <summary>An action or an explicit component, with data and extras (a Bundle).</summary>
	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
		public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
		internal const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionPackageAdded = "android.intent.action.PACKAGE_ADDED";
		public const string ActionPackageRemoved = "android.intent.action.PACKAGE_REMOVED";
		public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
		public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ActionUserPresent = "android.intent.action.USER_PRESENT";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		internal const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";
		internal const string ExtraTitle = "android.intent.extra.TITLE";

		/// <summary>The component class that an explicit intent names.</summary>
		internal Type ComponentType;
		private Bundle extras;

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
		}

		internal Intent Copy()
		{
			var copy = new Intent(Action, Data) { ComponentType = ComponentType };
			if (extras != null)
				copy.extras = new Bundle(extras);
			return copy;
		}

		public string Action { get; set; }
		public Android.Net.Uri Data { get; private set; }

		/// <summary>A copy of the extras, or null when there are none.</summary>
		public Bundle Extras
		{
			get { return extras == null ? null : new Bundle(extras); }
		}

		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
		/// <summary>
		/// SetType, SetPackage, SetFlags and AddFlags ignore their argument and return the intent
		/// unchanged, unlike Android, which stores the type, package and flags on the intent.
		/// </summary>
		public Intent SetType(string type) { return this; }
		public Intent SetPackage(string packageName) { return this; }
		public Intent SetFlags([GeneratedEnum] ActivityFlags flags) { return this; }
		public Intent AddFlags([GeneratedEnum] ActivityFlags flags) { return this; }

		private Bundle Bundle
		{
			get { return extras ?? (extras = new Bundle()); }
		}

		public Intent PutExtra(string name, string value) { Bundle.PutString(name, value); return this; }
		public Intent PutExtra(string name, string[] value) { Bundle.Put(name, value); return this; }
		public Intent PutExtra(string name, int[] value) { Bundle.Put(name, value); return this; }
		public Intent PutExtra(string name, int value) { Bundle.PutInt(name, value); return this; }
		public Intent PutExtra(string name, IParcelable value) { Bundle.Put(name, value); return this; }
		public Intent PutExtras(Bundle extras) { Bundle.PutAll(extras); return this; }
		public Intent PutStringArrayListExtra(string name, IList<string> value) { Bundle.PutStringArrayList(name, value); return this; }

		public bool HasExtra(string name)
		{
			return extras != null && extras.ContainsKey(name);
		}

		public void RemoveExtra(string name)
		{
			extras?.Remove(name);
		}

		public string GetStringExtra(string name)
		{
			return extras?.GetString(name);
		}

		public int GetIntExtra(string name, int defaultValue)
		{
			return extras == null ? defaultValue : extras.GetInt(name, defaultValue);
		}

		public IList<string> GetStringArrayListExtra(string name)
		{
			return extras?.GetStringArrayList(name);
		}

		public IParcelable GetParcelableExtra(string name)
		{
			return extras?.Get(name) as IParcelable;
		}

		/// <summary>The chooser intent that wraps the target, as Android builds it.</summary>
		public static Intent CreateChooser(Intent target, string title)
		{
			var intent = new Intent(ActionChooser);
			intent.PutExtra(ExtraIntent, target);
			intent.PutExtra(ExtraTitle, title);
			return intent;
		}

		/// <summary>The app's activity that answers the intent, or null: the stand-in device has no other app.</summary>
		public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm)
		{
			var type = Host.ActivityFor(this);
			return type == null ? null : new ComponentName(Application.Context, type.FullName);
		}

		/// <summary>The intent's action, component and extras as one text, so that intents that differ in them differ in it.</summary>
		public string ToUri([GeneratedEnum] IntentUriType flags)
		{
			var parts = new List<string> { Action, ComponentType?.FullName };
			if (extras != null)
				parts.AddRange(extras.KeySet().Select(key => key + "=" + extras.GetValue(key)));
			return string.Join(";", parts);
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		private readonly List<string> actions = new List<string>();
		private readonly List<string> schemes = new List<string>();

		public IntentFilter(string action)
		{
			actions.Add(action);
		}

		public void AddDataScheme(string scheme)
		{
			schemes.Add(scheme);
		}

		internal bool HasAction(string action)
		{
			return actions.Contains(action);
		}

		/// <summary>As Android matches data: a filter with schemes takes data of one of them; one without takes no data.</summary>
		internal bool MatchesData(Android.Net.Uri data)
		{
			return schemes.Count == 0 ? data == null : data != null && schemes.Contains(data.Scheme);
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public sealed class IntentSender : Java.Lang.Object
	{
		private IntentSender()
		{
		}

		public class SendIntentException : Android.Util.AndroidException
		{
			public SendIntentException(string message) : base(message) { }
		}
	}

	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
		Neutral = -3
	}

	public class DialogClickEventArgs : EventArgs
	{
	}

	public class ActivityNotFoundException : Java.Lang.Exception
	{
		public ActivityNotFoundException(string message) : base(message) { }
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		/// <summary>
		/// The constructor ignores both arguments, unlike Android, which keeps the context's
		/// package name and the class name.
		/// </summary>
		public ComponentName(Context pkg, string cls)
		{
		}
	}

	/// <summary>
	/// Hands each call to the app's [ContentProvider] whose authority the URI names (created, with
	/// OnCreate, on first use), and tells the registered observers about changes.
	/// </summary>
	public class ContentResolver : Java.Lang.Object
	{
		public const string SchemeAndroidResource = "android.resource";

		private readonly List<(Android.Net.Uri uri, bool descendants, Android.Database.ContentObserver observer)> observers = new List<(Android.Net.Uri, bool, Android.Database.ContentObserver)>();

		internal ContentResolver()
		{
		}

		public Bundle Call(Android.Net.Uri uri, string method, string arg, Bundle extras)
		{
			return Provider(uri).Call(method, arg, extras);
		}

		public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			return Provider(uri).Query(uri, projection, selection, selectionArgs, sortOrder);
		}

		public int Update(Android.Net.Uri uri, ContentValues values, string where, string[] selectionArgs)
		{
			return Provider(uri).Update(uri, values, where, selectionArgs);
		}

		public void RegisterContentObserver(Android.Net.Uri uri, bool notifyForDescendents, Android.Database.ContentObserver observer)
		{
			lock (observers) observers.Add((uri, notifyForDescendents, observer));
		}

		/// <summary>Calls OnChange of the observers of the URI (or of a parent, when they asked for descendants).</summary>
		public void NotifyChange(Android.Net.Uri uri, Android.Database.ContentObserver observer)
		{
			List<Android.Database.ContentObserver> targets;
			var changed = uri.ToString();
			lock (observers)
			{
				targets = observers.Where(o => o.observer != observer
					&& (o.uri.ToString() == changed || (o.descendants && changed.StartsWith(o.uri.ToString().TrimEnd('/') + "/", StringComparison.Ordinal))))
					.Select(o => o.observer).ToList();
			}
			foreach (var target in targets)
				target.OnChange(false);
		}

		private static ContentProvider Provider(Android.Net.Uri uri)
		{
			var provider = Host.ContentProvider(uri.Authority);
			if (provider == null)
				throw new Java.Lang.IllegalArgumentException("No content provider has the authority of " + uri);
			return provider;
		}
	}

	/// <summary>Declares the app's content provider for its authorities (see ContentResolver).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ContentProviderAttribute : Attribute
	{
		public ContentProviderAttribute(string[] authorities)
		{
			Authorities = authorities;
		}

		public string[] Authorities { get; }
		public bool Exported { get; set; }
		public string Name { get; set; }
	}

	public abstract class ContentProvider : Java.Lang.Object
	{
		public Context Context { get; internal set; }

		public abstract bool OnCreate();
		public abstract Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);
		public abstract string GetType(Android.Net.Uri uri);
		public abstract Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values);
		public abstract int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs);
		public abstract int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs);

		public virtual Bundle Call(string method, string arg, Bundle extras)
		{
			return null;
		}
	}

	/// <summary>Column values by name.</summary>
	public sealed class ContentValues : Java.Lang.Object
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void Put(string key, string value) { values[key] = value; }
		public void Put(string key, bool value) { values[key] = value; }
		public void Put(string key, double value) { values[key] = value; }

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		public string GetAsString(string key)
		{
			return values.TryGetValue(key, out var value) ? value?.ToString() : null;
		}

		public double GetAsDouble(string key)
		{
			// A missing key throws KeyNotFoundException here, unlike Android, which returns null.
			return Convert.ToDouble(values[key], System.Globalization.CultureInfo.InvariantCulture);
		}

		public bool GetAsBoolean(string key)
		{
			return values[key] is string text ? bool.Parse(text) : Convert.ToBoolean(values[key]);
		}
	}

	public static class ContentUris
	{
		public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id)
		{
			return Android.Net.Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
		}
	}

	public interface ISharedPreferences : IJavaObject
	{
		bool Contains(string key);
		ISharedPreferencesEditor Edit();
		bool GetBoolean(string key, bool defValue);
		string GetString(string key, string defValue);
		ICollection<string> GetStringSet(string key, ICollection<string> defValues);
		void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
		void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
		void Apply();
		bool Commit();
	}

	public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
	{
		void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
	}

	/// <summary>One named preferences file, kept in memory for the life of the process.</summary>
	internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

		public bool Contains(string key)
		{
			lock (values) return values.ContainsKey(key);
		}

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		public bool GetBoolean(string key, bool defValue)
		{
			return (bool)Get(key, defValue);
		}

		public string GetString(string key, string defValue)
		{
			return (string)Get(key, defValue);
		}

		public ICollection<string> GetStringSet(string key, ICollection<string> defValues)
		{
			return (ICollection<string>)Get(key, defValues);
		}

		private object Get(string key, object defValue)
		{
			lock (values) return values.TryGetValue(key, out var value) ? value : defValue;
		}

		public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
		{
			lock (listeners) if (!listeners.Contains(listener)) listeners.Add(listener);
		}

		public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
		{
			lock (listeners) listeners.Remove(listener);
		}

		/// <summary>Stores the edits, then tells the listeners each changed key.</summary>
		private void Store(Dictionary<string, object> edits)
		{
			var changed = new List<string>();
			lock (values)
			{
				foreach (var edit in edits)
				{
					if (edit.Value == Editor.Removed)
					{
						if (values.Remove(edit.Key))
							changed.Add(edit.Key);
						continue;
					}
					if (values.TryGetValue(edit.Key, out var old) && Equals(old, edit.Value))
						continue;
					values[edit.Key] = edit.Value;
					changed.Add(edit.Key);
				}
			}
			ISharedPreferencesOnSharedPreferenceChangeListener[] current;
			lock (listeners) current = listeners.ToArray();
			foreach (var key in changed)
				foreach (var listener in current)
					listener.OnSharedPreferenceChanged(this, key);
		}

		private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			/// <summary>Marks a key to remove.</summary>
			internal static readonly object Removed = new object();

			private readonly SharedPreferences preferences;
			private readonly Dictionary<string, object> edits = new Dictionary<string, object>();

			public Editor(SharedPreferences preferences)
			{
				this.preferences = preferences;
			}

			public ISharedPreferencesEditor PutBoolean(string key, bool value)
			{
				edits[key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutString(string key, string value)
			{
				// A null value is stored as null here, unlike Android, where putting a null string
				// removes the key.
				edits[key] = value;
				return this;
			}

			public ISharedPreferencesEditor Remove(string key)
			{
				edits[key] = Removed;
				return this;
			}

			public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values)
			{
				// A null set is stored as null here, unlike Android, where putting a null set
				// removes the key.
				edits[key] = values == null ? null : new List<string>(values.Distinct());
				return this;
			}

			public void Apply()
			{
				Commit();
			}

			public bool Commit()
			{
				// The edits are not cleared after a commit, so a later Commit stores them again;
				// Android clears an editor's pending edits when it commits.
				preferences.Store(edits);
				return true;
			}
		}
	}
}

namespace Android.Content.PM
{
	public enum Permission
	{
		Granted = 0
	}

	[Flags]
	public enum PackageInfoFlags
	{
		MetaData = 128
	}

	[Flags]
	public enum ConfigChanges
	{
		Orientation = 128,
		ScreenSize = 1024
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		ReverseLandscape = 8,
		ReversePortrait = 9,
		FullSensor = 10
	}

	public enum LaunchMode
	{
		SingleTask = 2
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string VersionName { get; set; }
	}

	/// <summary>Knows the one installed app: the assembly of its [Application] class.</summary>
	public class PackageManager : Java.Lang.Object
	{
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			// The package name is ignored and no unknown name throws, unlike Android, which throws
			// NameNotFoundException for a package that is not installed.
			var assembly = (Application.Context ?? (object)this).GetType().Assembly;
			return new PackageInfo { VersionName = assembly.GetName().Version.ToString() };
		}

		public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
		{
			// Any package name is echoed back, unlike Android, which throws NameNotFoundException
			// for one that is not installed.
			return new ApplicationInfo { PackageName = packageName };
		}

		/// <summary>The Label of the app's [Application], or its package name when it has none.</summary>
		public string GetApplicationLabel(ApplicationInfo info)
		{
			var attribute = Application.Context == null ? null
				: (ApplicationAttribute)Attribute.GetCustomAttribute(Application.Context.GetType(), typeof(ApplicationAttribute));
			return attribute?.Label ?? info.PackageName;
		}
	}
}

namespace Android.Content.Res
{
	public enum Orientation
	{
		Portrait = 1,
		Landscape = 2
	}

	/// <summary>The device's configuration: the host's locale, in portrait.</summary>
	public class Configuration : Java.Lang.Object
	{
		public Configuration()
		{
		}

		public Configuration(Configuration o)
		{
			Locale = o.Locale;
			Orientation = o.Orientation;
		}

		public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
		public Orientation Orientation { get; set; } = Orientation.Portrait;
	}

	/// <summary>
	/// The device's resources: its configuration and its 1080×1920 display of density 1. The
	/// stand-in ships no app resources: a string is answered with its name in the app's Resource
	/// class (its text is not shipped), any other lookup by id throws NotFoundException, and
	/// GetIdentifier finds nothing (0).
	/// </summary>
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources System = new Resources();

		private Resources()
		{
		}

		public Configuration Configuration { get; private set; } = new Configuration();
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 1 };

		public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics)
		{
			// The metrics argument is ignored, unlike Android, which also updates the display
			// metrics.
			Configuration = config;
		}

		public string GetString(int id) { return Name("String", id); }
		public string GetText(int id) { return Name("String", id); }
		public string[] GetStringArray(int id) { throw NotFound(id); }
		public Android.Graphics.Color GetColor(int id) { throw NotFound(id); }
		public Android.Graphics.Drawables.Drawable GetDrawable(int id) { throw NotFound(id); }
		public TypedArray ObtainTypedArray(int id) { throw NotFound(id); }
		public string GetResourceName(int resid) { return Name(null, resid); }
		public string GetResourceEntryName(int resid) { return Name(null, resid); }

		/// <summary>The name of the id in the app's Resource class (in its nested class kind, or any).</summary>
		private static string Name(string kind, int id)
		{
			var resource = Android.App.Application.Context?.GetType().Assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.IsClass && !t.IsNested);
			var field = resource?.GetNestedTypes()
				.Where(t => kind == null || t.Name == kind)
				.SelectMany(t => t.GetFields(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Static))
				.FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id);
			if (field == null)
				throw NotFound(id);
			return field.Name;
		}

		public int GetIdentifier(string name, string defType, string defPackage)
		{
			return 0;
		}

		private static NotFoundException NotFound(int id)
		{
			return new NotFoundException("Resource ID #0x" + id.ToString("x"));
		}

		public class NotFoundException : Java.Lang.Exception
		{
			public NotFoundException(string message) : base(message) { }
		}

		/// <summary>The device's theme, which has no attributes the app asks for.</summary>
		public sealed class Theme : Java.Lang.Object
		{
			internal static readonly Theme Default = new Theme();

			private Theme()
			{
			}

			public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
			{
				return false;
			}
		}
	}

	/// <summary>Only obtained from resources, which the stand-in does not have.</summary>
	public class TypedArray : Java.Lang.Object
	{
		private TypedArray()
		{
		}

		public int GetResourceId(int index, int defValue)
		{
			return defValue;
		}

		public int Length()
		{
			return 0;
		}

		public void Recycle()
		{
		}
	}

	/// <summary>The app's assets: the stand-in app ships none.</summary>
	public sealed class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		private AssetManager()
		{
		}
	}
}
