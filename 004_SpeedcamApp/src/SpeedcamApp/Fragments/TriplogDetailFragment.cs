/*
 * Shows one trip log on screen: its times, places, distance, duration and speeds as text, plus a
 * Google map of the route drawn as coloured polylines. OnResume loads the log and then the map.
 * LoadMap seeds the camera bounds with the start and end points and asks for the map; OnMapReady
 * sets up a static thumbnail and starts CalcPinHeight. CalcPinHeight builds the polyline options
 * on a thread-pool task, and its continuation posts OnMapLoad to the UI thread to draw tint
 * polygons, routes and markers. Live updates from MainActivity go through UpdateMap and
 * OnRouteLoad, with _pathOptions and _paths shared under _pathsSync. A tap expands the map to
 * fullscreen, and the next layout pass resizes the frame and refits the camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using CommonServices;
using Model;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents;
using Utils;

namespace SpeedcamApp.Fragments {
	/// <summary>
	/// Implements IOnMapReadyCallback so LoadMap can pass the fragment itself to GetMapAsync and
	/// receive the map in OnMapReady.
	/// </summary>
	public class TriplogDetailFragment : BaseFragment, IOnMapReadyCallback {
		public const string FragmentTag = "TRIPLOG_DETAIL_FRAGMENT";
		/// <summary>
		/// Tag under which the map fragment is added into the triplogDetailMapFragmentContainer
		/// view.
		/// </summary>
		const string MapFragmentTag = "triplogDetailMapFragmentContainer";
		TripLog _log = null;
		/// <summary>
		/// Stays -1 until OnCreate reads the fragment arguments; every service call casts it to
		/// int.
		/// </summary>
		long _logId = -1;
		/// <summary>
		/// Id of the log being recorded right now. OnLoadTriplog compares it with _log.Id to show
		/// the logging frame and the "today" tag; LoggingButtonClick resets it to -1 so no log
		/// matches.
		/// </summary>
		int _loggingId = -1;
		MapFragment _map = null;
		/// <summary>
		/// Null until OnMapReady and again after OnStop; most map methods return early while it is
		/// null.
		/// </summary>
		GoogleMap _googleMap = null;
		bool _mapFullscreen = false;
		/// <summary>
		/// Guards _pathOptions and _paths, which the background route task writes and the UI thread
		/// reads.
		/// </summary>
		private object _pathsSync = new object();
		/// <summary>
		/// _pathOptions holds the route parts built off the UI thread; _paths holds the polylines
		/// actually added to the map from them.
		/// </summary>
		List<PolylineOptions> _pathOptions = null;
		List<Polyline> _paths = null;
		/// <summary>
		/// Two polygons that together tint the whole globe: longitudes -180 to 0 and 0 to 180, each
		/// spanning almost pole to pole.
		/// </summary>
		PolygonOptions _southOutOfBounds = null;
		PolygonOptions _eastOutOfBounds = null;
		/// <summary>
		/// Started in LoadMap with the start and end points and widened by every route point; each
		/// Build is used to fit the camera.
		/// </summary>
		LatLngBounds.Builder _boundsBuilder = null;
		/// <summary>
		/// Pixel height of the map_pin bitmap, set in OnLayoutMap. Used as camera padding so the
		/// bottom-anchored pin stays inside the view.
		/// </summary>
		int _pinHeight = 0;
		/// <summary>
		/// Set by OnConfigurationChanged and ChangeMapSize. Consumed and cleared by the next
		/// DetailsFrameLayoutChange, so each request resizes the map frame only once.
		/// </summary>
		bool _initConfigChange = false;
		Marker _currentMarker = null;
		Marker _endMarker = null;

		public TriplogDetailFragment() : base() { }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			View root = inflater.Inflate(Resource.Layout.triplog_detail_fragment, null);
			// Add map fragment.
			_map = MapFragment.NewInstance();
			// A new MapFragment is added every time the view is created; OnStop disposes it and
			// clears _map.
			FragmentManager.BeginTransaction()
												.Add(Resource.Id.triplogDetailMapFragmentContainer, _map, MapFragmentTag)
												.Commit();

			// Logging button setup.
			using (var loggingButton = root.FindViewById<Button>(Resource.Id.loggingButton))
				loggingButton.Click += LoggingButtonClick;
			// Map resize on layout change.
			using (var scroll = root.FindViewById<ScrollView>(Resource.Id.detailsFrame))
				scroll.LayoutChange += DetailsFrameLayoutChange;
			return root;
		}
		/// <summary>
		/// Reads both ids from the arguments; with no arguments both stay -1.
		/// </summary>
		public override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);
			var args = Arguments;
			if (args != null) {
				_logId = args.GetLong(Constants.ExtraLogId);
				_loggingId = args.GetInt(Constants.ExtraLoggingId);
			}
			// Without this, OnCreateOptionsMenu is not called for this fragment.
			SetHasOptionsMenu(true);
		}
		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) {
			// Clearing first drops items already in the menu, so only this fragment's actions
			// show.
			menu.Clear();
			inflater.Inflate(Resource.Menu.triplog_details_actions, menu);
			base.OnCreateOptionsMenu(menu, inflater);
		}
		/// <summary>
		/// LoadTriplog runs before LoadMap because LoadMap reads _log to seed the camera bounds.
		/// </summary>
		public override void OnResume() {
			base.OnResume();
			// Property changes on triplog.
			var main = Activity as MainActivity;
			// Only a MainActivity host supplies live triplog updates; the handler is removed again
			// in OnPause.
			if (main != null)
				main.OnTriplogUpdate += TriplogUpdateHandler;
			Activity.SetTitle(Resource.String.triplog_detail_title);
			Activity.ActionBar.Show();
			Activity.ActionBar.SetDisplayHomeAsUpEnabled(true);
			LoadTriplog();
			LoadMap();
		}
		/// <summary>
		/// Removes and disposes both markers and the route polylines. OnMapLoad creates them again
		/// after the map is next loaded.
		/// </summary>
		public override void OnPause() {
			if (_currentMarker != null) {
				_currentMarker.Remove();
				_currentMarker.Dispose();
				_currentMarker = null;
			}
			if (_endMarker != null) {
				_endMarker.Remove();
				_endMarker.Dispose();
				_endMarker = null;
			}
			CancelRoutes();
			base.OnPause();
			// Property changes on triplog.
			var main = Activity as MainActivity;
			if (main != null)
				main.OnTriplogUpdate -= TriplogUpdateHandler;
		}
		/// <summary>
		/// Drops the map and its fragment. After this, LoadMap requests a map only once _map has
		/// been set again.
		/// </summary>
		public override void OnStop() {
			base.OnStop();
			_googleMap = null;
			if (_map != null) {
				_map.Dispose();
				_map = null;
				GC.Collect();
			}
		}
		/// <summary>
		/// Under the lock, disposes every LatLng and every options object, then removes each
		/// polyline from the map and disposes it. Both lists are cleared but kept, not set to null.
		/// UpdateMap calls this while already holding _pathsSync; Monitor locks are reentrant on
		/// one thread, so that nesting does not deadlock.
		/// </summary>
		void CancelRoutes() {
			lock (_pathsSync) {
				if (_pathOptions != null) {
					foreach (var p in _pathOptions) {
						foreach (var ll in p.Points)
							ll.Dispose();
						p.Dispose();
					}
					_pathOptions.Clear();
				}
				if (_paths != null) {
					foreach (var p in _paths) {
						p.Remove();
						p.Dispose();
					}
					_paths.Clear();
				}
				if (_southOutOfBounds != null)
					_southOutOfBounds.Dispose();
				if (_eastOutOfBounds != null)
					_eastOutOfBounds.Dispose();
			}
		}
		/// <summary>
		/// Home acts as Back. Delete removes this log through the service and pops the fragment at
		/// once, then falls through to the base handler.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item) {
			if (item.ItemId == Android.Resource.Id.Home) {
				Activity.OnBackPressed();
				return true;
			} else if (item.ItemId == Resource.Id.delete_log) {
				// Delete log.
				MainService.Instance.TriplogService.DeleteTriplogs(new int[] { (int)_logId });
				FragmentManager.PopBackStackImmediate();
			}
			return base.OnOptionsItemSelected(item);
		}
		/// <summary>
		/// Only raises the flag; DetailsFrameLayoutChange does the actual resize once the new
		/// layout arrives.
		/// </summary>
		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) {
			base.OnConfigurationChanged(newConfig);
			// Resize the map on the next layout pass.
			_initConfigChange = true;
		}
		/// <summary>
		/// Keeps the previous _log when the service is not ready. RunOnUiThread runs at once on the
		/// UI thread and posts otherwise, so this works from update events too.
		/// </summary>
		void LoadTriplog() {
			if (MainService.Ready)
				_log = MainService.Instance.TriplogService.GetTriplog((int)_logId);
			if (_log != null)
				Activity.RunOnUiThread(OnLoadTriplog);
		}
		/// <summary>
		/// Returns early when the details frame is missing. The post makes OnLayoutMap run after
		/// the frame has been laid out.
		/// </summary>
		void LoadMap() {
			var frame = View.FindViewById(Resource.Id.detailsFrame);
			if (frame == null)
				return;
			// First init the bounds.
			frame.Post(OnLayoutMap);
			if (_log == null)
				return;
			// A fresh builder on each load discards route points included earlier.
			_boundsBuilder = new LatLngBounds.Builder();
			using (var ptStart = new LatLng(_log.StartLocation.Lat, _log.StartLocation.Lon))
			using (var ptEnd = new LatLng(_log.EndLocation.Lat, _log.EndLocation.Lon)) {
				_boundsBuilder.Include(ptStart);
				_boundsBuilder.Include(ptEnd);
			}
			// if the map is showing, fetch it:)
			if (_map != null && _googleMap == null) {
				// The first call only requests the map; OnMapReady finishes the setup. Once a map
				// is held, it is cleared and the route is reloaded instead.
				_map.GetMapAsync(this);
			} else if (_googleMap != null) {
				// Clear removes every marker, polyline and polygon before CalcPinHeight rebuilds
				// them.
				_googleMap.Clear();
				CalcPinHeight();
			}
		}
		/// <summary>
		/// A tap on the thumbnail expands the map.
		/// </summary>
		void OnMapClick(object sender, GoogleMap.MapClickEventArgs e) {
			ChangeMapSize(true);
		}
		/// <summary>
		/// In fullscreen the click is left unhandled so the map shows the marker's info window.
		/// </summary>
		void OnMarkerClick(object sender, GoogleMap.MarkerClickEventArgs e) {
			if (_mapFullscreen) {
				// Not handling the click means that the info window appears.
				e.Handled = false;
				return;
			}
			// Map isn't in full screen mode, so this is the first click on it, expand
			// the map.
			ChangeMapSize(true);
		}
		/// <summary>
		/// The compass view turns opposite to the camera bearing; for example, a bearing of 90 sets
		/// Rotation to -90, so its needle keeps pointing north.
		/// </summary>
		void OnCameraChange(object sender, GoogleMap.CameraChangeEventArgs e) {
			// Google Maps always shows north up in the screen, even though the map has a bearing
			// (= compass reading). So to show a compass with north up, you must enable rotate gestures
			// and set the base image of the compass to point northwards.
			if (_mapFullscreen) {
				var view = View;
				if (view != null) {
					using (var btnCompass = view.FindViewById(Resource.Id.compass)) {
						if (btnCompass != null) {
							btnCompass.Rotation = -e.Position.Bearing;
						}
					}
				}
			}
		}
		/// <summary>
		/// Works only in fullscreen. A bearing of 0 already means north up, so the call returns
		/// without animating; otherwise the camera turns back to north over 500 ms.
		/// </summary>
		void CompassClick(object sender, EventArgs e) {
			if (!_mapFullscreen || _googleMap == null)
				return;
			var cp = _googleMap.CameraPosition;
			if (cp.Bearing <= 0)
				return;
			cp.Bearing = 0; // North
			_googleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cp),
									 500, null);
		}
		/// <summary>
		/// Clamps the request into the map's zoom range and skips the animation when nothing
		/// changes. Example: with a maximum of 21 at zoom 21, a zoom-in asks for 22, which is
		/// clamped to 21, equals the current zoom, and returns.
		/// </summary>
		void ZoomToLevel(float zoom) {
			if (_googleMap == null)
				return;
			if (zoom > _googleMap.MaxZoomLevel) {
				zoom = _googleMap.MaxZoomLevel;
			} else if (zoom < _googleMap.MinZoomLevel) {
				zoom = _googleMap.MinZoomLevel;
			}
			var cp = _googleMap.CameraPosition;
			if (cp.Zoom == zoom)
				return;
			cp.Zoom = zoom;
			_googleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cp),
									 500, null);
		}
		/// <summary>
		/// The compass, map options and zoom controls are shown only in fullscreen; any view
		/// missing from the layout is skipped.
		/// </summary>
		void SetFullScreenViewVisiblility(bool visible) {
			using (var btnCompass = View.FindViewById(Resource.Id.compass)) 
			using (var mapOptionsFrame = View.FindViewById(Resource.Id.mapOptions))
			using (var btnStatistics = View.FindViewById(Resource.Id.zoomFrame)) {
				if (btnCompass != null)
					btnCompass.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
				if (mapOptionsFrame != null)
					mapOptionsFrame.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
				if (btnStatistics != null)
					btnStatistics.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
			}
		}
		/// <summary>
		/// Fullscreen hides the loading label and the details form and turns on scroll, zoom and
		/// rotate gestures. The logging frame is always hidden here; OnLoadTriplog shows it again
		/// when the map leaves fullscreen.
		/// </summary>
		void ChangeMapSize(bool fullScreen) {
			if (_googleMap == null)
				return;
			SetFullScreenViewVisiblility(fullScreen);
			using (var lblMapLoad = View.FindViewById(Resource.Id.mapLoading))
				lblMapLoad.Visibility = fullScreen ? ViewStates.Gone : ViewStates.Visible;
			using (var triplogForm = View.FindViewById(Resource.Id.triplogForm))
				triplogForm.Visibility = fullScreen ? ViewStates.Gone : ViewStates.Visible;
			using (var loggingFrame = View.FindViewById(Resource.Id.loggingFrame))
				loggingFrame.Visibility = ViewStates.Gone;
			// Set before LoadTriplog, because OnLoadTriplog fills the form only when the map is
			// not fullscreen.
			_mapFullscreen = fullScreen;
			if (!fullScreen)
				LoadTriplog(); // Redisplay the data.
			_googleMap.UiSettings.ScrollGesturesEnabled = fullScreen;
			_googleMap.UiSettings.ZoomGesturesEnabled = fullScreen;
			_googleMap.UiSettings.RotateGesturesEnabled = fullScreen;
			// Resize the map on the next layout pass.
			_initConfigChange = true;
		}
		/// <summary>
		/// Does nothing unless a resize was requested. Fullscreen takes the scroll view's full
		/// height; the thumbnail is 150 dp, rounded to pixels, e.g. density 2.625 gives 393.75 +
		/// 0.5 and truncates to 394.
		/// </summary>
		void DetailsFrameLayoutChange(object sender, View.LayoutChangeEventArgs e) {
			if (!_initConfigChange)
				return;
			_initConfigChange = false;
			using (var ll = View.FindViewById(Resource.Id.mapFrame)) {
				if (ll != null) {
					// Fullscreen fills the frame, thumbnail mode uses a fixed height.
					int height = _mapFullscreen ? (e.Bottom - e.Top) :
							(int)(Resources.DisplayMetrics.Density * 150f + 0.5f);
					int width = e.Right - e.Left;
					ll.LayoutParameters.Height = height;
					// Reshow must be posted since orientation change may take affect in the layout
					// pass. Also the LayoutChange event may have been posted to the ui thread.
					ll.Post(() => {
						if (_map != null) {
							// Redisplay the map, since KitKat requires that, probably simpler than invalidating
							// in google api surface view.
							_map.View.Invalidate();
							_map.View.RequestLayout();

							if (_googleMap != null) {
								// The explicit width and height fit the bounds to the new frame
								// size even if the map view has not measured itself yet;
								// _pinHeight is the padding.
								using (var bounds = _boundsBuilder.Build()) {
									// Center above possible location pin.
									_googleMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, width, height, _pinHeight));
								}
							}
						}
					});
				}
			}
		}
		/// <summary>
		/// Despite its name, this runs CalcPinHeightThread on the thread pool to build the route
		/// options. ContinueWith runs CalcPinHeightCont whether the task succeeds or faults.
		/// </summary>
		void CalcPinHeight() {
			if (_googleMap == null)
				return;
			var task = Task.Run(new Action(CalcPinHeightThread))
						   .ContinueWith(CalcPinHeightCont);
		}
		/// <summary>
		/// Counts the route points already drawn: one plus, for each polyline, its point count
		/// minus one. With polylines of 10 and 5 points that is 1 + 9 + 4 = 14, so a service result
		/// of 14 points or fewer changes nothing.
		/// </summary>
		void UpdateMap() {
			if (_googleMap == null)
				return;
			int calcedPointCountSum = 1;
			lock (_pathsSync) {
				calcedPointCountSum += _paths?.Sum(x => x.Points.Count - 1) ?? 0;
				// The fetch runs on whatever thread raised the update, while the lock is held.
				var points = MainService.Instance.TriplogService.GetLogPoints((int)_logId);
				if (points == null)
					return;
				var triplogPointArray = points.ToArray();
				if (triplogPointArray.Count() <= calcedPointCountSum)
					return; // No update necessary, we have the data.
				var path = TripLogPath.FromPoints(triplogPointArray);
				// Removes the old polylines and options before every part is rebuilt from scratch.
				CancelRoutes();
				_pathOptions = new List<PolylineOptions>();
				foreach (var subPath in path.Parts) {
					var pathOptions = new PolylineOptions();
					// Straight segments, 5 px wide, with the highest z-index so the route draws
					// above the tint polygons.
					pathOptions.Geodesic(false);
					pathOptions.InvokeColor(new Color(subPath.Color.R, subPath.Color.G, subPath.Color.B));
					pathOptions.InvokeWidth(5f);
					pathOptions.InvokeZIndex(float.MaxValue);
					foreach (var ptTrip in subPath.Path) {
						var pt = new LatLng(ptTrip.Location.Lat, ptTrip.Location.Lon);
						pathOptions.Add(pt);
						_boundsBuilder.Include(pt);
					}
					_pathOptions.Add(pathOptions);
				}
			}
			// OnRouteLoad swaps the new options onto the map on the UI thread.
			Activity.RunOnUiThread(OnRouteLoad);
		}
		/// <summary>
		/// Ignores updates for other logs. UpdateMap runs only after OnMapLoad has created _paths,
		/// meaning the route has been drawn once.
		/// </summary>
		void TriplogUpdateHandler(int logId) {
			if (_log == null || _log.Id != logId)
				return;
			LoadTriplog(); // We don't update the entire screen, because of map.
			if (_paths != null) {
				UpdateMap(); // We need more points added to the map.
			}
		}
		/// <summary>
		/// Turns off layers, controls and all gestures for a static thumbnail. It then fits the
		/// start/end bounds built in LoadMap before GetMapAsync, hooks the listeners, and starts
		/// loading the route.
		/// </summary>
		public void OnMapReady(GoogleMap map) {
			_googleMap = map;
			if (_googleMap == null)
				return;
			_googleMap.SetIndoorEnabled(false);
			_googleMap.BuildingsEnabled = false;
			_googleMap.TrafficEnabled = false;

			_googleMap.UiSettings.CompassEnabled = false;
			_googleMap.UiSettings.MyLocationButtonEnabled = false;
			_googleMap.UiSettings.ZoomControlsEnabled = false;
			_googleMap.UiSettings.SetAllGesturesEnabled(false);

			using (var bounds = _boundsBuilder.Build()) {
				_googleMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, _pinHeight));
			}
			// Setup Google Maps listeners.
			_googleMap.CameraChange += OnCameraChange;
			// We'll use this call to allow expanding of the map.
			_googleMap.MapClick += OnMapClick;
			// Marker click shows info windows in fullscreen mode, otherwise it
			// expands the map.
			_googleMap.MarkerClick += OnMarkerClick;
			// Load the route.
			CalcPinHeight();
		}
		/// <summary>
		/// Closes the log that is being recorded. Resetting _loggingId means this log no longer
		/// counts as live, so the reload hides the logging frame and the "today" tag.
		/// </summary>
		void LoggingButtonClick(object sender, EventArgs e) {
			if (MainService.Ready) {
				MainService.Instance.TriplogService.CloseCurrentLog();
				_loggingId = -1;
				LoadTriplog();
			}
		}
		/// <summary>
		/// Writes the header date first. The day difference compares today's UTC date with
		/// EndTime's date: 0 gives "today" while this log is being recorded and "earlier today"
		/// otherwise, 1 gives "yesterday", and any other value keeps the long local date.
		/// </summary>
		void OnLoadTriplog() {
			// Load triplog data from model.
			using (var txtLabel = View.FindViewById<TextView>(Resource.Id.date)) {
				var diff = DateTime.UtcNow.Date - _log.EndTime.Date;
				// Times are shown in local time.
				var timeStamp = string.Format(Resources.GetText(Resource.String.startend_time_fmt),
											  _log.StartTime.ToLocalTime().ToShortTimeString(),
											  _log.EndTime.ToLocalTime().ToShortTimeString());
				var dateStamp = _log.EndTime.ToLocalTime().ToLongDateString();
				if (diff.Days == 0 && _log.Id == _loggingId) {
					dateStamp = Resources.GetText(Resource.String.today_tag);
				} else if (diff.Days == 0) {
					dateStamp = Resources.GetText(Resource.String.earlier_today_tag);
				} else if (diff.Days == 1) {
					dateStamp = Resources.GetText(Resource.String.yesterday_tag);
				}
				txtLabel.Text = string.Format(Resources.GetText(Resource.String.date_time_fmt), timeStamp, dateStamp);
			}
			var us = ((MainActivity)Activity).UserSettingsManager.UnitSystem;
			string spd = Resources.GetString(us == UnitSystem.Metric ? Resource.String.kmh : Resource.String.mph);
			// The "0.0" format always keeps one decimal, so 100 shows as "100.0".
			string maxSpeedStr = (us == UnitSystem.Metric ? UnitConversionUtils.MsToKmH(_log.MaxSpeed, true) :
				                  UnitConversionUtils.MsToMpH(_log.MaxSpeed, true)).ToString("0.0");
			using (var txtMaxSpeed = View.FindViewById<TextView>(Resource.Id.maxSpeedLabelOV))
				txtMaxSpeed.Text = "           " + spd;
			using (var txtMaxSpeed = View.FindViewById<TextView>(Resource.Id.maxSpeedSpeedOV))
				txtMaxSpeed.Text = maxSpeedStr + spd;
			// In fullscreen the form is hidden, so only the header and the overlay speed are
			// refreshed.
			if (_mapFullscreen)
				return;
			using (var loggingFrame = View.FindViewById<LinearLayout>(Resource.Id.loggingFrame)) {
				// The logging frame shows only while this log is the one being recorded.
				if (_log != null && _log.Id == _loggingId) {
					loggingFrame.Visibility = ViewStates.Visible;
				} else {
					loggingFrame.Visibility = ViewStates.Gone;
				}
			}
			using (var txtLabel = View.FindViewById<TextView>(Resource.Id.destinationLabel)) {
				txtLabel.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				txtLabel.Text = Resources.GetText(Resource.String.destination_tag);
			}
			using (var txtLabel = View.FindViewById<TextView>(Resource.Id.locationLabel)) {
				txtLabel.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				txtLabel.Text = Resources.GetText(Resource.String.start_location_tag);
			}
			using (var txtLabel = View.FindViewById<TextView>(Resource.Id.triplogDestinationLabel)) {
				txtLabel.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				txtLabel.Text = _log.Destination;
				// Falls back to the formatted end coordinates when no destination name is stored;
				// the start location below does the same with the start point.
				if (string.IsNullOrEmpty(_log.Destination)) {
					txtLabel.Text = string.Format(Resources.GetText(Resource.String.gps_coords_fmt),
												  GeoUtils.FormatLatitude(_log.EndLocation.Lat),
												  GeoUtils.FormatLongitude(_log.EndLocation.Lon));
				} else {
					txtLabel.Text = _log.Destination;
				}
			}
			using (var txtLocation = View.FindViewById<TextView>(Resource.Id.triplogLocationLabel)) {
				txtLocation.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				if (string.IsNullOrEmpty(_log.Location)) {
					txtLocation.Text = string.Format(Resources.GetText(Resource.String.gps_coords_fmt),
													GeoUtils.FormatLatitude(_log.StartLocation.Lat),
													GeoUtils.FormatLongitude(_log.StartLocation.Lon));
				} else {
					txtLocation.Text = _log.Location;
				}
			}
			using (var txtDate = View.FindViewById<TextView>(Resource.Id.triplogDateLabel)) {
				txtDate.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				// Same day-label logic as the header above.
				var diff = DateTime.UtcNow.Date - _log.EndTime.Date;
				var timeStamp = string.Format(Resources.GetText(Resource.String.startend_time_fmt),
											  _log.StartTime.ToLocalTime().ToShortTimeString(),
											  _log.EndTime.ToLocalTime().ToShortTimeString());
				var dateStamp = _log.EndTime.ToLocalTime().ToLongDateString();
				if (diff.Days == 0 && _log.Id == _loggingId) {
					dateStamp = Resources.GetText(Resource.String.today_tag);
				} else if (diff.Days == 0) {
					dateStamp = Resources.GetText(Resource.String.earlier_today_tag);
				} else if (diff.Days == 1) {
					dateStamp = Resources.GetText(Resource.String.yesterday_tag);
				}
				txtDate.Text = string.Format(Resources.GetText(Resource.String.date_time_fmt),
											 timeStamp, dateStamp);
			}
			using (var txtDistLabel = View.FindViewById<TextView>(Resource.Id.distanceLabel)) {
				txtDistLabel.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				txtDistLabel.Text = Resources.GetText(Resource.String.distance_tag);
			}
			using (var txtDist = View.FindViewById<TextView>(Resource.Id.distanceUnits)) {
				txtDist.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				// FormatDistance is called once per view; the number and the unit are shown
				// separately.
				var info = UnitConversionUtils.FormatDistance(_log.Distance, us);
				txtDist.Text = info.Distance;
			}
			using (var txtDistUnit = View.FindViewById<TextView>(Resource.Id.distanceUnitsLabel)) {
				txtDistUnit.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				var info = UnitConversionUtils.FormatDistance(_log.Distance, us);
				txtDistUnit.Text = info.Units;
			}
			using (var txtDurLabel = View.FindViewById<TextView>(Resource.Id.durationLabel)) {
				txtDurLabel.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				txtDurLabel.Text = Resources.GetText(Resource.String.duration_tag);
			}
			using (var txtDurHr = View.FindViewById<TextView>(Resource.Id.durationHours)) {
				txtDurHr.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				// TimeSpan.Hours and Minutes are components in the ranges 0–23 and 0–59, not
				// totals.
				var dur = _log.EndTime - _log.StartTime;
				txtDurHr.Text = dur.Hours.ToString();
			}
			using (var txtDurMin = View.FindViewById<TextView>(Resource.Id.durationMinutes)) {
				txtDurMin.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				var dur = _log.EndTime - _log.StartTime;
				txtDurMin.Text = dur.Minutes.ToString();
			}
			using (var txtMaxLabel = View.FindViewById<TextView>(Resource.Id.maxSpeedLabel)) {
				txtMaxLabel.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				txtMaxLabel.Text = Resources.GetText(Resource.String.max_speed_tag);

			}
			using (var txtMaxSpeed = View.FindViewById<TextView>(Resource.Id.maxSpeedSpeed)) {
				txtMaxSpeed.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				if (us == UnitSystem.Metric) {
					// Unlike the overview label, these speeds use the default ToString with no
					// fixed decimals.
					txtMaxSpeed.Text = UnitConversionUtils.MsToKmH(_log.MaxSpeed, true).ToString();
				} else {
					txtMaxSpeed.Text = UnitConversionUtils.MsToMpH(_log.MaxSpeed, true).ToString();
				}
			}
			using (var txtUnitLabel = View.FindViewById<TextView>(Resource.Id.maxSpeedSpeedLabel)) {
				txtUnitLabel.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				if (us == UnitSystem.Metric) {
					txtUnitLabel.Text = Resources.GetText(Resource.String.kmh);
				} else {
					txtUnitLabel.Text = Resources.GetText(Resource.String.mph);
				}
			}
			using (var txtNewLabel = View.FindViewById<TextView>(Resource.Id.avgSpeedLabel)) {
				txtNewLabel.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				txtNewLabel.Text = Resources.GetText(Resource.String.avg_speed_tag);
			}
			using (var txtAvgSpeed = View.FindViewById<TextView>(Resource.Id.avgSpeedSpeed)) {
				txtAvgSpeed.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				if (us == UnitSystem.Metric) {
					txtAvgSpeed.Text = UnitConversionUtils.MsToKmH(_log.AvgSpeed, true).ToString();
				} else {
					txtAvgSpeed.Text = UnitConversionUtils.MsToMpH(_log.AvgSpeed, true).ToString();
				}
			}
			using (var txtUnitLabel = View.FindViewById<TextView>(Resource.Id.avgSpeedSpeedLabel)) {
				txtUnitLabel.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				if (us == UnitSystem.Metric) {
					txtUnitLabel.Text = Resources.GetText(Resource.String.kmh);
				} else {
					txtUnitLabel.Text = Resources.GetText(Resource.String.mph);
				}
			}
			using (var loggingButton = View.FindViewById<Button>(Resource.Id.loggingButton)) {
				loggingButton.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
				loggingButton.Text = Resources.GetText(Resource.String.service_offline_lost_status);
			}

		}
		/// <summary>
		/// Runs after layout, posted by LoadMap. The pressed state is added before the empty state
		/// because StateListDrawable picks the first match and an empty state set matches
		/// everything.
		/// </summary>
		void OnLayoutMap() {
			// Runs once the details frame has been laid out.
			using (var btnUp = View.FindViewById(Resource.Id.zoomInFrame)) {
				// Background selectors need programmatic definition to initiate at the right time.
				var btnZoomInBackground = new StateListDrawable();
				btnZoomInBackground.AddState(new int[] { Android.Resource.Attribute.StatePressed },
				                             Resources.GetDrawable(Resource.Drawable.zoomin_pressed));
				btnZoomInBackground.AddState(new int[] { },
				                             Resources.GetDrawable(Resource.Drawable.zoomin_unpressed));
				btnUp.Background = btnZoomInBackground;
				btnUp.Click += OnZoomInClick;
			}
			using (var btnDown = View.FindViewById(Resource.Id.zoomOutFrame)) {
				var btnZoomOutBackground = new StateListDrawable();
				btnZoomOutBackground.AddState(new int[] { Android.Resource.Attribute.StatePressed },
											  Resources.GetDrawable(Resource.Drawable.zoomout_pressed));
				btnZoomOutBackground.AddState(new int[] { },
											  Resources.GetDrawable(Resource.Drawable.zoomout_unpressed));
				btnDown.Background = btnZoomOutBackground;
				btnDown.Click += OnZoomOutClick;
			}
			using (var btnCompass = View.FindViewById(Resource.Id.compass))
				btnCompass.Click += CompassClick;
			// Initialize map in thumbnail mode.
			SetFullScreenViewVisiblility(false);
			// Setup map pin.
			using (var bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.map_pin))
				_pinHeight = bmp.Height;
			// Setup Speed Legend.
			using (var speedsGrid = View.FindViewById<GridView>(Resource.Id.speedColorScaleGrid)) {
				speedsGrid.StretchMode = StretchMode.StretchColumnWidth;
				speedsGrid.SetNumColumns(TripLogPath.SpeedColorScale.Length);
				speedsGrid.Adapter=new Utilities.Commons.Adapters.TripLogPathColorializationAdapter();
			}
		}
		void OnZoomInClick(object sender, EventArgs e) {
			if (_googleMap == null)
				return;
			// Steps one zoom level at a time; ZoomToLevel handles the clamping.
			ZoomToLevel(_googleMap.CameraPosition.Zoom + 1f);
		}
		void OnZoomOutClick(object sender, EventArgs e) {
			if (_googleMap == null)
				return;
			ZoomToLevel(_googleMap.CameraPosition.Zoom - 1f);
		}
		/// <summary>
		/// Returns if the map was dropped before the background load finished. CalcPinHeightCont
		/// posts this only when _pathOptions has at least one part, so First and Last below have a
		/// polyline to use.
		/// </summary>
		void OnMapLoad() {
			if (_map == null || _googleMap == null)
				return;
			_southOutOfBounds = new PolygonOptions();
			// Black at alpha 64 of 255, about a quarter opaque, with no outline.
			_southOutOfBounds.InvokeFillColor(new Color(0, 0, 0, 64));
			_southOutOfBounds.InvokeStrokeColor(Color.Transparent);
			var pt1 = new LatLng(89.9999999, -179.9999999);
			_southOutOfBounds.Add(pt1);
			var pt2 = new LatLng(-89.9999999, -179.9999999);
			_southOutOfBounds.Add(pt2);
			var pt3 = new LatLng(-89.9999999, 0);
			_southOutOfBounds.Add(pt3);
			var pt4 = new LatLng(89.9999999, 0);
			_southOutOfBounds.Add(pt4);
			_googleMap.AddPolygon(_southOutOfBounds);

			_eastOutOfBounds = new PolygonOptions();
			_eastOutOfBounds.InvokeFillColor(new Color(0, 0, 0, 64));
			_eastOutOfBounds.InvokeStrokeColor(Color.Transparent);
			var pt5 = new LatLng(89.9999999, 0);
			_eastOutOfBounds.Add(pt5);
			var pt6 = new LatLng(-89.9999999, 0);
			_eastOutOfBounds.Add(pt6);
			var pt7 = new LatLng(-89.9999999, 179.9999999);
			_eastOutOfBounds.Add(pt7);
			var pt8 = new LatLng(89.9999999, 179.9999999);
			_eastOutOfBounds.Add(pt8);
			_googleMap.AddPolygon(_eastOutOfBounds);

			// Creating _paths here is what lets TriplogUpdateHandler start calling UpdateMap.
			lock (_pathsSync) {
				_paths = new List<Polyline>();
				foreach (var opt in _pathOptions) {
					// Add path to map.
					var path = _googleMap.AddPolyline(opt);
					_paths.Add(path);
				}
			}
			using (var bounds = _boundsBuilder.Build())
				_googleMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, _pinHeight));
			// Attach markers.
			var markerOptions = new MarkerOptions();
			// Anchoring at bottom-centre puts the pin's tip on the point, which is why the camera
			// is padded by the pin height.
			markerOptions.Anchor(0.5f, 1); // Pinpoint style.
			markerOptions.SetAlpha(0.8f);
			markerOptions.Draggable(false);
			markerOptions.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.map_pin));
			// One options object is reused: map_pin goes on the first point of the first polyline,
			// then map_pin_origin on the last point of the last polyline.
			markerOptions.SetPosition(_paths.First().Points.First());
			_currentMarker = _googleMap.AddMarker(markerOptions);
			markerOptions.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.map_pin_origin));
			markerOptions.SetPosition(_paths.Last().Points.Last());
			_endMarker = _googleMap.AddMarker(markerOptions);
		}
		/// <summary>
		/// Swaps the old polylines for new ones built from the latest options and moves the end
		/// marker to the newest point. The camera is refitted only in thumbnail mode, so a
		/// fullscreen view the user has moved stays put.
		/// </summary>
		void OnRouteLoad() {
			lock (_pathsSync) {
				foreach (var p in _paths)
					p.Remove();
				_paths = new List<Polyline>();
				foreach (var opt in _pathOptions) {
					// Add path to map.
					var path = _googleMap.AddPolyline(opt);
					_paths.Add(path);
				}
			}
			if (_endMarker != null)
				_endMarker.Position = _pathOptions.Last().Points.Last();
			if (!_mapFullscreen && _googleMap != null) {
				using (var bounds = _boundsBuilder.Build())
					_googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngBounds(bounds, _pinHeight));
			}
		}
		/// <summary>
		/// Runs on a thread-pool thread after the load task. With no parts built (no points, fewer
		/// than two, or a fault), nothing is drawn.
		/// </summary>
		void CalcPinHeightCont(Task t) {
			lock (_pathsSync) {
				if (_pathOptions == null || _pathOptions.Count == 0)
					return;
			}
			Activity.RunOnUiThread(OnMapLoad);
		}
		/// <summary>
		/// Returns without touching _pathOptions when the service gives no points or fewer than
		/// two. CancelRoutes takes _pathsSync itself, so it is called before the lock is entered
		/// here.
		/// </summary>
		void CalcPinHeightThread() {
			var items = MainService.Instance.TriplogService.GetLogPoints((int)_logId);
			// Any returned points?
			if (items == null)
				return;
			var tripPoints = items.ToList();
			if (tripPoints.Count() < 2)
				return;
			var path = TripLogPath.FromPoints(tripPoints);
			CancelRoutes();
			lock (_pathsSync) {
				_pathOptions = new List<PolylineOptions>();
				foreach (var subPath in path.Parts) {
					var pathOptions = new PolylineOptions();
					pathOptions.Geodesic(false);
					pathOptions.InvokeColor(new Color(subPath.Color.R, subPath.Color.G,
													  subPath.Color.B));
					pathOptions.InvokeWidth(5f);
					pathOptions.InvokeZIndex(float.MaxValue);
					foreach (var ptTrip in subPath.Path) {
						var pt = new LatLng(ptTrip.Location.Lat, ptTrip.Location.Lon);
						pathOptions.Add(pt);
						// Widens the bounds from this background thread, so OnMapLoad's camera fit
						// covers the whole route.
						_boundsBuilder.Include(pt);
					}
					_pathOptions.Add(pathOptions);
				}
			}
		}
	}
}
