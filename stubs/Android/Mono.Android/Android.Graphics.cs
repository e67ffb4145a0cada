// Stand-in for Mono.Android: Android.Graphics (Point, PointF, Rect, Paint, Format, Bitmap). Nothing is drawn.
using System.IO;

namespace Android.Graphics
{
	public enum Format { Translucent = -3 }

	public class Point : Java.Lang.Object
	{
		public int X;
		public int Y;
	}

	public class PointF : Java.Lang.Object
	{
		public float X;
		public float Y;
	}

	public sealed class Rect : Java.Lang.Object
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public int Width()
		{
			return Right - Left;
		}

		public int Height()
		{
			return Bottom - Top;
		}
	}

	public class Paint : Java.Lang.Object
	{
		public float TextSize { get; set; }

		/// <summary>Glyphs are not measured here: the bounds are empty.</summary>
		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			bounds.Left = bounds.Top = bounds.Right = bounds.Bottom = 0;
		}
	}

	/// <summary>A blank bitmap: it has no pixels to write.</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		internal Bitmap()
		{
		}

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			return true;
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			private CompressFormat()
			{
			}

			public static readonly CompressFormat Jpeg = new CompressFormat();
		}
	}
}
