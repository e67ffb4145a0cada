/*
 * A content provider backs the home-screen places widget. It keeps a cached list of the PlaceData
 * objects loaded through PlaceDataManager and serves it as cursor rows from Query. Callers can
 * invoke reload, route, lookup and add operations through Call, and can change a place's position,
 * refresh flag and route through Update, which persists the place and sends a change notification.
 * A single-count semaphore guards the cached list. RouteDataProviderObserver reacts to change
 * notifications by telling the widgets to reload their data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Appwidget;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Widget;
using Android.OS;
using AndroidServices;
using Java.Lang;
using Utils;

namespace SpeedcamApp.Widget
{
	/// <summary>
	/// Not exported, so only this app can reach the provider.
	/// </summary>
	[ContentProvider(new[] { Authoritty }, Name = "com.cyradex.speedcamapp.widget.PlaceDataProvider", Exported = false)]
    public class PlaceDataProvider : ContentProvider
    {
        public const string Authoritty = "com.cyradex.speedcamapp.widget.provider";
        public const string UpdatePlacesDataMethod = "UpdatePlacesData";
        public const string UpdateRouteInfoMethod = "UpdateRouteInfo";
        public const string GetPlaceMethod = "GetPlace";
        public const string GetPlacesMethod = "GetPlaces";
        public const string AddPlaceMethod = "AddPlace";

        public const string GetPlaceKey = "com.cyradex.speedcamapp.place";
        public const string GetPlacesKey = "com.cyradex.speedcamapp.places";
        public const string ExtraPlaceIdKey = "com.cyradex.speedcamapp.place.id";
        public const string ExtraPlaceDescKey = "com.cyradex.speedcamapp.place.desc";
        public const string ExtraPlaceTypeKey = "com.cyradex.speedcamapp.place.type";

        // URI that CalculateRoute notifies on.
        public static readonly Uri ContentUri = Uri.Parse($"content://{Authoritty}/Places");

        // Query returns PlaceId, PlaceName, Type, RouteTime, DelayTime, WarningsCount, CheckTime
        // and Refresh. Update reads PlaceLat, PlaceLon, Refresh and RouteInfo from the values.
        public static class Columns
        {
            public static string PlaceId = "place_id"; // place id
            public static string PlaceName = "place_name";  // place name
            public static string PlaceLat = "place_lat";    // latitude of the place that was selected
            public static string PlaceLon = "place_lon";    // longitude of the place that was selected
            public static string Type = "place_type";   // Home, Work, Custom
            public static string RouteTime = "route_time";  // When should we leave
            public static string DelayTime = "delay_time";   // Delay on current journey [seconds]
            public static string WarningsCount = "warnings_count";  // Number of warnings on the route
            public static string CheckTime = "check_time";  // Place check (Now, At [Hours])
            public static string CheckLat = "check_lat";  // Place check latitude
            public static string CheckLon = "check_lon";  // Place check longitude
            public static string Refresh = "refresh";  // Indicator of refreshing row
            public static string RouteInfo = "route_info";  // Place route info (json)
        }

        PlaceDataManager mManager;
        // Holds the same objects as the manager's list, so changes made here to a place are also
        // seen by the manager.
        List<PlaceData> mPlaceData;
        // Used as a non-reentrant lock. A method that holds it must not call UpdatePlacesData,
        // which waits on it too.
        private readonly SemaphoreSlim mEventSemaphore = new SemaphoreSlim(1);

        // Inserting and deleting through the provider is not supported. Insert returns null and
        // Delete returns 0.
        public override Uri Insert(Uri uri, ContentValues values)
        {
            return null;
        }

        public override int Delete(Uri uri, string selection, string[] selectionArgs)
        {
            return 0;
        }

        // Require for content provider, as we are using it to inform widget about place data change
        public override string GetType(Uri uri)
        {
            return "vnd.android.cursor.item/vnd.speedcamapp.provider.place";
        }

        // Content provider initialization
        public override bool OnCreate()
        {
            if (mPlaceData == null) {
                mPlaceData = new List<PlaceData>();
            }

            using (Android.Content.Context context = Context) {
                mManager = new PlaceDataManager(context);
            }

            // Loads the saved places so that the first Query already has rows.
            UpdatePlacesData();
            return true;
        }

        // Widget content creation
        public override ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Rows are built under the lock so that a concurrent reload cannot change the list
            // during the loop.
            mEventSemaphore.Wait();
            MatrixCursor cursor;
            try {
            
            cursor = new MatrixCursor(new[] { Columns.PlaceId, Columns.PlaceName, Columns.Type,
                Columns.RouteTime, Columns.DelayTime, Columns.WarningsCount, Columns.CheckTime, Columns.Refresh});
            
            foreach (PlaceData place in mPlaceData) {
                // The selection is compared with the PlaceType name, for example "Home". An empty
                // selection returns every place.
                if (!string.IsNullOrEmpty(selection)) {
                    if (!place.Type.ToString().Equals(selection)) // filter places
                   {
                       continue;                                 // in widget configuration
                   }
                }

                // A place without a route gets zeros and an empty check time.
                var checkTime = (place.HasRoute() && place.LastRouteInfo.StartTime != null) ? place.LastRouteInfo.StartTime.ToString() : string.Empty;
                var routeTime = place.HasRoute() ? place.LastRouteInfo.RouteTime : 0L;
                var delay = place.HasRoute() ? place.LastRouteInfo.DelayTime : 0L;
                var warningsCount = place.HasRoute() ? place.LastRouteInfo.WarningsCount : 0L;

                // The values follow the column order above. Type is stored as its int value and
                // Refresh as 1 or 0.
                cursor.AddRow(new Object[] { 
                    place.PlaceId, place.Name, (int)place.Type, 
                    routeTime, delay, warningsCount, checkTime, place.Refresh ? 1 : 0 });
            }
            } finally {
                mEventSemaphore.Release();
            }
            return cursor;
        }

        // Update when user clicked on appwidget refresh icon for specific place
        public override Bundle Call(string method, string arg, Bundle extras)
        {
            // Dispatches on the method name, and the meaning of arg depends on it. Only GetPlace
            // and GetPlaces return a bundle.
            if (method.Equals(UpdatePlacesDataMethod)) { // Update
                UpdatePlacesData();
            } else if (method.Equals(UpdateRouteInfoMethod)) {
                string placeId = null;
                if (extras != null && extras.ContainsKey(ExtraPlaceIdKey))
                    placeId = extras.GetString(ExtraPlaceIdKey);
                // For route updates, arg is the destination id and the optional extra holds the
                // start place id.
                CalculateRoute(arg, placeId);
            } else if (method.Equals(GetPlaceMethod)) {
                return GetPlace(arg);
            } else if (method.Equals(GetPlacesMethod)) {
                return GetPlaces();
            } else if (method.Equals(AddPlaceMethod)) {
                // arg is the new place id, while the description and type come from extras.
                AddPlace(arg, extras.GetString(ExtraPlaceDescKey), (PlaceType)extras.GetInt(ExtraPlaceTypeKey));    
            }

            return null;
        }

        // Clears the cache and reloads it from settings. Without a manager the list stays empty.
        public void UpdatePlacesData()
        {
            mEventSemaphore.Wait();
            try {
                mPlaceData.Clear();
                if (mManager == null) {
                    return;
                }
                mManager.UpdatePlaces();
                mPlaceData.AddRange(mManager.GetPlaces());
            } finally {
                mEventSemaphore.Release();
            }
        }

        // Looks up both places under the lock, then releases it before marking the destination as
        // refreshing and notifying the widget. The route is computed from the start place when one
        // was found, and from the current position otherwise. Nothing happens when
        // RouteInfoService has no instance or the destination id is unknown.
        void CalculateRoute(string placeId, string startPlaceId)
        {
            if (RouteInfoService.Instance != null) {
                PlaceData place = null;
                PlaceData startPlace = null;

                mEventSemaphore.Wait();
                try {
                    place = mPlaceData.FirstOrDefault(p => p.PlaceId == placeId);
                
                    if (!string.IsNullOrEmpty(startPlaceId))
                    {
                        // startPlace stays null if the start id is not in the list.
                        startPlace = mPlaceData.FirstOrDefault(p => p.PlaceId == startPlaceId);
                        Android.Util.Log.Debug(AndroidServices.Consts.TAG, startPlaceId + " -> " + placeId);
                    }
                } finally {
                    mEventSemaphore.Release();
                }

                if (place != null) {
                    place.Refresh = true;
                    Context.ContentResolver.NotifyChange(ContentUri, null);

                    if (RouteInfoService.Instance != null) {
                        if (startPlace == null) {
                            RouteInfoService.Instance.ComputeRoute(place);
                        }else {
                            RouteInfoService.Instance.ComputeRouteInfo(startPlace, place);
                        }
                    }
                }
            }
        }

        // The selection carries the place id. Latitude and longitude are applied only when both
        // are present, and an empty or whitespace route JSON clears the route. The matching place
        // is persisted through the manager. Listeners are notified and 1 is returned even when no
        // place matches.
        public override int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            mEventSemaphore.Wait();
            try {
                foreach (PlaceData place in mPlaceData) {
                    if (place.PlaceId.Equals(selection)) {
                        if (values.ContainsKey(Columns.PlaceLat) && values.ContainsKey(Columns.PlaceLon)) {
                            place.Lat = values.GetAsDouble(Columns.PlaceLat);
                            place.Lon = values.GetAsDouble(Columns.PlaceLon);
                        }
                        if (values.ContainsKey(Columns.Refresh)) {
                            place.Refresh = values.GetAsBoolean(Columns.Refresh);
                        }
                        if (values.ContainsKey(Columns.RouteInfo)) {
                            var json = values.GetAsString(Columns.RouteInfo);
                            place.LastRouteInfo = string.IsNullOrWhiteSpace(json) ? null : RouteInfo.CreateFromJson(json);
                        }
                        mManager.SavePlace(place);
                        break;
                    }
                }
            } finally {
                mEventSemaphore.Release();
            }

            Context.ContentResolver.NotifyChange(uri, null);
            return 1;
        }

        private Bundle GetPlaces()
        {
            var data = new Bundle(1);
            // Returns the raw JSON strings from settings under the key "places", read without
            // taking the lock.
            data.PutStringArrayList("places", mManager.GetPlacesCollection().ToList());
            return data;
        }

        // Returns the place's JSON under GetPlaceKey, or an empty string when the id is unknown.
        private Bundle GetPlace(string placeId)
        {
            Bundle data;
            mEventSemaphore.Wait();
            try {
                data = new Bundle(1);
                string json = string.Empty;
                PlaceData place = mPlaceData.FirstOrDefault(p => p.PlaceId.Equals(placeId));

                if (place != null) {
                    json = place.ToJson();
                }
                data.PutString(GetPlaceKey, json);
            } finally {
                mEventSemaphore.Release();
            }

            return data;
        }

        // Adds the place, persists the list and rebuilds the cache so that Query sees the new
        // place.
        private void AddPlace(string placeId, string placeDesc, PlaceType type)
        {
            mManager.AddPlace(placeId, placeDesc, type);
            mManager.SavePlaces();
            UpdatePlacesData();
        }
	}

    /// <summary>
    /// Refreshes the widget collection when the provider signals a change.
    /// </summary>
    public class RouteDataProviderObserver : ContentObserver
    {
        readonly AppWidgetManager mAppWidgetManager;
        readonly ComponentName mCompName;

        public RouteDataProviderObserver(AppWidgetManager appWidgetMgr, ComponentName compName, Handler handler)
            : base (handler)
        {
            mAppWidgetManager = appWidgetMgr;
            mCompName = compName;
        }

        public override void OnChange(bool selfChange)
        {
            base.OnChange(selfChange);
            // Covers every widget instance of the component and marks the data of their StackView
            // as changed, which makes each widget query the provider again.
            mAppWidgetManager.NotifyAppWidgetViewDataChanged(mAppWidgetManager.GetAppWidgetIds(mCompName), Resource.Id.StackView);
        }
    }
}
