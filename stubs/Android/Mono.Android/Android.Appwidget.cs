// Stand-in for Mono.Android: Android.Appwidget (AppWidgetManager, AppWidgetProvider). The stand-in home
// screen places a widget when its provider first updates it: it keeps the views per widget id,
// binds the RemoteViewsService of a collection and asks its factory for the rows, and asks again
// when the data is said to have changed. It draws nothing.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Android.Appwidget
{
	public class AppWidgetManager : Java.Lang.Object
	{
		public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
		public const string ActionAppwidgetEnabled = "android.appwidget.action.APPWIDGET_ENABLED";
		public const string ActionAppwidgetDisabled = "android.appwidget.action.APPWIDGET_DISABLED";
		public const string ExtraAppwidgetIds = "appWidgetIds";

		private static readonly AppWidgetManager instance = new AppWidgetManager();

		private readonly Dictionary<int, RemoteViews> views = new Dictionary<int, RemoteViews>();
		private readonly Dictionary<int, Bundle> options = new Dictionary<int, Bundle>();
		private readonly Dictionary<int, RemoteViewsService.IRemoteViewsFactory> factories = new Dictionary<int, RemoteViewsService.IRemoteViewsFactory>();

		private AppWidgetManager()
		{
		}

		public static AppWidgetManager GetInstance(Context context)
		{
			return instance;
		}

		/// <summary>The ids of the widgets placed so far.</summary>
		public int[] GetAppWidgetIds(ComponentName provider)
		{
			lock (views) return views.Keys.ToArray();
		}

		public void UpdateAppWidget(int appWidgetId, RemoteViews views)
		{
			lock (this.views) this.views[appWidgetId] = views;
			var adapter = views.Actions.FirstOrDefault(a => a.method == "setRemoteAdapter");
			if (adapter.value is Intent intent)
			{
				RemoteViewsService.IRemoteViewsFactory factory;
				lock (factories)
				{
					if (!factories.TryGetValue(appWidgetId, out factory))
						factories[appWidgetId] = factory = Android.App.Host.BindRemoteViews(intent);
				}
				Rows[appWidgetId] = Load(factory);
			}
		}

		/// <summary>The rows each placed widget's collection shows.</summary>
		public static readonly Dictionary<int, List<RemoteViews>> Rows = new Dictionary<int, List<RemoteViews>>();

		private static List<RemoteViews> Load(RemoteViewsService.IRemoteViewsFactory factory)
		{
			factory.OnDataSetChanged();
			return Enumerable.Range(0, factory.Count).Select(factory.GetViewAt).ToList();
		}

		/// <summary>Adds the settings to those the widget shows; its adapter and clicks stay.</summary>
		public void PartiallyUpdateAppWidget(int appWidgetId, RemoteViews views)
		{
			lock (this.views)
			{
				if (this.views.TryGetValue(appWidgetId, out var shown))
					shown.Merge(views);
			}
		}

		public void PartiallyUpdateAppWidget(int[] appWidgetIds, RemoteViews views)
		{
			foreach (var id in appWidgetIds)
				PartiallyUpdateAppWidget(id, views);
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

		/// <summary>The widget's collection asks its factory for the rows again.</summary>
		public void NotifyAppWidgetViewDataChanged(int appWidgetId, int viewId)
		{
			RemoteViewsService.IRemoteViewsFactory factory;
			lock (factories)
			{
				if (!factories.TryGetValue(appWidgetId, out factory))
					return;
			}
			Rows[appWidgetId] = Load(factory);
		}

		public void NotifyAppWidgetViewDataChanged(int[] appWidgetIds, int viewId)
		{
			foreach (var id in appWidgetIds)
				NotifyAppWidgetViewDataChanged(id, viewId);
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
