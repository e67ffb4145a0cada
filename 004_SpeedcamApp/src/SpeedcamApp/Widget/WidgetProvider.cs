/*
 * Runs the home-screen widget. The provider builds each widget's layout and wires its icon, header
 * and list-row taps to broadcasts or to the splash activity. RemoteViewsFactory fills the list
 * from a query on the place-data content provider. The place type a widget shows (Home or Work) is
 * kept in that widget's options: OnReceive writes it and the factory reads it on every data
 * change. Provider calls that take longer run on a static background handler. Lists reload when a
 * one-minute repeating alarm fires or when the static helpers send explicit broadcasts.
 */
using System;

using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SpeedcamApp.Activities;
using Object = Java.Lang.Object;

namespace SpeedcamApp.Widget
{
    /// <summary>
    /// Supplies the rows of one widget's list. OnDataSetChanged replaces the cursor, Count and
    /// GetViewAt read from it, and OnDestroy closes it. While the cursor is null, Count is 0 and
    /// GetViewAt returns null.
    /// </summary>
    class RemoteViewsFactory : Object, RemoteViewsService.IRemoteViewsFactory
    {
        private readonly Context _mContext;
        /// <summary>
        /// Widget id read from the "C" extra of the adapter intent; it is 0 when the extra is
        /// absent.
        /// </summary>
        private readonly int _mWidgetId;

        /// <summary>
        /// Holds the rows for the current place type. It is replaced on every data change and
        /// belongs to this factory, so it must be closed before it is dropped.
        /// </summary>
        private Android.Database.ICursor _mCursor;

        public RemoteViewsFactory(Context context, Intent intent)
        {
            _mContext = context;
            _mWidgetId = intent.GetIntExtra("C", 0);
        }

        public void OnCreate()
        {
        }

        public void OnDestroy()
        {
            _mCursor?.Close();
        }

        /// <summary>
        /// The row count follows the cursor. It is 0 before the first query or after a failed one,
        /// so the list shows its empty view.
        /// </summary>
        public int Count => _mCursor?.Count ?? 0;

        public bool HasStableIds => false;

        /// <summary>
        /// Returning null lets the host use its default loading row.
        /// </summary>
        public RemoteViews LoadingView => null;

        public int ViewTypeCount => 1;

        public void OnDataSetChanged()
        {
            // The old cursor is closed and cleared first, so a failed query below leaves the list
            // empty rather than showing stale rows.
            if (_mCursor != null)
            {
                _mCursor.Close();
                _mCursor = null;
            }
            // Any exception from the option lookup or the query is swallowed, which leaves the
            // cursor null and Count at 0.
            try
            {
                if (_mContext == null || _mContext.ApplicationContext.ContentResolver == null) return;
                
                // The widget's place type is stored in its options under "G" by OnReceive when
                // Home or Work is tapped. A widget that was never switched defaults to Home.
                var options = AppWidgetManager.GetInstance(_mContext).GetAppWidgetOptions(_mWidgetId);
                var placeType = options.GetString("G");
                if (string.IsNullOrEmpty(placeType)) placeType = PlaceType.Home.ToString();

                // The place type goes in as the selection string, so the provider decides which
                // rows match it.
                _mCursor = _mContext.ApplicationContext.ContentResolver.Query(PlaceDataProvider.ContentUri, null, placeType, null, null);
            }
            catch
            {
                // ignored
            }
        }
        
