// Stand-in for Mono.Android: Android.Util (Log, ComplexUnitType, IAttributeSet).
using System;
using Android.Runtime;

namespace Android.Util
{
	/// <summary>Writes to the host's standard error, in logcat's brief format.</summary>
	public static class Log
	{
		public static int Info(string tag, string msg)
		{
			Console.Error.WriteLine("I/" + tag + ": " + msg);
			return 0;
		}

		public static int Info(string tag, string format, params object[] args)
		{
			return Info(tag, string.Format(format, args));
		}
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

	public interface IAttributeSet : IJavaObject
	{
	}
}
