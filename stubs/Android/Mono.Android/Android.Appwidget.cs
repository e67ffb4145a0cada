// Stand-in for Mono.Android: Android.Appwidget (AppWidgetManager, AppWidgetProvider). The stand-in home
// screen shows no widgets: the manager keeps what it is given per widget id, and no id is placed.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Android.Appwidget
{
	public class AppWidgetManager : Java.Lang.Object
	{
		internal const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
		internal const string ActionAppwidgetEnabled = "android.appwidget.action.APPWIDGET_ENABLED";
		internal const string ActionAppwidgetDisabled = "android.appwidget.action.APPWIDGET_DISABLED";
		internal const string ExtraAppwidgetIds = "appWidgetIds";

		private static readonly AppWidgetManager instance = new AppWidgetManager();

		private readonly Dictionary<int, RemoteViews> views = new Dictionary<int, RemoteViews>();
		private readonly Dictionary<int, Bundle> options = new Dictionary<int, Bundle>();
		private readonly Dictionary<string, RemoteViews> providerViews = new Dictionary<string, RemoteViews>();

		private AppWidgetManager()
		{
		}

		public static AppWidgetManager GetInstance(Context context)
		{
			return instance;
		}

		/// <summary>No widget of the provider is placed on the stand-in home screen.</summary>
		public int[] GetAppWidgetIds(ComponentName provider)
		{
			return new int[0];
		}

		public void UpdateAppWidget(int appWidgetId, RemoteViews views)
		{
			lock (this.views) this.views[appWidgetId] = views;
		}

		public void UpdateAppWidget(ComponentName provider, RemoteViews views)
		{
			lock (providerViews) providerViews[provider.ClassName] = views;
		}

		/// <summary>A copy of the widget's options (empty when none were set).</summary>
		public Bundle GetAppWidgetOptions(int appWidgetId)
		{
			lock (options) return options.TryGetValue(appWidgetId, out var bundle) ? new Bundle(bundle) : new Bundle();
		}

		/// <summary>Merges the options into the widget's, as Android does.</summary>
		public void UpdateAppWidgetOptions(int appWidgetId, Bundle options)
		{
			lock (this.options)
			{
				if (!this.options.TryGetValue(appWidgetId, out var bundle))
					this.options[appWidgetId] = bundle = new Bundle();
				bundle.PutAll(options);
			}
		}

		/// <summary>The widgets' collections would ask their factories again; none is shown on the stand-in.</summary>
		public void NotifyAppWidgetViewDataChanged(int appWidgetId, int viewId)
		{
		}

		public void NotifyAppWidgetViewDataChanged(int[] appWidgetIds, int viewId)
		{
		}
	}

	/// <summary>A receiver that turns the widget broadcasts into OnUpdate, OnEnabled and OnDisabled.</summary>
	public class AppWidgetProvider : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			switch (intent.Action)
			{
				case AppWidgetManager.ActionAppwidgetUpdate:
					var ids = (intent.Extras?.GetValue(AppWidgetManager.ExtraAppwidgetIds) as int[]) ?? new int[0];
					if (ids.Length > 0)
						OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
					break;
				case AppWidgetManager.ActionAppwidgetEnabled:
					OnEnabled(context);
					break;
				case AppWidgetManager.ActionAppwidgetDisabled:
					OnDisabled(context);
					break;
			}
		}

		public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
		{
		}

		public virtual void OnEnabled(Context context)
		{
		}

		public virtual void OnDisabled(Context context)
		{
		}
	}
}