        /// <summary>
        /// Builds one row from the cursor row at the given position. If the cursor cannot move
        /// there, every field keeps its empty or white default, and the row shows only empty text
        /// with the progress bar.
        /// </summary>
        public RemoteViews GetViewAt(int position)
        {
            if (_mCursor == null) return null;

            var placeId = string.Empty;
            var placeName = string.Empty;
            var routeTime = string.Empty;
            var delayTime = string.Empty;
            var warnings = string.Empty;
            var lastUpdated = string.Empty;
            
            var delayColor = Android.Graphics.Color.White;
            var trafficWarningColor = Android.Graphics.Color.White;
            var refresh = false;
            // Stays true unless a check time less than five minutes old is read. Together with
            // refresh, it drives the progress bar below.
            var timeValid = true;

            if (_mCursor.MoveToPosition(position))
            {
                var placeIdIndex = _mCursor.GetColumnIndex(PlaceDataProvider.Columns.PlaceId);
                placeId = _mCursor.GetString(placeIdIndex);

                var placeNameIndex = _mCursor.GetColumnIndex(PlaceDataProvider.Columns.PlaceName);
                placeName = _mCursor.GetString(placeNameIndex);

                var routeTimeIndex = _mCursor.GetColumnIndex(PlaceDataProvider.Columns.RouteTime);
                var rTime = _mCursor.GetInt(routeTimeIndex);

                // A zero route time means there is no route data. The row then shows the
                // unknown-time message and skips delay, warnings and last-updated, so those views
                // end up hidden.
                if (rTime != 0)
                {
                    routeTime = RouteInfo.GetTravelTime(_mContext.Resources, rTime);

                    var delayTimeIndex = _mCursor.GetColumnIndex(PlaceDataProvider.Columns.DelayTime);
                    var dTime = _mCursor.GetInt(delayTimeIndex);
                    if (dTime != 0)
                    {
                        // Any nonzero delay is drawn in the alert color. The delay text is
                        // formatted even when the delay is zero.
                        delayColor = _mContext.Resources.GetColor(Resource.Color.AlertColor);
                    }
                    delayTime = RouteInfo.GetDelayTime(_mContext.Resources, dTime);
                    
                    var warningsCountIndex = _mCursor.GetColumnIndex(PlaceDataProvider.Columns.WarningsCount);
                    var wc = _mCursor.GetInt(warningsCountIndex);
                    if (wc != 0)
                    {
                        trafficWarningColor = _mContext.Resources.GetColor(Resource.Color.AlertColor);
                    }
                    warnings = RouteInfo.GetWarningsCount(_mContext.Resources, wc);

                    var checkTimeIndex = _mCursor.GetColumnIndex(PlaceDataProvider.Columns.CheckTime);
                    var tc = _mCursor.GetString(checkTimeIndex);
                    // An empty check time leaves lastUpdated empty and timeValid true.
                    if (!string.IsNullOrEmpty(tc))
                    {
                        // Convert.ToDateTime parses with the current culture and throws if it
                        // cannot parse the string.
                        var checkedTime = Convert.ToDateTime(tc);
                        var diffTime = DateTime.Now - checkedTime;
                        // Checks less than one minute old get no last-updated text.
                        if (diffTime.TotalMinutes >= 1)
                        {
                            // For checks under seven days old, both times are turned into
                            // milliseconds since year 1 through their ticks. Only the difference
                            // counts and both values share that epoch. A 1000 ms minimum
                            // resolution gives a phrase in seconds, minutes, hours or days. Older
                            // checks use Unix milliseconds with day resolution and leave out the
                            // year.
                            if (diffTime.TotalDays < 7)
                                lastUpdated = Android.Text.Format.DateUtils.GetRelativeTimeSpanString((long)new TimeSpan(checkedTime.Ticks).TotalMilliseconds, (long)new TimeSpan(DateTime.Now.Ticks).TotalMilliseconds, 1000);
                            else
                                lastUpdated = Android.Text.Format.DateUtils.GetRelativeTimeSpanString(new DateTimeOffset(checkedTime).ToUnixTimeMilliseconds(), DateTimeOffset.Now.ToUnixTimeMilliseconds(), Android.Text.Format.DateUtils.DayInMillis, Android.Text.Format.FormatStyleFlags.NoYear);
                            
                            // If the "ago" string contains a {0} placeholder, the relative phrase
                            // is put into it; otherwise the phrase is used as it is.
                            var lastUpdatedAgoString = _mContext.Resources.GetString(Resource.String.ago);
                            if (!string.IsNullOrEmpty(lastUpdatedAgoString))
                            {
                                if (lastUpdatedAgoString.Contains("{0}"))
                                {
                                    lastUpdated = lastUpdatedAgoString.Replace("{0}", lastUpdated);
                                }
                            }
                        }
                        
                        // For example, a check 10 minutes old gives true and one 3 minutes old
                        // gives false. This runs even when the text above was skipped.
                        timeValid = diffTime.TotalMinutes >= 5;
                    }
                }
                else
                {
                    routeTime = _mContext.GetString(Resource.String.UnknownRouteTimeMessage);
                }
                
                // The refresh flag is read for every row the cursor reaches, including rows with
                // no route time.
                var refreshIndex = _mCursor.GetColumnIndex(PlaceDataProvider.Columns.Refresh);
                refresh = _mCursor.GetInt(refreshIndex) != 0;
            }

            var rv = new RemoteViews(_mContext.PackageName, Resource.Layout.WidgetListItem);
            rv.SetTextViewText(Resource.Id.WidgetPlaceName, placeName);
            rv.SetTextViewText(Resource.Id.WidgetRouteTime, routeTime);            
            rv.SetTextViewText(Resource.Id.WidgetDelayTime, delayTime);
            rv.SetTextColor(Resource.Id.WidgetDelayTime, delayColor);
            // Empty texts collapse their views to Gone so those views take up no space.
            rv.SetViewVisibility(Resource.Id.WidgetDelayTime, string.IsNullOrEmpty(delayTime) ? ViewStates.Gone : ViewStates.Visible);
            rv.SetTextViewText(Resource.Id.WidgetWarnings, warnings);
            rv.SetTextColor(Resource.Id.WidgetWarnings, trafficWarningColor);
            rv.SetViewVisibility(Resource.Id.WidgetWarnings, string.IsNullOrEmpty(warnings) ? ViewStates.Gone : ViewStates.Visible);
            rv.SetTextViewText(Resource.Id.WidgetUpdated, lastUpdated);
            rv.SetViewVisibility(Resource.Id.WidgetUpdated, string.IsNullOrEmpty(lastUpdated) ? ViewStates.Gone : ViewStates.Visible);
            // The progress bar shows unless a check under five minutes old was read or the refresh
            // flag is set. The notification view shows only when the flag is set, so the two are
            // never visible together.
            rv.SetViewVisibility(Resource.Id.WidgetProgressBar, (timeValid && !refresh) ? ViewStates.Visible : ViewStates.Gone);
            rv.SetViewVisibility(Resource.Id.WidgetNotification, refresh ? ViewStates.Visible : ViewStates.Gone);

            // Fill-in intents carry only the place id. The system merges them into the list's
            // template pending intent from OnUpdate, which broadcasts AppWidgetUpdateAction with
            // the widget id. A tap on the row layout sends the location key and a tap on the route
            // view sends the route key, and OnReceive branches on which key is present.
            var showHereBundle = new Bundle();
            showHereBundle.PutString(SpeedcamappWidgetProvider.ShowLocationPlaceIdKey, placeId);
            var showHereIntent = new Intent();
            showHereIntent.PutExtras(showHereBundle);
            rv.SetOnClickFillInIntent(Resource.Id.widgetItem_updateLayout, showHereIntent);
            
            var routeBundle = new Bundle();
            routeBundle.PutString (SpeedcamappWidgetProvider.ShowRoutePlaceIdKey, placeId);
            var routeIntent = new Intent();
            routeIntent.PutExtras(routeBundle);
            rv.SetOnClickFillInIntent(Resource.Id.WidgetRoute, routeIntent);
            
            return rv;
        }
        
