// Stand-in for Mono.Android: Android.Views (View, ViewGroup, LayoutInflater, the window manager and
// its layout parameters, Display, MotionEvent, surfaces). Views keep what is set on them and draw nothing.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
	public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }
	public enum WindowManagerTypes { Phone = 2002 }

	[Flags]
	public enum WindowManagerFlags { NotFocusable = 8 }

	[Flags]
	public enum GravityFlags
	{
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80
	}

	public class View : Java.Lang.Object
	{
		private int backgroundResource;
		private int paddingLeft, paddingTop, paddingRight, paddingBottom;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
		{
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
		{
		}

		public event EventHandler Click;

		public Context Context { get; }
		public virtual int Id { get; set; }
		public virtual ViewStates Visibility { get; set; }
		public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

		public virtual void SetBackgroundResource(int resid)
		{
			backgroundResource = resid;
		}

		public virtual void SetPadding(int left, int top, int right, int bottom)
		{
			paddingLeft = left;
			paddingTop = top;
			paddingRight = right;
			paddingBottom = bottom;
		}

		/// <summary>This view when it has the id; a plain view has no children.</summary>
		public View FindViewById(int id)
		{
			return Id == id ? this : null;
		}

		public T FindViewById<T>(int id) where T : View
		{
			return FindViewById(id) as T;
		}

		/// <summary>The whole display of the stand-in window manager.</summary>
		public void GetWindowVisibleDisplayFrame(Rect outRect)
		{
			outRect.Left = 0;
			outRect.Top = 0;
			outRect.Right = 1080;
			outRect.Bottom = 1920;
		}

		/// <summary>The window position that the view's window layout parameters give, else 0, 0.</summary>
		public void GetLocationOnScreen(int[] location)
		{
			var windowParams = LayoutParameters as WindowManagerLayoutParams;
			location[0] = windowParams == null ? 0 : windowParams.X;
			location[1] = windowParams == null ? 0 : windowParams.Y;
		}

		/// <summary>No child takes the touch.</summary>
		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			return false;
		}
	}

	public class ViewGroup : View
	{
		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}
	}

	public class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams(int w, int h, WindowManagerTypes type, WindowManagerFlags flags, Format format) : base(w, h)
		{
		}

		public WindowManagerLayoutParams(int w, int h, int xpos, int ypos, WindowManagerTypes type, WindowManagerFlags flags, Format format) : base(w, h)
		{
			X = xpos;
			Y = ypos;
		}

		public GravityFlags Gravity { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
	}

	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
		void AddView(View view, ViewGroup.LayoutParams @params);
		void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);
		void RemoveView(View view);
	}

	public class Display : Java.Lang.Object
	{
		private readonly int width, height;

		internal Display(int width, int height, SurfaceOrientation rotation)
		{
			this.width = width;
			this.height = height;
			Rotation = rotation;
		}

		public SurfaceOrientation Rotation { get; }

		public void GetSize(Point outSize)
		{
			outSize.X = width;
			outSize.Y = height;
		}

		public void GetRectSize(Rect outSize)
		{
			outSize.Left = 0;
			outSize.Top = 0;
			outSize.Right = width;
			outSize.Bottom = height;
		}
	}

	/// <summary>Has no layout resources to inflate.</summary>
	public class LayoutInflater : Java.Lang.Object
	{
		internal LayoutInflater(Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public View Inflate(int resource, ViewGroup root)
		{
			throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
		}
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		private MotionEvent()
		{
		}

		public MotionEventActions Action { get; private set; }
		public float RawX { get; private set; }
		public float RawY { get; private set; }
	}

	public static class ViewConfiguration
	{
		/// <summary>Android's default, in milliseconds.</summary>
		public static int LongPressTimeout
		{
			get { return 500; }
		}
	}

	public class Surface : Java.Lang.Object
	{
	}

	public interface ISurfaceHolder : IJavaObject
	{
		Surface Surface { get; }
	}
}
