// Stand-in for Mono.Android: Android.Util (Log, ComplexUnitType, IAttributeSet, DisplayMetrics, TypedValue,
// Pair, AndroidException).
using System;
using Android.Runtime;

namespace Android.Util
{
	/// <summary>Writes to the host's standard error, in logcat's brief format.</summary>
	public static class Log
	{
		public static int Debug(string tag, string msg)
		{
			return Write('D', tag, msg);
		}

		public static int Error(string tag, string msg)
		{
			return Write('E', tag, msg);
		}

		public static int Info(string tag, string msg)
		{
			return Write('I', tag, msg);
		}

		public static int Warn(string tag, string msg)
		{
			return Write('W', tag, msg);
		}

		public static int Info(string tag, string format, params object[] args)
		{
			return Info(tag, string.Format(format, args));
		}

		private static int Write(char priority, string tag, string msg)
		{
			Console.Error.WriteLine(priority + "/" + tag + ": " + msg);
			return 0;
		}
	}

	public enum ComplexUnitType { Px = 0, Dip = 1 }

	public interface IAttributeSet : IJavaObject
	{
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; }
		public int HeightPixels { get; set; }
		public int WidthPixels { get; set; }
	}

	public class TypedValue : Java.Lang.Object
	{
		public int Data { get; set; }

		/// <summary>Pixels for a dimension: every unit but px scales by the density (no font scaling on the stand-in).</summary>
		public static float ApplyDimension([GeneratedEnum] ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			return unit == ComplexUnitType.Px ? value : value * metrics.Density;
		}

		/// <summary>A complex dimension (value in the high 24 bits, radix and unit in the low 8) in whole pixels, at least 1 when not 0.</summary>
		public static int ComplexToDimensionPixelSize(int data, DisplayMetrics metrics)
		{
			var mantissa = data >> 8;
			var radix = (data >> 4) & 3;
			float value = mantissa * (radix == 0 ? 1f : radix == 1 ? 1f / 128 : radix == 2 ? 1f / 32768 : 1f / 8388608);
			var px = ApplyDimension((ComplexUnitType)(data & 15), value, metrics);
			int size = (int)(px >= 0 ? px + 0.5f : px - 0.5f);
			return size != 0 ? size : value == 0 ? 0 : value > 0 ? 1 : -1;
		}
	}

	public class Pair : Java.Lang.Object
	{
		public Pair(Java.Lang.Object first, Java.Lang.Object second)
		{
			First = first;
			Second = second;
		}

		public Java.Lang.Object First { get; }
		public Java.Lang.Object Second { get; }
	}

	public class AndroidException : Java.Lang.Exception
	{
		public AndroidException(string message) : base(message) { }
	}
}