        /// <summary>
        /// The position also serves as the id, which is why HasStableIds is false.
        /// </summary>
        public long GetItemId(int position)
        {
            return position;
        }
    }
    
    /// <summary>
    /// Receives the standard widget actions plus its own actions listed in the filter.
    /// BootCompletedAction is not listed there, but it still arrives because UpdateRouteInfo sends
    /// it as an explicit intent naming this class.
    /// </summary>
    [BroadcastReceiver(Name = "com.cyradex.speedcamapp.widget.SpeedcamappWidgetProvider", Label = "@string/ApplicationName")]
    [MetaData("android.appwidget.provider", Resource = "@xml/speedcamapp_widget_provider")]
    [IntentFilter(new [] {
        "android.appwidget.action.APPWIDGET_UPDATE",
        "android.appwidget.action.APPWIDGET_ENABLED",
        "android.appwidget.action.APPWIDGET_DISABLED",
        "android.appwidget.action.APPWIDGET_DELETED",
        "com.cyradex.speedcamapp.widget.UPDATE_ACTION",
        "com.cyradex.speedcamapp.widget.APPWIDGET_REFRESH"
    })]
    class SpeedcamappWidgetProvider : AppWidgetProvider
    {
        // One minute in milliseconds (1*60*1000 = 60000). It serves as both the first delay and
        // the repeat period of the refresh alarm.
        private const int UpdateRouteInfoInterval = 1*60*1000;
        private const int RequestCode = 0;
        
