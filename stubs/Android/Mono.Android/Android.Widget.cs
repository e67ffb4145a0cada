// Stand-in for Mono.Android: Android.Widget (text views, buttons, images, layouts, lists and their adapters,
// pickers, bars, Toast, video, remote views) and Android.Text (TextPaint, InputTypes, TextChangedEventArgs,
// DateUtils). They keep what is read back from them and draw nothing. Setting a value raises the change
// event that Android raises for it (TextChanged, CheckedChange, ProgressChanged). A string id given for a
// text is answered with its name in the app's Resource class.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum ToastLength { Short = 0 }
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public enum ChoiceMode { MultipleModal = 3 }
	public enum StretchMode { StretchColumnWidth = 2 }

	public enum LayoutRules
	{
		LeftOf = 0,
		Above = 2,
		AlignLeft = 5,
		AlignRight = 7,
		AlignParentLeft = 9,
		AlignParentRight = 11,
		AlignParentBottom = 12,
		AlignStart = 18,
		AlignEnd = 19,
		AlignParentStart = 20,
		AlignParentEnd = 21
	}

	public class TextView : View
	{
		private string text;

		public TextView(Context context) : base(context)
		{
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;

		/// <summary>A change raises TextChanged.</summary>
		public string Text
		{
			get { return text; }
			set
			{
				var before = text ?? "";
				// A null is kept and read back as null here, while Android stores an empty text
				// instead.
				text = value;
				// Setting the same text raises nothing here, while Android notifies its listeners
				// on every SetText.
				if (before != (value ?? ""))
					TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(value ?? ""), 0, before.Length, (value ?? "").Length));
			}
		}

		public TextPaint Paint { get; } = new TextPaint();
		public Typeface Typeface { get; set; }
		public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
		public InputTypes InputType { get; set; }

		public PaintFlags PaintFlags
		{
			get { return paintFlags; }
			set { paintFlags = value; }
		}

		private PaintFlags paintFlags;

		/// <summary>In pixels.</summary>
		public float TextSize
		{
			get { return Paint.TextSize; }
			set { Paint.TextSize = value; }
		}

		public void SetText(int resid)
		{
			Text = Context.Resources.GetString(resid);
		}

		public void SetTextColor(Color color)
		{
		}

		/// <summary>The stand-in display has a density of 1, so every unit is a pixel.</summary>
		public void SetTextSize(ComplexUnitType unit, float size)
		{
			Paint.TextSize = size;
		}

		public void SetTypeface(Typeface tf, [GeneratedEnum] TypefaceStyle style)
		{
			Typeface = tf;
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
		}
	}

	public class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView(Context context) : base(context)
		{
		}

		public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

		public IListAdapter Adapter { get; set; }

		public void SetDropDownBackgroundResource(int id)
		{
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
		}
	}

	public abstract class CompoundButton : Button
	{
		private bool isChecked;

		protected CompoundButton(Context context) : base(context)
		{
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		/// <summary>A change raises CheckedChange.</summary>
		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context)
		{
		}
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public void SetImageResource(int resId)
		{
		}

		public void SetImageBitmap(Bitmap bm)
		{
		}

		public void SetScaleType(ScaleType scaleType)
		{
		}

		public sealed class ScaleType : Java.Lang.Object
		{
			private ScaleType()
			{
			}

			public static readonly ScaleType FitEnd = new ScaleType();
			public static readonly ScaleType FitStart = new ScaleType();
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context)
		{
		}
	}

	public class ProgressBar : View
	{
		private int progress;

		public ProgressBar(Context context) : base(context)
		{
		}

		public bool Indeterminate { get; set; }
		/// <summary>
		/// Lowering Max here leaves Progress above it, while Android lowers Progress to the new
		/// Max.
		/// </summary>
		public int Max { get; set; } = 100;

		/// <summary>Kept between 0 and Max.</summary>
		public int Progress
		{
			get { return progress; }
			set
			{
				var clamped = Math.Max(0, Math.Min(Max, value));
				if (clamped == progress)
					return;
				progress = clamped;
				OnProgressSet(clamped);
			}
		}

		internal virtual void OnProgressSet(int progress)
		{
		}
	}

	public class SeekBar : ProgressBar
	{
		public SeekBar(Context context) : base(context)
		{
		}

		/// <summary>Raised when Progress changes.</summary>
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		internal override void OnProgressSet(int progress)
		{
			ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, progress, false));
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
			{
				Progress = progress;
			}

			public int Progress { get; }
		}
	}

	public class Space : View
	{
		public Space(Context context) : base(context)
		{
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context)
		{
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public Orientation Orientation { get; set; }

		public void SetGravity(GravityFlags gravity)
		{
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
			}

			public float Weight { get; set; }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int w, int h) : base(w, h)
			{
			}

			public void AddRule([GeneratedEnum] LayoutRules verb)
			{
			}

			public void AddRule([GeneratedEnum] LayoutRules verb, int subject)
			{
			}
		}
	}

	/// <summary>A checked radio button (by id) and its change event.</summary>
	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context)
		{
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		internal int CheckedRadioButtonId { get; private set; } = -1;

		public void Check(int id)
		{
			if (id == CheckedRadioButtonId)
				return;
			CheckedRadioButtonId = id;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(int checkedId)
			{
				CheckedId = checkedId;
			}

			public int CheckedId { get; }
		}
	}

	/// <summary>Keeps its range, value and displayed values; its text field is its one child, as on Android.</summary>
	public class NumberPicker : LinearLayout
	{
		private readonly EditText input;
		private string[] displayedValues;
		private int value;

		public NumberPicker(Context context) : base(context)
		{
			input = new EditText(context);
			AddView(input);
			ShowValue();
		}

		/// <summary>
		/// Changing MinValue or MaxValue here leaves Value and its text as they were, while Android
		/// moves Value into the new range.
		/// </summary>
		public int MinValue { get; set; }
		public int MaxValue { get; set; }
		public bool WrapSelectorWheel { get; set; }

		public int Value
		{
			get { return value; }
			set
			{
				// Out-of-range values are always clamped here, while Android wraps them round the
				// range when WrapSelectorWheel is true.
				this.value = Math.Max(MinValue, Math.Min(MaxValue, value));
				ShowValue();
			}
		}

		public void SetDisplayedValues(string[] displayedValues)
		{
			this.displayedValues = displayedValues;
			ShowValue();
		}

		private void ShowValue()
		{
			var index = value - MinValue;
			input.Text = displayedValues != null && index >= 0 && index < displayedValues.Length ? displayedValues[index] : value.ToString();
		}
	}

	public interface IListAdapter : IJavaObject
	{
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual bool IsEnabled(int position)
		{
			return true;
		}

		public void NotifyDataSetChanged()
		{
		}

		public void NotifyDataSetInvalidated()
		{
		}
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }

		public override Java.Lang.Object GetItem(int position)
		{
			return Java.Lang.Object.Box(this[position]);
		}
	}

	/// <summary>Keeps its items; its own row views come from a layout resource, which the stand-in does not have.</summary>
	public class ArrayAdapter<T> : BaseAdapter<T>
	{
		private readonly List<T> items = new List<T>();
		private readonly int resource;

		public ArrayAdapter(Context context, int textViewResourceId)
		{
			Context = context;
			resource = textViewResourceId;
		}

		public Context Context { get; }

		public override int Count
		{
			get { return items.Count; }
		}

		public override T this[int position]
		{
			get { return items[position]; }
		}

		public virtual Filter Filter
		{
			// There is no filter here, while Android's ArrayAdapter returns one that narrows the
			// items by their text.
			get { return null; }
		}

		public void Add(T @object)
		{
			items.Add(@object);
			NotifyDataSetChanged();
		}

		public void AddAll(ICollection<T> collection)
		{
			items.AddRange(collection);
			NotifyDataSetChanged();
		}

		public void Clear()
		{
			items.Clear();
			NotifyDataSetChanged();
		}

		public new T GetItem(int position)
		{
			return items[position];
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// The row's text is not set here, while Android writes the item's ToString into the
			// row's text view.
			return convertView ?? LayoutInflater.From(Context).Inflate(resource, parent, false);
		}
	}

	public class ArrayAdapter : ArrayAdapter<Java.Lang.Object>
	{
		public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId)
		{
		}

		/// <summary>The items are a string array resource, which the stand-in does not have.</summary>
		public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId)
		{
			context.Resources.GetStringArray(textArrayResId);
			return new ArrayAdapter(context, textViewResId);
		}
	}

	public class FilterResults : Java.Lang.Object
	{
	}

	public abstract class Filter : Java.Lang.Object
	{
		protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
		protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context) : base(context)
		{
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public class ItemClickEventArgs : EventArgs
		{
			public int Position { get; }
			public long Id { get; }
		}
	}

	public abstract class AbsListView : AdapterView
	{
		protected AbsListView(Context context) : base(context)
		{
		}

		public ChoiceMode ChoiceMode { get; set; }

		public void SetMultiChoiceModeListener(IMultiChoiceModeListener listener)
		{
		}

		public interface IMultiChoiceModeListener : ActionMode.ICallback
		{
			void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool @checked);
		}

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int w, int h) : base(w, h)
			{
			}
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context)
		{
		}

		public IListAdapter Adapter { get; set; }
		public View EmptyView { get; set; }
	}

	public class GridView : AbsListView
	{
		public GridView(Context context) : base(context)
		{
		}

		public IListAdapter Adapter { get; set; }
		public StretchMode StretchMode { get; set; } = StretchMode.StretchColumnWidth;

		public void SetNumColumns(int numColumns)
		{
		}
	}

	/// <summary>Nothing is displayed.</summary>
	public class Toast : Java.Lang.Object
	{
		private Toast()
		{
		}

		public static Toast MakeText(Context context, string text, [GeneratedEnum] ToastLength duration)
		{
			return new Toast();
		}

		public static Toast MakeText(Context context, int resId, [GeneratedEnum] ToastLength duration)
		{
			return new Toast();
		}

		public void SetGravity([GeneratedEnum] GravityFlags gravity, int xOffset, int yOffset)
		{
		}

		public void Show()
		{
		}

		public void Cancel()
		{
		}
	}

	/// <summary>Nothing is shown.</summary>
	public class MediaController : FrameLayout
	{
		public MediaController(Context context) : base(context)
		{
		}

		public void SetAnchorView(View view)
		{
		}

		public void SetMediaPlayer(IMediaPlayerControl player)
		{
		}

		public void Show()
		{
		}

		public interface IMediaPlayerControl : IJavaObject
		{
		}
	}

	/// <summary>
	/// The stand-in has no video decoder, so a video never gets prepared: it has no duration, stays at
	/// position 0, does not play, and Prepared and Completion are not raised.
	/// </summary>
	public class VideoView : SurfaceView, MediaController.IMediaPlayerControl
	{
		public VideoView(Context context) : base(context)
		{
		}

		public event EventHandler Prepared;
		public event EventHandler Completion;

		public int CurrentPosition { get { return 0; } }
		public int Duration { get { return 0; } }

		public void SetVideoPath(string path)
		{
		}

		public void SetMediaController(MediaController controller)
		{
		}

		public void SetZOrderMediaOverlay(bool isMediaOverlay)
		{
		}

		public void Start()
		{
		}

		public void SeekTo(int msec)
		{
		}
	}

	/// <summary>Records what is set on the views of a layout that another process shows; nothing is shown.</summary>
	public class RemoteViews : Java.Lang.Object
	{
		private readonly List<(int viewId, string what, object value)> actions = new List<(int, string, object)>();

		public RemoteViews(string packageName, int layoutId)
		{
		}

		/// <summary>What was set on the views, in order: the view id, the setter and its value.</summary>
		public IReadOnlyList<(int viewId, string method, object value)> Actions => actions;

		public void SetTextViewText(int viewId, string text) { actions.Add((viewId, "setText", text)); }
		public void SetTextColor(int viewId, Color color) { actions.Add((viewId, "setTextColor", color)); }
		public void SetViewVisibility(int viewId, [GeneratedEnum] ViewStates visibility) { actions.Add((viewId, "setVisibility", visibility)); }
		public void SetInt(int viewId, string methodName, int value) { actions.Add((viewId, methodName, value)); }
		public void SetOnClickFillInIntent(int viewId, Intent fillInIntent) { actions.Add((viewId, "setOnClickFillInIntent", fillInIntent)); }
		public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) { actions.Add((viewId, "setOnClickPendingIntent", pendingIntent)); }
		public void SetPendingIntentTemplate(int viewId, PendingIntent pendingIntentTemplate) { actions.Add((viewId, "setPendingIntentTemplate", pendingIntentTemplate)); }
		public void SetRemoteAdapter(int viewId, Intent intent) { actions.Add((viewId, "setRemoteAdapter", intent)); }
		public void SetEmptyView(int viewId, int emptyViewId) { actions.Add((viewId, "setEmptyView", emptyViewId)); }

		internal void Merge(RemoteViews other) { actions.AddRange(other.actions); }
	}

	/// <summary>The service that gives a widget's collection its remote views (OnGetViewFactory).</summary>
	public abstract class RemoteViewsService : Service
	{
		public abstract IRemoteViewsFactory OnGetViewFactory(Intent intent);

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		public interface IRemoteViewsFactory : IJavaObject
		{
			int Count { get; }
			bool HasStableIds { get; }
			RemoteViews LoadingView { get; }
			int ViewTypeCount { get; }
			long GetItemId(int position);
			RemoteViews GetViewAt(int position);
			void OnCreate();
			void OnDataSetChanged();
			void OnDestroy();
		}
	}
}

