// Stand-in for Mono.Android: Android.App (Application, Activity, Service, the attributes that declare
// the app's components, the action bar, notifications, alarms and pending intents).
// Fragments and dialogs are in Android.App.Fragments.cs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Application : ContextWrapper
	{
		public Application() : base(null)
		{
		}

		public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(null)
		{
		}

		/// <summary>The app's context. The host sets it to the [Application] it created.</summary>
		public static Context Context { get; set; }

		public virtual void OnCreate()
		{
		}
	}

	/// <summary>
	/// The host creates it (Context.StartActivity) and runs OnCreate, OnStart and OnResume (or
	/// OnDestroy, when OnCreate finished it). Finish on a running activity runs OnPause and
	/// OnDestroy. Its window holds the content view; there are no layouts, so SetContentView(int)
	/// throws Resources.NotFoundException. RunOnUiThread runs the action at once.
	/// </summary>
	public class Activity : ContextWrapper
	{
		private FragmentManager fragmentManager;
		private ActionBar actionBar;
		private Window window;

		public Activity() : base(null)
		{
		}

		public virtual Intent Intent { get; set; }

		public FragmentManager FragmentManager
		{
			get { return fragmentManager ?? (fragmentManager = new FragmentManager(this, null)); }
		}

		/// <summary>The window's action bar, showing.</summary>
		public ActionBar ActionBar
		{
			get { return actionBar ?? (actionBar = new ActionBar()); }
		}

		public Window Window
		{
			get { return window ?? (window = new Window(this)); }
		}

		public LayoutInflater LayoutInflater
		{
			get { return new LayoutInflater(this); }
		}

		public IWindowManager WindowManager
		{
			get { return (IWindowManager)GetSystemService(WindowService); }
		}

		public string Title { get; set; }

		public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

		internal bool IsFinishing { get; private set; }

		/// <summary>The title is the string id's name in the app's Resource class.</summary>
		public void SetTitle(int titleId)
		{
			Title = Resources.GetString(titleId);
		}

		public void SetContentView(int layoutResID)
		{
			SetContentView(LayoutInflater.Inflate(layoutResID, null));
		}

		public void SetContentView(View view)
		{
			Window.SetContentView(view);
		}

		public View FindViewById(int id)
		{
			return Window.DecorView.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return FindViewById(id) as T;
		}

		public void RunOnUiThread(Action action)
		{
			action();
		}

		public void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			if (IsResumed)
			{
				IsResumed = false;
				OnPause();
				OnDestroy();
			}
		}

		/// <summary>Set by the host once OnResume has run.</summary>
		internal bool IsResumed { get; set; }

		/// <summary>Starts the activity; its result never comes back (there is no other app).</summary>
		public void StartActivityForResult(Intent intent, int requestCode)
		{
			StartActivity(intent);
		}

		/// <summary>The stand-in host has no other activity that could answer the intent.</summary>
		public bool StartActivityIfNeeded(Intent intent, int requestCode)
		{
			try
			{
				StartActivity(intent);
				return true;
			}
			catch (ActivityNotFoundException)
			{
				return false;
			}
		}

		/// <summary>Starts the action mode at once: the callback creates and prepares its menu.</summary>
		public ActionMode StartActionMode(ActionMode.ICallback callback)
		{
			var mode = new ActionMode(callback, new MenuInflater(this));
			if (!callback.OnCreateActionMode(mode, mode.Menu))
				return null;
			callback.OnPrepareActionMode(mode, mode.Menu);
			return mode;
		}

		protected internal virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected internal virtual void OnStart()
		{
		}

		protected internal virtual void OnResume()
		{
		}

		protected internal virtual void OnPause()
		{
		}

		protected internal virtual void OnDestroy()
		{
		}

		protected virtual void OnNewIntent(Intent intent)
		{
		}

		protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
		{
		}

		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
		}

		/// <summary>The result of an activity started for a result comes back here.</summary>
		internal void DeliverResult(int requestCode, Result resultCode, Intent data)
		{
			OnActivityResult(requestCode, resultCode, data);
		}

		/// <summary>Pops the fragment back stack, or finishes the activity when it is empty.</summary>
		public virtual void OnBackPressed()
		{
			if (!FragmentManager.PopBackStackImmediate())
				Finish();
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}
	}

	/// <summary>The host creates it (Context.StartService), runs OnCreate and OnStartCommand, and OnDestroy on StopService.</summary>
	public abstract class Service : ContextWrapper
	{
		protected Service() : base(null)
		{
		}

		public virtual void OnCreate()
		{
		}

		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			return StartCommandResult.Sticky;
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public abstract IBinder OnBind(Intent intent);

		/// <summary>The host destroys the service (OnDestroy) when it runs.</summary>
		public void StopSelf()
		{
			Host.StopService(new Intent(this, GetType()));
		}
	}

	[Flags]
	public enum StartCommandFlags
	{
	}

	public enum StartCommandResult
	{
		Sticky = 1,
		NotSticky = 2
	}

	public enum Result
	{
		Canceled = 0
	}

	public enum ActionBarNavigationMode
	{
		Tabs = 2
	}

	[Flags]
	public enum ActionBarDisplayOptions
	{
		ShowHome = 2,
		HomeAsUp = 4,
		ShowTitle = 8
	}

	/// <summary>Keeps its state and its tabs; selecting a tab raises its TabSelected event.</summary>
	public class ActionBar : Java.Lang.Object
	{
		private readonly List<Tab> tabs = new List<Tab>();
		private Tab selected;

		internal ActionBar()
		{
		}

		/// <summary>Android's default action bar height at a density of 1.</summary>
		public int Height
		{
			get { return 56; }
		}

		public ActionBarNavigationMode NavigationMode { get; set; }
		public ActionBarDisplayOptions DisplayOptions { get; set; } = ActionBarDisplayOptions.ShowHome | ActionBarDisplayOptions.ShowTitle;

		public void Show()
		{
		}

		public void Hide()
		{
		}

		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
		{
			DisplayOptions = showHomeAsUp ? DisplayOptions | ActionBarDisplayOptions.HomeAsUp : DisplayOptions & ~ActionBarDisplayOptions.HomeAsUp;
		}

		public Tab NewTab()
		{
			return new Tab();
		}

		/// <summary>The first tab added is selected, as on Android.</summary>
		public void AddTab(Tab tab)
		{
			tab.Position = tabs.Count;
			tabs.Add(tab);
			if (selected == null)
				SelectTab(tab);
		}

		public void RemoveAllTabs()
		{
			tabs.Clear();
			selected = null;
		}

		public Tab GetTabAt(int index)
		{
			return index >= 0 && index < tabs.Count ? tabs[index] : null;
		}

		public void SelectTab(Tab tab)
		{
			if (tab == selected)
				return;
			selected = tab;
			tab?.Selected?.Invoke(tab, new TabEventArgs());
		}

		public class Tab : Java.Lang.Object
		{
			internal Tab()
			{
				Position = -1;
			}

			public event EventHandler<TabEventArgs> TabSelected;

			public int Position { get; internal set; }

			public Tab SetText(int resId)
			{
				return this;
			}

			internal EventHandler<TabEventArgs> Selected
			{
				get { return TabSelected; }
			}
		}

		public class TabEventArgs : EventArgs
		{
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x08000000,
		CancelCurrent = 0x10000000
	}

	/// <summary>An intent kept for later: it starts its activity or service, or sends its broadcast, when sent.</summary>
	public sealed class PendingIntent : Java.Lang.Object
	{
		private enum Kind { Activity, Broadcast, Service }

		private readonly Kind kind;
		private readonly Context context;

		private PendingIntent(Kind kind, Context context, int requestCode, Intent intent)
		{
			this.kind = kind;
			this.context = context;
			RequestCode = requestCode;
			Intent = intent;
		}

		internal int RequestCode { get; }
		internal Intent Intent { get; }

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags)
		{
			return new PendingIntent(Kind.Activity, context, requestCode, intent);
		}

		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags)
		{
			return new PendingIntent(Kind.Broadcast, context, requestCode, intent);
		}

		public static PendingIntent GetService(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags)
		{
			return new PendingIntent(Kind.Service, context, requestCode, intent);
		}

		/// <summary>Starts the activity or service, or sends the broadcast, with a copy of the intent that fillIn may add to.</summary>
		internal void Send(Action<Intent> fillIn)
		{
			var intent = Intent.Copy();
			fillIn?.Invoke(intent);
			switch (kind)
			{
				case Kind.Activity: context.StartActivity(intent); break;
				case Kind.Broadcast: context.SendBroadcast(intent); break;
				default: context.StartService(intent); break;
			}
		}

		/// <summary>Two pending intents are the same when they are of one kind, with one request code and the same action, component and data.</summary>
		internal bool SameAs(PendingIntent other)
		{
			return other != null && kind == other.kind && RequestCode == other.RequestCode
				&& Intent.Action == other.Intent.Action && Intent.ComponentType == other.Intent.ComponentType
				&& Equals(Intent.Data?.ToString(), other.Intent.Data?.ToString());
		}
	}

	public enum AlarmType
	{
		Rtc = 1
	}

	/// <summary>Time does not pass on the stand-in device, so no alarm goes off.</summary>
	public class AlarmManager : Java.Lang.Object
	{
		internal AlarmManager()
		{
		}

		public void SetRepeating([GeneratedEnum] AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
		{
		}

		public void Cancel(PendingIntent operation)
		{
		}
	}

	[Flags]
	public enum NotificationDefaults
	{
		All = -1
	}

	/// <summary>Nothing is shown.</summary>
	public class Notification : Java.Lang.Object
	{
		public abstract class Style : Java.Lang.Object
		{
		}

		public class BigTextStyle : Style
		{
			public BigTextStyle BigText(string cs)
			{
				return this;
			}
		}

		public class Builder : Java.Lang.Object
		{
			private readonly Notification notification = new Notification();

			public Builder(Context context)
			{
			}

			public Builder SetDefaults([GeneratedEnum] NotificationDefaults defaults) { return this; }
			public Builder SetOngoing(bool ongoing) { return this; }
			public Builder SetContentTitle(string title) { return this; }
			public Builder SetContentText(string text) { return this; }
			public Builder SetStyle(Style style) { return this; }
			public Builder SetSmallIcon(int icon) { return this; }
			public Builder SetAutoCancel(bool autoCancel) { return this; }
			public Builder SetContentIntent(PendingIntent intent) { return this; }

			public Notification Build()
			{
				return notification;
			}

			public Notification Notification
			{
				get { return notification; }
			}
		}
	}

	/// <summary>Nothing is shown.</summary>
	public class NotificationManager : Java.Lang.Object
	{
		internal NotificationManager()
		{
		}

		public void Notify(int id, Notification notification)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public bool Debuggable { get; set; }
		public string Icon { get; set; }
		public string Label { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public ConfigChanges ConfigurationChanges { get; set; }
		public string Label { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public string Theme { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
		public string Label { get; set; }
		public string Permission { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public string Label { get; set; }
		public string Name { get; set; }
		public string Permission { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
		public string[] Categories { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
		public string Resource { get; set; }
	}
}