        // Static so that a single observer is registered across provider instances; OnEnabled
        // creates it only when it is still null.
        private static RouteDataProviderObserver _routeDataProviderObserver;
        // Handler on which content-provider calls are posted, so they run off the broadcast
        // thread.
        private static Handler _dataProviderHandler;

        // Every provider instance starts its own looper thread and points the shared static
        // handler at it, replacing the previous one.
        public SpeedcamappWidgetProvider() 
        {
	        // Creates the background thread
	        var handlerThread =  new HandlerThread("PdataProviderUpdate");
	        handlerThread.Start();

	        // Creates a handler attached to the HandlerThread's Looper
	        _dataProviderHandler = new Handler(handlerThread.Looper);
        }

        public static readonly string AppWidgetEnabledAction = "android.appwidget.action.APPWIDGET_ENABLED";
        public static readonly string BootCompletedAction = "android.intent.action.BOOT_COMPLETED";
        // The Home and Work actions come back to this receiver from the icon taps set up in
        // OnUpdate.
        public static readonly string ActionHome = "com.cyradex.speedcamapp.widget.ACTION_HOME";
        public static readonly string ActionWork = "com.cyradex.speedcamapp.widget.ACTION_WORK";
        public static readonly string AppWidgetUpdateAction = "com.cyradex.speedcamapp.widget.UPDATE_ACTION";
        public static readonly string WidgetRefreshAction = "com.cyradex.speedcamapp.widget.WIDGET_REFRESH";
        // Extra keys carried by the list's fill-in intents and read in OnReceive.
        public static readonly string ShowRoutePlaceIdKey = "showRoutePlaceId";
        public static readonly string ShowLocationPlaceIdKey = "showHerePlaceId";
        // This key carries the path argument of ShowRouteAction, which OnReceive forwards to the
        // provider as ExtraPlaceIdKey.
        public static readonly string CallMethodPlaceIdKey = "placeId";
        public static readonly string CallMethodGroupTypeKey = "groupType";
        public static readonly string AppWidgetRefreshAction = "com.cyradex.speedcamapp.widget.APPWIDGET_REFRESH";

