// Stand-in for Mono.Android: Android.OS (Build, Bundle, Handler, Looper, SystemClock, Environment, IBinder).
using System;
using System.IO;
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
	}

	public enum BuildVersionCodes
	{
		JellyBeanMr1 = 17,
		JellyBeanMr2 = 18,
		KitkatWatch = 20,
		Lollipop = 21,
		M = 23
	}

	public sealed class Bundle : Java.Lang.Object
	{
	}

	public interface IBinder : IJavaObject
	{
	}

	/// <summary>The one message loop: the host's thread that calls in.</summary>
	public sealed class Looper : Java.Lang.Object
	{
		private Looper()
		{
		}

		public static Looper MainLooper { get; } = new Looper();
	}

	/// <summary>Posts run at once, on the caller's thread.</summary>
	public class Handler : Java.Lang.Object
	{
		public Handler(Looper looper)
		{
		}

		public bool Post(Action action)
		{
			action();
			return true;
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
