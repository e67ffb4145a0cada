// Stand-in for Mono.Android: Android.Views (View, ViewGroup, LayoutInflater, Window, the window manager and
// its layout parameters, Display, MotionEvent, surfaces, menus and action modes), Android.Views.Animations
// and Android.Views.InputMethods. Views keep what is set on them and draw nothing; there is no layout pass,
// so a view's size is the exact size of its layout parameters (else 0). FindViewById finds the views added
// to a group.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
	public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }
	public enum WindowManagerTypes { Phone = 2002 }
	public enum LayoutDirection { Ltr = 0, Rtl = 1 }
	public enum DescendantFocusability { BeforeDescendants = 0x20000, BlockDescendants = 0x60000 }

	[Flags]
	public enum SoftInput { StateVisible = 4 }

	[Flags]
	public enum WindowManagerFlags { NotFocusable = 8, Fullscreen = 1024, NotFullscreen = 2048 }

	[Flags]
	public enum GravityFlags
	{
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
		Start = 8388611,
		End = 8388613
	}

	public interface IViewParent : IJavaObject
	{
	}

	public class View : Java.Lang.Object
	{
		private readonly Dictionary<int, Java.Lang.Object> tags = new Dictionary<int, Java.Lang.Object>();
		private Handler handler;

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
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;

		public Context Context { get; }
		public virtual int Id { get; set; }
		public virtual ViewStates Visibility { get; set; }
		public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
		public IViewParent Parent { get; internal set; }
		public bool Enabled { get; set; } = true;
		public bool Selected { get; set; }
		public float Alpha { get; set; } = 1;
		public float PivotX { get; set; }
		public float PivotY { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public float Rotation { get; set; }
		public float RotationY { get; set; }
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public LayoutDirection LayoutDirection { get; set; }
		public Graphics.Drawables.Drawable Background { get; set; }
		public int PaddingTop { get; private set; }
		public int PaddingBottom { get; private set; }

		/// <summary>The exact width of the layout parameters; there is no layout pass.</summary>
		public int Width
		{
			get { return LayoutParameters != null && LayoutParameters.Width > 0 ? LayoutParameters.Width : 0; }
		}

		/// <summary>The exact height of the layout parameters; there is no layout pass.</summary>
		public int Height
		{
			get { return LayoutParameters != null && LayoutParameters.Height > 0 ? LayoutParameters.Height : 0; }
		}

		public int Bottom { get { return Height; } }

		/// <summary>Visible, and so are its parents.</summary>
		public bool IsShown
		{
			get
			{
				for (var view = this; view != null; view = view.Parent as View)
				{
					if (view.Visibility != ViewStates.Visible)
						return false;
				}
				return true;
			}
		}

		/// <summary>The token of the window the view is in; the stand-in has one window.</summary>
		public IBinder WindowToken
		{
			get { return null; }
		}

		public virtual void SetBackgroundResource(int resid)
		{
		}

		public virtual void SetBackgroundColor(Color color)
		{
		}

		public virtual void SetPadding(int left, int top, int right, int bottom)
		{
			PaddingTop = top;
			PaddingBottom = bottom;
		}

		public void SetMinimumHeight(int minHeight)
		{
		}

		public void SetWillNotDraw(bool willNotDraw)
		{
		}

		public void SetTag(int key, Java.Lang.Object tag)
		{
			tags[key] = tag;
		}

		public Java.Lang.Object GetTag(int key)
		{
			return tags.TryGetValue(key, out var tag) ? tag : null;
		}

		/// <summary>The listener's OnClick is called on each click.</summary>
		public void SetOnClickListener(IOnClickListener l)
		{
			Click += (sender, e) => l.OnClick(this);
		}

		public void AddOnLayoutChangeListener(IOnLayoutChangeListener listener)
		{
		}

		public void Invalidate()
		{
		}

		/// <summary>There is no layout pass on the stand-in.</summary>
		public void RequestLayout()
		{
		}

		/// <summary>The view takes focus when it is enabled and visible.</summary>
		public bool RequestFocus()
		{
			return Enabled && Visibility == ViewStates.Visible;
		}

		public void StartAnimation(Animations.Animation animation)
		{
		}

		public void ClearAnimation()
		{
		}

		/// <summary>Runs the action at once.</summary>
		public bool Post(Action action)
		{
			action();
			return true;
		}

		/// <summary>Runs the action after the delay, as Handler.PostDelayed does.</summary>
		public bool PostDelayed(Action action, long delayMillis)
		{
			return (handler ?? (handler = new Handler())).PostDelayed(action, delayMillis);
		}

		/// <summary>This view when it has the id, else a view of that id among its children.</summary>
		public View FindViewById(int id)
		{
			return FindViewTraversal(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return FindViewById(id) as T;
		}

		internal virtual View FindViewTraversal(int id)
		{
			return Id == id ? this : null;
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

		/// <summary>No child takes the touch; the view itself handles it (OnTouchEvent).</summary>
		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			return OnTouchEvent(e);
		}

		/// <summary>A plain view does not handle touches.</summary>
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}

		/// <summary>Nothing is drawn on the stand-in.</summary>
		protected virtual void OnDraw(Canvas canvas)
		{
		}

		public interface IOnClickListener : IJavaObject
		{
			void OnClick(View v);
		}

		public interface IOnLayoutChangeListener : IJavaObject
		{
			void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public bool HasFocus { get; }
		}

		public class LayoutChangeEventArgs : EventArgs
		{
			public int Left { get; }
			public int Top { get; }
			public int Right { get; }
			public int Bottom { get; }
		}
	}

	/// <summary>Keeps its children in order.</summary>
	public class ViewGroup : View, IViewParent
	{
		private readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

		public int ChildCount
		{
			get { return children.Count; }
		}

		public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;

		public View GetChildAt(int index)
		{
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public virtual void AddView(View child)
		{
			child.Parent = this;
			children.Add(child);
		}

		public virtual void AddView(View child, LayoutParams @params)
		{
			child.LayoutParameters = @params;
			AddView(child);
		}

		public virtual void RemoveView(View view)
		{
			if (children.Remove(view))
				view.Parent = null;
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in children)
				child.Parent = null;
			children.Clear();
		}

		public void RequestTransparentRegion(View child)
		{
		}

		protected virtual void DispatchDraw(Canvas canvas)
		{
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;
			foreach (var child in children.ToList())
			{
				var found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}
			return null;
		}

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

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}

			public int TopMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				TopMargin = top;
				BottomMargin = bottom;
			}
		}
	}

	/// <summary>An activity's or dialog's window: its decor view holds the content view.</summary>
	public class Window : Java.Lang.Object
	{
		internal Window(Context context)
		{
			DecorView = new Widget.FrameLayout(context);
		}

		public View DecorView { get; }

		public void SetFlags([GeneratedEnum] WindowManagerFlags flags, [GeneratedEnum] WindowManagerFlags mask)
		{
		}

		public void SetSoftInputMode([GeneratedEnum] SoftInput mode)
		{
		}

		internal void SetContentView(View view)
		{
			var decor = (ViewGroup)DecorView;
			decor.RemoveAllViews();
			(view.Parent as ViewGroup)?.RemoveView(view);
			decor.AddView(view);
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

		/// <summary>The display's size at a density of 1.</summary>
		public void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = width;
			outMetrics.HeightPixels = height;
			outMetrics.Density = 1;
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

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}

		public View Inflate(int resource, ViewGroup root)
		{
			throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			return Inflate(resource, root);
		}
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		private float x, y;

		private MotionEvent()
		{
		}

		public MotionEventActions Action { get; private set; }
		public float RawX { get; private set; }
		public float RawY { get; private set; }

		public float GetX()
		{
			return x;
		}

		public float GetY()
		{
			return y;
		}

		public void SetLocation(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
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

		/// <summary>A holder that keeps no callbacks ignores them.</summary>
		void AddCallback(ISurfaceHolderCallback callback)
		{
		}
	}

	public interface ISurfaceHolderCallback : IJavaObject
	{
		void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height);
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}

	/// <summary>Its surface is never created: nothing is shown on the stand-in, so no callback is called.</summary>
	public class SurfaceView : View
	{
		public SurfaceView(Context context) : base(context)
		{
		}

		public ISurfaceHolder Holder { get; } = new SurfaceHolder();

		private sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
		{
			public Surface Surface { get; } = new Surface();
		}
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		IMenuItem SetVisible(bool visible);
	}

	public interface IMenu : IJavaObject
	{
		void Clear();
		IMenuItem FindItem(int id);
		void RemoveItem(int id);
	}

	/// <summary>The stand-in has no menu resources: Inflate throws Resources.NotFoundException.</summary>
	public class MenuInflater : Java.Lang.Object
	{
		internal MenuInflater(Context context)
		{
		}

		public void Inflate(int menuRes, IMenu menu)
		{
			throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + menuRes.ToString("x"));
		}
	}

	/// <summary>An action mode and its menu; Finish tells the callback (OnDestroyActionMode) once.</summary>
	public class ActionMode : Java.Lang.Object
	{
		private readonly ICallback callback;
		private bool finished;

		internal ActionMode(ICallback callback, MenuInflater inflater)
		{
			this.callback = callback;
			MenuInflater = inflater;
		}

		public MenuInflater MenuInflater { get; }
		internal IMenu Menu { get; } = new MenuItems();

		public void Finish()
		{
			if (finished)
				return;
			finished = true;
			callback.OnDestroyActionMode(this);
		}

		public interface ICallback : IJavaObject
		{
			bool OnActionItemClicked(ActionMode mode, IMenuItem item);
			bool OnCreateActionMode(ActionMode mode, IMenu menu);
			void OnDestroyActionMode(ActionMode mode);
			bool OnPrepareActionMode(ActionMode mode, IMenu menu);
		}

		/// <summary>A menu with no items: no menu resource is shipped to inflate them from.</summary>
		private sealed class MenuItems : Java.Lang.Object, IMenu
		{
			public void Clear()
			{
			}

			public IMenuItem FindItem(int id)
			{
				return null;
			}

			public void RemoveItem(int id)
			{
			}
		}
	}
}

namespace Android.Views.Animations
{
	public class Animation : Java.Lang.Object
	{
		public int RepeatCount { get; set; }
	}

	/// <summary>The stand-in has no animation resources: LoadAnimation throws Resources.NotFoundException.</summary>
	public static class AnimationUtils
	{
		public static Animation LoadAnimation(Context context, int id)
		{
			throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
		}
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags { None = 0 }

	[Flags]
	public enum ShowFlags { Forced = 2 }

	/// <summary>The soft keyboard: it is shown or hidden, and nothing is typed.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		internal InputMethodManager()
		{
		}

		internal bool Showing { get; private set; }

		public bool HideSoftInputFromWindow(IBinder windowToken, [GeneratedEnum] HideSoftInputFlags flags)
		{
			bool was = Showing;
			Showing = false;
			return was;
		}

		public void ToggleSoftInput([GeneratedEnum] ShowFlags showFlags, [GeneratedEnum] HideSoftInputFlags hideFlags)
		{
			Showing = !Showing;
		}
	}
}