        // Rebuilds the whole layout for each widget id, including click targets, the list adapter
        // and the row template, and then pushes it as a full update.
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            base.OnUpdate(context, appWidgetManager, appWidgetIds);
            foreach (int widgetId in appWidgetIds)
            {
                var widget = new RemoteViews(context.PackageName, Resource.Layout.WidgetLayout);
                var openAppIntent = new Intent(context, typeof(SplashActivity));
                openAppIntent.PutExtra ("C", widgetId);
                var openAppPendingIntent = PendingIntent.GetActivity(context, RequestCode, openAppIntent, PendingIntentFlags.UpdateCurrent);
                widget.SetOnClickPendingIntent (Resource.Id.WidgetOpenApp, openAppPendingIntent);
                
                var showStartActivityIntent = new Intent(context, typeof(SplashActivity));
                showStartActivityIntent.SetAction (AppWidgetEnabledAction);
                showStartActivityIntent.PutExtra("C", widgetId);
                showStartActivityIntent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                // Pending intents are matched without looking at extras, so a random request code
                // below a fixed bound keeps this one apart from those made for other widgets.
                var startActivityPendingIntent = PendingIntent.GetActivity(context, new Random().Next(543254), showStartActivityIntent, PendingIntentFlags.UpdateCurrent);
                widget.SetOnClickPendingIntent (Resource.Id.WidgetHeader, startActivityPendingIntent);
                widget.SetOnClickPendingIntent (Resource.Id.WidgetEmptyView, startActivityPendingIntent);
                
                var showHomeIntent = new Intent (context, typeof(SpeedcamappWidgetProvider));
                showHomeIntent.SetAction (ActionHome);
                showHomeIntent.PutExtra ("C", widgetId);
                // Setting the data to the intent's own URI form puts the widget id into the data.
                // Each widget then gets a distinct pending intent even with request code 0, which
                // the extras alone would not achieve.
                showHomeIntent.SetData (Android.Net.Uri.Parse (showHomeIntent.ToUri (IntentUriType.Scheme)));
                var showHomePendingIntent = PendingIntent.GetBroadcast (context, 0, showHomeIntent, PendingIntentFlags.UpdateCurrent);  
                widget.SetOnClickPendingIntent (Resource.Id.WidgetHome, showHomePendingIntent);                
                
                var showWorkIntent = new Intent (context, typeof(SpeedcamappWidgetProvider));
                showWorkIntent.SetAction (ActionWork);
                showWorkIntent.PutExtra ("C", widgetId);
                showWorkIntent.SetData (Android.Net.Uri.Parse (showWorkIntent.ToUri (IntentUriType.Scheme)));
                var showWorkPendingIntent = PendingIntent.GetBroadcast (context, 0,  showWorkIntent, PendingIntentFlags.UpdateCurrent);
                // Work starts dimmed (alpha 50 of 255) to match the Home default the factory uses
                // when no place type is stored.
                widget.SetInt(Resource.Id.WidgetWork, "setImageAlpha", 50);
                widget.SetOnClickPendingIntent (Resource.Id.WidgetWork, showWorkPendingIntent);

                var dataProviderServiceIntent = new Intent(context, typeof(RouteListService));
                dataProviderServiceIntent.PutExtra("C", widgetId);
                // The same data step applies to the adapter intent, so each widget gets its own
                // factory, whose "C" extra holds that widget's id.
                dataProviderServiceIntent.SetData(Android.Net.Uri.Parse(dataProviderServiceIntent.ToUri(IntentUriType.Scheme)));
                widget.SetRemoteAdapter(Resource.Id.WidgetList, dataProviderServiceIntent);
                // The list shows WidgetEmptyView whenever the factory reports zero rows.
                widget.SetEmptyView(Resource.Id.WidgetList, Resource.Id.WidgetEmptyView);

                var navigationIntent = new Intent(context, typeof(SpeedcamappWidgetProvider));          
                navigationIntent.SetAction(AppWidgetUpdateAction);
                navigationIntent.PutExtra("C", widgetId);
                navigationIntent.SetData(Android.Net.Uri.Parse(navigationIntent.ToUri(IntentUriType.Scheme)));
                var pendingIntent = PendingIntent.GetBroadcast(context, 0, navigationIntent, PendingIntentFlags.UpdateCurrent);
                // Template for row taps; each row's fill-in intent adds its place id.
                widget.SetPendingIntentTemplate(Resource.Id.WidgetList, pendingIntent);

                appWidgetManager.UpdateAppWidget(widgetId, widget);
            }
        }

