// Stand-in for Mono.Android: Android.Widget (TextView, ImageView, FrameLayout, LinearLayout) and
// Android.Text.TextPaint. They keep what is set on them.
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public TextView(Context context) : base(context)
		{
		}

		public string Text { get; set; }
		public TextPaint Paint { get; } = new TextPaint();

		/// <summary>The stand-in display has a density of 1, so every unit is a pixel.</summary>
		public void SetTextSize(ComplexUnitType unit, float size)
		{
			Paint.TextSize = size;
		}
	}

	public class ImageView : View
	{
		private int imageResource;

		public ImageView(Context context) : base(context)
		{
		}

		public void SetImageResource(int resId)
		{
			imageResource = resId;
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
	}

	public class LinearLayout : ViewGroup
	{
		private GravityFlags gravity;

		public LinearLayout(Context context) : base(context)
		{
		}

		public void SetGravity(GravityFlags gravity)
		{
			this.gravity = gravity;
		}
	}
}

namespace Android.Text
{
	public class TextPaint : Paint
	{
	}
}
