// Stand-in for Mono.Android: Android.Graphics (Point, PointF, Rect, RectF, Color, Paint, Typeface, Matrix,
// PorterDuff, Format, Bitmap, BitmapFactory, Canvas) and Android.Graphics.Drawables. Nothing is
// drawn: bitmaps are blank and keep only their size, canvases draw nothing.
using System;
using System.Globalization;
using System.IO;
using Android.Content.Res;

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

		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public int Width()
		{
			return Right - Left;
		}

		public int Height()
		{
			return Bottom - Top;
		}

		/// <summary>True when r is not empty and lies inside this rectangle.</summary>
		public bool Contains(Rect r)
		{
			return Left < Right && Top < Bottom && Left <= r.Left && Top <= r.Top && Right >= r.Right && Bottom >= r.Bottom;
		}

		public static bool Intersects(Rect a, Rect b)
		{
			return a.Left < b.Right && b.Left < a.Right && a.Top < b.Bottom && b.Top < a.Bottom;
		}
	}

	public sealed class RectF : Java.Lang.Object
	{
		/// <summary>
		/// The coordinates are dropped here, while Android's RectF keeps them in its Left, Top,
		/// Right and Bottom fields.
		/// </summary>
		public RectF(float left, float top, float right, float bottom)
		{
		}

		public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
		{
		}
	}

	/// <summary>An ARGB colour.</summary>
	public struct Color
	{
		private readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public Color(int r, int g, int b) : this(r, g, b, 255)
		{
		}

		public Color(int r, int g, int b, int a)
		{
			argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255);
		}

		public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }
		public static Color Blue { get { return new Color(unchecked((int)0xFF0000FF)); } }
		public static Color Gray { get { return new Color(unchecked((int)0xFF808080)); } }
		public static Color Green { get { return new Color(unchecked((int)0xFF008000)); } }
		public static Color Orange { get { return new Color(unchecked((int)0xFFFFA500)); } }
		public static Color OrangeRed { get { return new Color(unchecked((int)0xFFFF4500)); } }
		public static Color Purple { get { return new Color(unchecked((int)0xFF800080)); } }
		public static Color Red { get { return new Color(unchecked((int)0xFFFF0000)); } }
		public static Color Transparent { get { return new Color(0); } }
		public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }

		/// <summary>"#RRGGBB" or "#AARRGGBB"; anything else throws IllegalArgumentException.</summary>
		public static Color ParseColor(string colorString)
		{
			// Android also accepts colour names such as "red", but this stub throws for them.
			if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
				&& uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
				return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
			throw new Java.Lang.IllegalArgumentException("Not a colour in #RRGGBB or #AARRGGBB: " + colorString);
		}

		public static implicit operator int(Color color)
		{
			return color.argb;
		}
	}

	[Flags]
	public enum PaintFlags
	{
		UnderlineText = 8
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1
	}

	public enum SaveFlags
	{
		Matrix = 1
	}

	/// <summary>Glyphs are not measured here: text has no width and no bounds.</summary>
	public class Paint : Java.Lang.Object
	{
		public int Alpha { get; set; } = 255;
		public bool AntiAlias { get; set; }
		public Color Color { get; set; } = Color.Black;
		public bool FilterBitmap { get; set; }
		public float TextSize { get; set; } = 12;
		public Align TextAlign { get; set; } = Align.Left;

		public void SetStyle(Style style)
		{
		}

		public Xfermode SetXfermode(Xfermode xfermode)
		{
			return xfermode;
		}

		public float MeasureText(string text)
		{
			return 0;
		}

		/// <summary>The font's ascent (negative) and descent, in Android's default proportions of the text size.</summary>
		public float Ascent()
		{
			return -0.928f * TextSize;
		}

		public float Descent()
		{
			return 0.244f * TextSize;
		}

		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			bounds.Left = bounds.Top = bounds.Right = bounds.Bottom = 0;
		}

		public sealed class Style : Java.Lang.Object
		{
			private Style()
			{
			}

			public static readonly Style Fill = new Style();
			public static readonly Style FillAndStroke = new Style();
		}

		public sealed class Align : Java.Lang.Object
		{
			private Align()
			{
			}

			public static readonly Align Left = new Align();
			public static readonly Align Center = new Align();
		}
	}

	public class Xfermode : Java.Lang.Object
	{
	}

	public class PorterDuff : Java.Lang.Object
	{
		private PorterDuff()
		{
		}

		public sealed class Mode : Java.Lang.Object
		{
			private Mode()
			{
			}

			public static readonly Mode SrcIn = new Mode();
			public static readonly Mode DstOut = new Mode();
		}
	}

	public class PorterDuffXfermode : Xfermode
	{
		public PorterDuffXfermode(PorterDuff.Mode mode)
		{
		}
	}

	/// <summary>The app ships no fonts.</summary>
	public class Typeface : Java.Lang.Object
	{
		private Typeface()
		{
		}

		public TypefaceStyle Style { get; private set; }

		public static Typeface CreateFromAsset(AssetManager mgr, string path)
		{
			throw new Java.Lang.RuntimeException("The app ships no font " + path);
		}
	}

	public class Matrix : Java.Lang.Object
	{
		public void SetScale(float sx, float sy)
		{
		}

		public bool PostTranslate(float dx, float dy)
		{
			return true;
		}
	}

	/// <summary>A blank bitmap: it keeps its size and configuration, and has no pixels to write.</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		private readonly Config config;

		internal Bitmap() : this(1, 1, Config.Argb8888)
		{
		}

		private Bitmap(int width, int height, Config config)
		{
			Width = width;
			Height = height;
			this.config = config;
		}

		public int Width { get; }
		public int Height { get; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new Java.Lang.IllegalArgumentException("A bitmap needs a width and a height above 0");
			return new Bitmap(width, height, config);
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			return CreateBitmap(dstWidth, dstHeight, src.config);
		}

		public Bitmap Copy(Config config, bool isMutable)
		{
			return new Bitmap(Width, Height, config);
		}

		public Config GetConfig()
		{
			return config;
		}

		public void EraseColor(int color)
		{
		}

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			// Nothing is written to the stream here, though true is returned; Android writes the
			// compressed image into it.
			return true;
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			private CompressFormat()
			{
			}

			public static readonly CompressFormat Jpeg = new CompressFormat();
		}

		public sealed class Config : Java.Lang.Object
		{
			private Config()
			{
			}

			public static readonly Config Argb4444 = new Config();
			public static readonly Config Argb8888 = new Config();
		}
	}

	/// <summary>The app ships no drawables to decode: a resource id throws Resources.NotFoundException.</summary>
	public static class BitmapFactory
	{
		public static Bitmap DecodeResource(Resources res, int id)
		{
			throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
		}
	}

	/// <summary>Draws nothing; it knows the size of its bitmap.</summary>
	public class Canvas : Java.Lang.Object
	{
		private readonly Bitmap bitmap;

		public Canvas(Bitmap bitmap)
		{
			this.bitmap = bitmap;
		}

		public int Width
		{
			get { return bitmap.Width; }
		}

		public int Height
		{
			get { return bitmap.Height; }
		}

		/// <summary>The canvas keeps no drawing state to save: the count is always 1.</summary>
		public int Save(SaveFlags saveFlags)
		{
			return 1;
		}

		public void Restore()
		{
		}

		public void Scale(float sx, float sy, float px, float py) { }
		public void DrawARGB(int a, int r, int g, int b) { }
		public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
		public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
		public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
		public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { }
		public void DrawText(string text, float x, float y, Paint paint) { }
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
	}

	public class StateListDrawable : Drawable
	{
		public void AddState(int[] stateSet, Drawable drawable)
		{
		}
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	/// <summary>Only its namespace is named by the code.</summary>
	public abstract class Shape : Java.Lang.Object
	{
	}
}