        // Handles the custom actions first, then passes every intent to the base class, which
        // dispatches the standard widget actions to OnUpdate, OnEnabled, OnDisabled and OnDeleted.
        public override void OnReceive(Context context, Intent intent)
        {
            // 0 means no specific widget.
            var appWidgetId = 0;
            if (intent.HasExtra("C"))
            {
                appWidgetId = intent.GetIntExtra("C", 0);
            }

            var action = intent.Action;
            // Highlights Home and dims Work. When there is a widget id, the place type is stored
            // in that widget's options before the data-changed notice, so the factory's
            // OnDataSetChanged reads the new value. Without an id, only the icon alphas of every
            // widget change.
            if (action.Equals(ActionHome))
            {
                var widget = new RemoteViews(context.PackageName, Resource.Layout.WidgetLayout);
                widget.SetInt(Resource.Id.WidgetHome, "setImageAlpha", 255);
                widget.SetInt(Resource.Id.WidgetWork, "setImageAlpha", 50);
                if (appWidgetId != 0)
                {
                    var manager = AppWidgetManager.GetInstance(context);
                    // A partial update merges just these alpha changes into the existing layout
                    // instead of replacing it.
                    manager.PartiallyUpdateAppWidget(appWidgetId, widget);

                    var bundle = new Bundle();
                    bundle.PutString("G", PlaceType.Home.ToString());
                    manager.UpdateAppWidgetOptions(appWidgetId, bundle);
                
                    manager.NotifyAppWidgetViewDataChanged(appWidgetId, Resource.Id.WidgetList);
                }
                else
                {
                    var appWidget = new ComponentName(context, Java.Lang.Class.FromType(typeof(SpeedcamappWidgetProvider)).Name);
                    AppWidgetManager.GetInstance(context).PartiallyUpdateAppWidget(AppWidgetManager.GetInstance(context).GetAppWidgetIds(appWidget), widget);
                }
            }
            else if (action.Equals(ActionWork))
            {
                // Mirrors the Home branch, with the alphas swapped and Work stored as the place
                // type.
                var widget = new RemoteViews(context.PackageName, Resource.Layout.WidgetLayout);
                widget.SetInt(Resource.Id.WidgetHome, "setImageAlpha", 50);
                widget.SetInt(Resource.Id.WidgetWork, "setImageAlpha", 255);
                
                if (appWidgetId != 0)
                {
                    var manager = AppWidgetManager.GetInstance(context);
                    manager.PartiallyUpdateAppWidget(appWidgetId, widget);
                
                    var bundle = new Bundle();
                    bundle.PutString("G", PlaceType.Work.ToString());
                    manager.UpdateAppWidgetOptions(appWidgetId, bundle);
                
                    manager.NotifyAppWidgetViewDataChanged(appWidgetId, Resource.Id.WidgetList);
                }
                else
                {
                    var appWidget = new ComponentName(context, Java.Lang.Class.FromType(typeof(SpeedcamappWidgetProvider)).Name);
                    AppWidgetManager.GetInstance(context).PartiallyUpdateAppWidget(AppWidgetManager.GetInstance(context).GetAppWidgetIds(appWidget), widget);
                }
            }
            else if (action.Equals(BootCompletedAction))
            {
                // On the background handler, asks the provider to update the data of all places
                // and then tells every widget's list to reload.
                _dataProviderHandler.Post(() =>
                {
                    var contentProvider = context.ContentResolver;
                    var res = contentProvider.Call(PlaceDataProvider.ContentUri, 
                                PlaceDataProvider.UpdatePlacesDataMethod, 
                                null, null);
                
                    var manager = AppWidgetManager.GetInstance(context);                
                    var appWidget = new ComponentName(context, Java.Lang.Class.FromType(typeof(SpeedcamappWidgetProvider)).Name);
                    manager.NotifyAppWidgetViewDataChanged(manager.GetAppWidgetIds(appWidget), Resource.Id.WidgetList); 
                });
            }
            else if (action.Equals(AppWidgetUpdateAction))
            {
                var id = intent.GetIntExtra("C", 0);

                // The route key is checked first, so a tap on the route view opens the app at that
                // place rather than refreshing it.
                if (intent.HasExtra(ShowRoutePlaceIdKey))
                {
                    var placeId = intent.GetStringExtra(ShowRoutePlaceIdKey);

                    var showStartActivityIntent = new Intent(context, typeof(SplashActivity));
                    showStartActivityIntent.SetAction (AppWidgetUpdateAction);
                    showStartActivityIntent.PutExtra("C", id);
                    showStartActivityIntent.PutExtra(ShowRoutePlaceIdKey, placeId);
                    showStartActivityIntent.SetData (Android.Net.Uri.Parse (showStartActivityIntent.ToUri (IntentUriType.Scheme)));
                    showStartActivityIntent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                    // Starting an activity from a receiver's context requires the NewTask flag.
                    showStartActivityIntent.SetFlags(ActivityFlags.NewTask);
                    context.StartActivity (showStartActivityIntent);
                }
                else if (intent.HasExtra(ShowLocationPlaceIdKey))
                {
                    // Both row taps and ShowRouteAction end up here. The provider's route-update
                    // method is called on the background thread with the place id and, when
                    // present, the path as the ExtraPlaceIdKey extra.
                    var placeId = intent.GetStringExtra(ShowLocationPlaceIdKey);
                    Bundle extras = null;
                    
                    if (intent.HasExtra(CallMethodPlaceIdKey))
                    {
                        var path = intent.GetStringExtra(CallMethodPlaceIdKey);
                        extras = new Bundle();
                        extras.PutString(PlaceDataProvider.ExtraPlaceIdKey, path);
                    }

                    _dataProviderHandler.Post(() =>
                    {
                        var contentProvider = context.ContentResolver;
                        var res = contentProvider.Call(PlaceDataProvider.ContentUri, 
                            PlaceDataProvider.UpdateRouteInfoMethod, 
                            placeId, extras);				
                    });
                }
            }
            else if (action.Equals(AppWidgetRefreshAction))
            {
                // Fired by the repeating alarm set in OnEnabled. Reloading the lists re-runs each
                // factory's query, which also recomputes the last-updated text and the five-minute
                // check.
                var manager = AppWidgetManager.GetInstance(context);
                var appWidget = new ComponentName(context, Java.Lang.Class.FromType(typeof(SpeedcamappWidgetProvider)).Name);
                manager.NotifyAppWidgetViewDataChanged(manager.GetAppWidgetIds(appWidget), Resource.Id.WidgetList);
            }

            // The base class ignores the custom actions and handles the standard ones.
            base.OnReceive(context, intent);
        }

