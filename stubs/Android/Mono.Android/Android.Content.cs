// Stand-in for Mono.Android: Android.Content (Context, ContextWrapper, Intent, IntentFilter, BroadcastReceiver,
// ComponentName, ContentResolver, shared preferences), Android.Content.PM and Android.Content.Res.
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
		public const string LayoutInflaterService = "layout_inflater";
		public const string LocationService = "location";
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

		/// <summary>No values resources are shipped, so every string id is unknown.</summary>
		public string GetString(int resId)
		{
			throw new Res.Resources.NotFoundException("String resource ID #0x" + resId.ToString("x"));
		}

		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			Host.RegisterReceiver(this, receiver, filter);
			return null;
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

	public class Intent : Java.Lang.Object
	{
		/// <summary>The component class that an explicit intent names.</summary>
		internal Type ComponentType;

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
		}

		public string Action { get; set; }
	}

	public class IntentFilter : Java.Lang.Object
	{
		private readonly List<string> actions = new List<string>();

		public IntentFilter()
		{
		}

		public IntentFilter(string action)
		{
			actions.Add(action);
		}

		internal bool HasAction(string action)
		{
			return actions.Contains(action);
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public class ActivityNotFoundException : Java.Lang.Exception
	{
		public ActivityNotFoundException(string message) : base(message) { }
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls)
		{
			PackageName = pkg;
			ClassName = cls;
		}

		public string PackageName { get; }
		public string ClassName { get; }
	}

	public class ContentResolver : Java.Lang.Object
	{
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
				edits[key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values)
			{
				edits[key] = values == null ? null : new List<string>(values.Distinct());
				return this;
			}

			public void Apply()
			{
				Commit();
			}

			public bool Commit()
			{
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
		Denied = -1,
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

	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string VersionName { get; set; }
	}

	/// <summary>Knows the one installed app: the assembly of its [Application] class.</summary>
	public class PackageManager : Java.Lang.Object
	{
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			var assembly = (Application.Context ?? (object)this).GetType().Assembly;
			return new PackageInfo { PackageName = packageName, VersionName = assembly.GetName().Version.ToString() };
		}

		public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
		{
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
	public class Configuration : Java.Lang.Object
	{
	}

	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Java.Lang.Exception
		{
			public NotFoundException(string message) : base(message) { }
		}
	}
}
