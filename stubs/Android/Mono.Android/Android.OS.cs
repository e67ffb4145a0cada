// Stand-in for Mono.Android: Android.OS (Build, Bundle, Handler, HandlerThread, Looper, AsyncTask,
// SystemClock, Environment, IBinder, the battery and power services).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;

namespace Android.OS
{
	/// <summary>The stand-in device.</summary>
	public static class Build
	{
		public static string Manufacturer
		{
			get { return "unknown"; }
		}

		public static string Model
		{
			get { return "Host stand-in"; }
		}

		public static class VERSION
		{
			public static string Release
			{
				get { return "6.0"; }
			}

			public static BuildVersionCodes SdkInt
			{
				get { return BuildVersionCodes.M; }
			}
		}

		public static class VERSION_CODES
		{
			public const int JellyBeanMr1 = 17;
		}
	}

	public enum BuildVersionCodes
	{
		JellyBeanMr1 = 17,
		JellyBeanMr2 = 18,
		KitkatWatch = 20,
		M = 23
	}

	/// <summary>Values by key.</summary>
	public sealed class Bundle : Java.Lang.Object, IParcelable
	{
		private readonly Dictionary<string, object> values;

		public Bundle()
		{
			values = new Dictionary<string, object>();
		}

		public Bundle(int capacity)
		{
			values = new Dictionary<string, object>(capacity);
		}

		public Bundle(Bundle b)
		{
			values = new Dictionary<string, object>(b.values);
		}

		public bool ContainsKey(string key) { return values.ContainsKey(key); }
		internal ICollection<string> KeySet() { return values.Keys.ToList(); }
		public void Remove(string key) { values.Remove(key); }

		public void PutInt(string key, int value) { values[key] = value; }
		public void PutLong(string key, long value) { values[key] = value; }
		public void PutString(string key, string value) { values[key] = value; }
		public void PutStringArrayList(string key, IList<string> value) { values[key] = value == null ? null : new List<string>(value); }
		internal void PutAll(Bundle bundle) { foreach (var v in bundle.values) values[v.Key] = v.Value; }
		internal void Put(string key, object value) { values[key] = value; }

		public int GetInt(string key) { return GetInt(key, 0); }
		public int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public long GetLong(string key) { return values.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt64(v) : 0L; }
		public string GetString(string key) { return values.TryGetValue(key, out var v) ? v as string : null; }
		public IList<string> GetStringArrayList(string key) { return values.TryGetValue(key, out var v) ? v as IList<string> : null; }
		internal object GetValue(string key) { return values.TryGetValue(key, out var v) ? v : null; }

		/// <summary>The value as a Java object (a string or number boxed), or null.</summary>
		public Java.Lang.Object Get(string key)
		{
			return Java.Lang.Object.Box(GetValue(key));
		}
	}

	public interface IParcelable : IJavaObject
	{
	}

	public interface IBinder : IJavaObject
	{
	}

	/// <summary>A message loop: the main one (the host's thread that calls in), or a handler thread's.</summary>
	public sealed class Looper : Java.Lang.Object
	{
		internal Looper()
		{
		}

		public static Looper MainLooper { get; } = new Looper();
	}

	/// <summary>A thread with its own looper; handlers on it run their posts as any handler does.</summary>
	public class HandlerThread : Java.Lang.Object
	{
		private Looper looper;

		public HandlerThread(string name)
		{
		}

		/// <summary>Null until the thread has started, as on Android.</summary>
		public Looper Looper
		{
			get { return looper; }
		}

		public void Start()
		{
			looper = new Looper();
		}
	}

	/// <summary>
	/// Posts run at once, on the caller's thread. Delayed posts run after their delay on a timer
	/// thread, unless removed first (RemoveCallbacks with an equal delegate).
	/// </summary>
	public class Handler : Java.Lang.Object
	{
		private readonly List<(Action action, Timer timer)> delayed = new List<(Action, Timer)>();

		public Handler()
		{
		}

		public Handler(Looper looper)
		{
		}

		public bool Post(Action action)
		{
			action();
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			Timer timer = null;
			timer = new Timer(_ =>
			{
				bool pending;
				lock (delayed) pending = delayed.RemoveAll(d => d.timer == timer) > 0;
				timer.Dispose();
				if (pending)
					action();
			});
			lock (delayed) delayed.Add((action, timer));
			timer.Change(Math.Max(0, delayMillis), Timeout.Infinite);
			return true;
		}

		public void RemoveCallbacks(Action action)
		{
			Remove(d => Equals(d.action, action));
		}

		/// <summary>With a null token, removes every pending post.</summary>
		public void RemoveCallbacksAndMessages(Java.Lang.Object token)
		{
			if (token == null)
				Remove(d => true);
		}

		private void Remove(Predicate<(Action action, Timer timer)> match)
		{
			List<(Action action, Timer timer)> removed;
			lock (delayed)
			{
				removed = delayed.FindAll(match);
				delayed.RemoveAll(match);
			}
			foreach (var d in removed)
				d.timer.Dispose();
		}
	}

	/// <summary>Execute runs RunInBackground on a worker thread, then OnPostExecute with its result.</summary>
	public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
	{
		protected abstract TResult RunInBackground(params TParams[] @params);

		protected virtual void OnPostExecute(TResult result)
		{
		}

		public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
		{
			Task.Run(() => OnPostExecute(RunInBackground(@params)));
			return this;
		}
	}

	public enum BatteryStatus
	{
		Charging = 2,
		Discharging = 3,
		Full = 5
	}

	public static class BatteryManager
	{
		public const string ExtraPlugged = "plugged";
		public const string ExtraStatus = "status";
	}

	/// <summary>The screen of the stand-in device is on.</summary>
	public sealed class PowerManager : Java.Lang.Object
	{
		internal PowerManager()
		{
		}

		public bool IsInteractive
		{
			get { return true; }
		}

		public bool IsScreenOn
		{
			get { return true; }
		}
	}

	public static class SystemClock
	{
		/// <summary>Milliseconds since the host started.</summary>
		public static long ElapsedRealtime()
		{
			return System.Environment.TickCount64;
		}
	}

	/// <summary>The device's storage, kept in the app's storage on the host (see Context.FilesDir).</summary>
	public static class Environment
	{
		public const string MediaMounted = "mounted";
		public static readonly string DirectoryDownloads = "Download";
		public static readonly string DirectoryPictures = "Pictures";

		public static Java.IO.File ExternalStorageDirectory
		{
			get { return Host.Dir(Host.ExternalStorageRoot); }
		}

		public static Java.IO.File DataDirectory
		{
			get { return Host.Dir(Host.DataRoot); }
		}

		public static string ExternalStorageState
		{
			get { return MediaMounted; }
		}

		public static Java.IO.File GetExternalStoragePublicDirectory(string type)
		{
			return Host.Dir(Host.ExternalStorageRoot, type);
		}
	}
}