        // Runs when the first widget is placed. It registers the content observer once, starts
        // RouteInfoService and schedules the refresh alarm.
        public override void OnEnabled(Context context)
        {
            if (_routeDataProviderObserver == null)
            {
                var manager = AppWidgetManager.GetInstance(context);
                var appWidget = new ComponentName(context, Java.Lang.Class.FromType(typeof(SpeedcamappWidgetProvider)).Name);
                _routeDataProviderObserver = new RouteDataProviderObserver(manager, appWidget, _dataProviderHandler);
                // With descendants set to true, changes to any URI under ContentUri reach the
                // observer.
                context.ContentResolver.RegisterContentObserver(PlaceDataProvider.ContentUri, true, _routeDataProviderObserver);
            }
   
            context.StartService(new Intent(context, typeof(RouteInfoService)));
        
            var cal2 = Java.Util.Calendar.Instance;
            // The first alarm fires one interval after now: enabling at time t gives a first
            // refresh at t + 60000 ms, then one every 60000 ms after that.
            cal2.Add(Java.Util.CalendarField.Millisecond, UpdateRouteInfoInterval);
        
            var intent = new Intent(context, typeof(SpeedcamappWidgetProvider));
            intent.SetAction(AppWidgetRefreshAction);
            // CancelCurrent cancels any earlier pending intent for this action before the new one
            // is created.
            var pending = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.CancelCurrent);

            var alarm = context.GetSystemService("alarm").JavaCast<AlarmManager>();
            // An Rtc alarm does not wake the device; an alarm that falls due while the device
            // sleeps is delivered when it wakes.
            alarm.SetRepeating(AlarmType.Rtc, cal2.TimeInMillis, UpdateRouteInfoInterval, pending);
            
            base.OnEnabled(context);
        }

        public override void OnDisabled(Context context)
        {
            // Runs when the last widget is removed. It builds a pending intent that matches the
            // one from OnEnabled (same component, action and request code), so Cancel stops the
            // repeating alarm.
            base.OnDisabled(context);

            var intent = new Intent(context, typeof(SpeedcamappWidgetProvider));
            intent.SetAction(AppWidgetRefreshAction);
            var pending = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.CancelCurrent);
                        
            var alarm = context.GetSystemService("alarm").JavaCast<AlarmManager>();
            alarm.Cancel(pending);
        }

        // Sends the internal boot-completed action to this receiver, which runs the full places
        // update in the background and then reloads every list.
        public static void UpdateRouteInfo(Context context)
        {
            var intent = new Intent(context, typeof(SpeedcamappWidgetProvider));
            intent.SetAction(BootCompletedAction);
            context.SendBroadcast(intent);
        }

        // Requests a route refresh for one place through the AppWidgetUpdateAction branch. Widget
        // id 0 and the absence of a route key steer it to the location path, and an empty path
        // adds no extra.
        public static void ShowRouteAction(Context context, string placeId, string path)
        {
            var intent = new Intent(context, typeof(SpeedcamappWidgetProvider));
            intent.SetAction (AppWidgetUpdateAction);
            intent.PutExtra("C", 0);
            intent.PutExtra(ShowLocationPlaceIdKey, placeId);
            if (!string.IsNullOrEmpty(path))
            {
                intent.PutExtra(CallMethodPlaceIdKey, path);    
            }
            
            context.SendBroadcast(intent);
        }
    }
}