namespace Android.Text
{
	public class TextPaint : Paint
	{
	}

	[Flags]
	public enum InputTypes
	{
		TextVariationUri = 0x10,
		TextVariationEmailAddress = 0x20,
		TextFlagNoSuggestions = 0x80000
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after)
		{
			Text = text.ToString();
		}

		public IEnumerable<char> Text { get; }
	}
}

namespace Android.Text.Format
{
	[Flags]
	public enum FormatStyleFlags
	{
		NoYear = 8
	}

	public static class DateUtils
	{
		public const long DayInMillis = 86400000;

		/// <summary>"in N units" or "N units ago", in the largest unit of at least minResolution, or "0 minutes ago".</summary>
		public static string GetRelativeTimeSpanString(long time, long now, long minResolution)
		{
			var diff = now - time;
			var span = Math.Abs(diff);
			string unit;
			long count;
			// Spans of a week and more are still counted in days here. Android's three-argument
			// form shows the date for them, as the overload below does.
			if (span < 60000 && minResolution < 60000) { count = span / 1000; unit = "second"; }
			else if (span < 3600000 && minResolution < 3600000) { count = span / 60000; unit = "minute"; }
			else if (span < DayInMillis && minResolution < DayInMillis) { count = span / 3600000; unit = "hour"; }
			else { count = span / DayInMillis; unit = "day"; }
			var text = count + " " + unit + (count == 1 ? "" : "s");
			return diff >= 0 ? text + " ago" : "in " + text;
		}

		/// <summary>As above, with days for spans of a day and more (older than a week given as the date).</summary>
		public static string GetRelativeTimeSpanString(long time, long now, long minResolution, [GeneratedEnum] FormatStyleFlags flags)
		{
			if (Math.Abs(now - time) >= 7 * DayInMillis)
			{
				var date = DateTimeOffset.FromUnixTimeMilliseconds(time).LocalDateTime;
				return date.ToString(flags.HasFlag(FormatStyleFlags.NoYear) ? "MMM d" : "MMM d, yyyy", System.Globalization.CultureInfo.CurrentCulture);
			}
			return GetRelativeTimeSpanString(time, now, minResolution);
		}
	}
}
