/*
 * Keeps Google Map markers in step with the pins reported by a SpeedcamMapClusterer, and turns
 * taps on cluster markers into ClusterClicked events. Initialize creates the clusterer and
 * subscribes to its PinsAdded, PinsRemoved and PinsUpdated events, and ChangeVisibleArea passes
 * the viewport on to it. The pin lists from those events are applied inside callbacks posted to
 * the fragment's view, so the marker dictionaries are changed on the UI thread. _markers maps pin
 * ids to markers, and _clusterSquares maps marker ids to cluster bounds, which OnMarkerClick
 * reads. Release unsubscribes from the clusterer, clears the map's click listener and removes
 * every tracked marker.
 */
using System;
using System.Collections.Generic;
using Android.Gms.Maps.Model;
using Android.Gms.Maps;
using Android.Graphics;
using Android.Text;
using CommonServices;
using Java.Lang;
using Model;

namespace A
{
	/// <summary>
	/// Implements the marker-click listener and the info-window adapter itself, so Initialize can
	/// register this one instance for both.
	/// </summary>
	internal class MapMarkerController : Java.Lang.Object, GoogleMap.IOnMarkerClickListener, GoogleMap.IInfoWindowAdapter
	{
		/// <summary>
		/// Receives the GeoSquare that bounds the cluster whose marker was tapped.
		/// </summary>
		public delegate void ClusterClickHandler(GeoSquare square);

		private MapMarkerController.ClusterClickHandler _clusterClicked;
		private SpeedcamMapClusterer _clusterer;

		private MapFragment _mapFragment;
		private GoogleMap _map;
		/// <summary>
		/// Keyed by MapPin.PinId, with at most one marker per pin, because the add path skips known
		/// ids and the update path removes the old entry first.
		/// </summary>
		private readonly IDictionary<string, Marker> _markers = new Dictionary<string, Marker>();
		/// <summary>
		/// Keyed by Marker.Id rather than pin id, because OnMarkerClick only has the clicked
		/// Marker. Only cluster pins with a non-null BoundingSquare get an entry.
		/// </summary>
		private readonly IDictionary<string, GeoSquare> _clusterSquares = new Dictionary<string, GeoSquare>();

		/// <summary>
		/// Static and keyed by resource id only. Holds the decoded, unscaled resource, shared by
		/// every instance. Bitmaps here are never freed.
		/// </summary>
		private static Dictionary<int, Bitmap> BitmapCache = new Dictionary<int, Bitmap>();
		/// <summary>
		/// Combine builds a new delegate from the value just read, and CompareExchange stores it
		/// only if the field still holds that value. Otherwise the loop retries with the newer
		/// value, so concurrent subscriptions are not lost.
		/// </summary>
		public event MapMarkerController.ClusterClickHandler ClusterClicked
		{
			add
			{
				MapMarkerController.ClusterClickHandler handler = this._clusterClicked;
				MapMarkerController.ClusterClickHandler previous;
				do
				{
					previous = handler;
					MapMarkerController.ClusterClickHandler combined = (MapMarkerController.ClusterClickHandler)System.Delegate.Combine(previous, value);
					handler = System.Threading.Interlocked.CompareExchange<MapMarkerController.ClusterClickHandler>(ref this._clusterClicked, combined, previous);
				}
				while (handler != previous);
			}
			// Uses the same retry loop with Delegate.Remove. Removing a handler that was never
			// added leaves the field unchanged.
			remove
			{
				MapMarkerController.ClusterClickHandler handler = this._clusterClicked;
				MapMarkerController.ClusterClickHandler previous;
				do
				{
					previous = handler;
					MapMarkerController.ClusterClickHandler remaining = (MapMarkerController.ClusterClickHandler)System.Delegate.Remove(previous, value);
					handler = System.Threading.Interlocked.CompareExchange<MapMarkerController.ClusterClickHandler>(ref this._clusterClicked, remaining, previous);
				}
				while (handler != previous);
			}
		}
		/// <summary>
		/// Must run before ChangeVisibleArea does anything, since the clusterer is created here
		/// from MainService.Instance's SpeedcamManager.
		/// </summary>
		internal void Initialize(MapFragment mapFragment, GoogleMap map)
		{
			this._mapFragment = mapFragment;
			this._map = map;
			this._clusterer = new SpeedcamMapClusterer(new SpeedcamMapManager(SpeedcamApp.AndroidComponents.MainService.Instance.SpeedcamManager), 50, 10);
			this._clusterer.PinsAdded += new PinsAddedHandler(this.OnPinsAdded);
			this._clusterer.PinsRemoved += new PinsRemovedHandler(this.OnPinsRemoved);
			this._clusterer.PinsUpdated += new PinsUpdatedHandler(this.OnPinsUpdated);
			// With a null map the clusterer is still created and subscribed, but no click or
			// info-window handling is registered.
			if (this._map != null)
			{
				// This handler throws away OnMarkerClick's result. The listener registered on the
				// next line is what returns that value to the map.
				this._map.MarkerClick += delegate(object o, GoogleMap.MarkerClickEventArgs args)
				{
					bool flag = this.OnMarkerClick(args.Marker);
				};
				this._map.SetOnMarkerClickListener(this);
				this._map.SetInfoWindowAdapter(this);
			}
		}
		internal void Release()
		{
			if (this._clusterer != null)
			{
				// A new delegate for the same instance method compares equal to the one added in
				// Initialize, so this removes that subscription.
				this._clusterer.PinsAdded -= new PinsAddedHandler(this.OnPinsAdded);
				this._clusterer.PinsRemoved -= new PinsRemovedHandler(this.OnPinsRemoved);
				this._clusterer.PinsUpdated -= new PinsUpdatedHandler(this.OnPinsUpdated);
			}
			// Only the click listener is cleared. The info-window adapter set in Initialize stays
			// registered.
			if (this._map != null)
			{
				this._map.SetOnMarkerClickListener(null);
			}
			using (IEnumerator<KeyValuePair<string, Marker>> enumerator = this._markers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, Marker> current = enumerator.Current;
					// Each marker is taken off the map before its wrapper is disposed. Both
					// dictionaries are then cleared after the loop, not during it, so the
					// enumeration is never invalidated.
					current.Value.Remove();
					current.Value.Dispose();
				}
			}
			this._markers.Clear();
			this._clusterSquares.Clear();
		}
		/// <summary>
		/// Does nothing until Initialize has created the clusterer.
		/// </summary>
		internal void ChangeVisibleArea(GeoSquare area)
		{
			if (this._clusterer != null)
			{
				this._clusterer.ChangeVisibleArea(area);
			}
		}
		/// <summary>
		/// Rebuilds the marker for each pin: any existing marker is removed from the map and from
		/// both dictionaries, then a new one is built from the pin's current data. If the fragment
		/// or its view is already gone, the update is dropped. An exception inside the loop ends
		/// it, so the remaining pins in the list are skipped.
		/// </summary>
		private void OnPinsUpdated(IList<MapPin> pins)
		{
			if (this._mapFragment == null || this._mapFragment.View == null)
			{
				return;
			}
			bool flag = this._mapFragment.View.Post(delegate
			{
				if (this._map == null)
				{
					return;
				}
				try
				{
					foreach (MapPin current in pins)
					{
						Marker marker;
						if (this._markers.TryGetValue(current.PinId, out marker))
						{
							marker.Remove();
							// The cluster entry is keyed by the old marker's Id, so it has to be
							// removed before that marker is disposed.
							bool flag2 = this._clusterSquares.Remove(marker.Id);
							this._markers.Remove(current.PinId);
							marker.Dispose();
						}
						MarkerOptions markerOptions = this.CreateMarkerOptions(current);
						Marker marker2 = this._map.AddMarker(markerOptions);
						// This Add cannot collide for the first occurrence of a pin, because any
						// old entry was removed above.
						this._markers.Add(current.PinId, marker2);
						MapPinCluster mapPinCluster = current as MapPinCluster;
						if (mapPinCluster != null && mapPinCluster.BoundingSquare != null)
						{
							this._clusterSquares.Add(marker2.Id, mapPinCluster.BoundingSquare);
						}
					}
				}
				catch
				{
				}
			});
		}
		/// <summary>
		/// Pins with no tracked marker are ignored. This callback has no try block and does not
		/// read _map.
		/// </summary>
		private void OnPinsRemoved(IList<MapPin> pins)
		{
			if (this._mapFragment == null || this._mapFragment.View == null)
			{
				return;
			}
			this._mapFragment.View.Post(delegate
			{
				foreach (MapPin current in pins)
				{
					Marker marker;
					if (this._markers.TryGetValue(current.PinId, out marker))
					{
						marker.Remove();
						bool flag = this._clusterSquares.Remove(marker.Id);
						bool flag2 = this._markers.Remove(current.PinId);
						marker.Dispose();
					}
				}
			});
		}
		/// <summary>
		/// Pins that already have a marker are skipped, so a repeated add of the same PinId keeps
		/// the first marker and its icon.
		/// </summary>
		private void OnPinsAdded(IList<MapPin> pins)
		{
			if (this._mapFragment == null || this._mapFragment.View == null)
			{
				return;
			}
			this._mapFragment.View.Post(delegate
			{
				try
				{
					foreach (MapPin current in pins)
					{
						if (!this._markers.ContainsKey(current.PinId))
						{
							MarkerOptions markerOptions = this.CreateMarkerOptions(current);
							Marker marker = this._map.AddMarker(markerOptions);
							this._markers.Add(current.PinId, marker);
							MapPinCluster mapPinCluster = current as MapPinCluster;
							if (mapPinCluster != null && mapPinCluster.BoundingSquare != null)
							{
								this._clusterSquares.Add(marker.Id, mapPinCluster.BoundingSquare);
							}
						}
					}
				}
				catch
				{
				}
			});
		}
		/// <summary>
		/// Scale starts at 0.7 and grows by 0.01 per camera in a cluster. Warning clusters add 0.1
		/// and overview clusters add 0.2. For example, a warning cluster of 5 cameras gets 0.7 +
		/// 0.1 + 0.05 = 0.85.
		/// </summary>
		private MarkerOptions CreateMarkerOptions(MapPin pin)
		{
			MarkerOptions markerOptions = new MarkerOptions();
			// Single-camera pins keep this base scale. Only the cluster cases add to it.
			float num = 0.7f;
			int icon = SpeedcamApp.Resource.Drawable.ic_pin_speedcam;
			MapPinCluster mapPinCluster = pin as MapPinCluster;
			MapPinCam mapPinCam;
			// A cluster whose PinType matches no case keeps the ic_pin_speedcam drawable and the
			// 0.7 scale.
			if (mapPinCluster != null)
			{
				switch (mapPinCluster.PinType)
				{
				case MapPinClusterType.ClusterSmall:
					icon = SpeedcamApp.Resource.Drawable.cluster_blue;
					num += mapPinCluster.SpeedcamCount * 0.01f;
					break;
				case MapPinClusterType.ClusterMedium:
					icon = SpeedcamApp.Resource.Drawable.cluster_green;
					num += 0.1f + mapPinCluster.SpeedcamCount * 0.01f;
					break;
				// Example: a ClusterLarge pin with 12 cameras gets 0.7 + 0.2 + 0.12 = 1.02,
				// slightly larger than the decoded drawable.
				case MapPinClusterType.ClusterLarge:
					icon = SpeedcamApp.Resource.Drawable.cluster_red;
					num += 0.2f + mapPinCluster.SpeedcamCount * 0.01f;
					break;
				}
				// Cluster icons are centred on the position. Single pins keep the default anchor.
				markerOptions.Anchor(0.5f, 0.5f);
				// A MapPinClusterCam is passed to GetSnippet as an IMapPinSingleCam, so it gets a
				// title and snippet like a lone camera. Other clusters get neither, so
				// GetInfoWindow returns null for them.
				if (mapPinCluster is MapPinClusterCam)
				{
					markerOptions.SetTitle(SpeedCamerasApp.Utilities.ResourceHelper.GetStringByName(this._mapFragment.Activity, SpeedcamDistance.GetTypeName(((MapPinClusterCam)mapPinCluster).Speedcam.Type)));
					markerOptions.SetSnippet(this.GetSnippet((MapPinClusterCam)mapPinCluster));
				}
			}
			else
			{
				mapPinCam = (pin as MapPinCam);
				if (mapPinCam != null)
				{
					markerOptions.SetTitle(SpeedCamerasApp.Utilities.ResourceHelper.GetStringByName(this._mapFragment.Activity, SpeedcamDistance.GetTypeName(mapPinCam.Speedcam.Type)));
					markerOptions.SetSnippet(this.GetSnippet(mapPinCam));
					// Each camera type is matched to a drawable. Types without a case fall to
					// ic_pin_incident, the same drawable as ZoneSpeedCamera.
					switch (mapPinCam.Speedcam.Type)
					{
						case SpeedcamTypeEnum.SpeedCamera:
						case SpeedcamTypeEnum.FixedCombined:
						case SpeedcamTypeEnum.SpeedRedLightCamera:
							icon = SpeedcamApp.Resource.Drawable.ic_pin_speedcam;
							break;
						case SpeedcamTypeEnum.ARROW_MOBIL:
						case SpeedcamTypeEnum.MobileFrequent:
							icon = SpeedcamApp.Resource.Drawable.ic_pin_redlight;
							break;
						case SpeedcamTypeEnum.RedLightCamera:
							icon = SpeedcamApp.Resource.Drawable.ic_pin_police;
							break;
						case SpeedcamTypeEnum.ZoneSpeedCamera:
							icon = SpeedcamApp.Resource.Drawable.ic_pin_incident;
							break;
						case SpeedcamTypeEnum.Tunnel:
							icon = SpeedcamApp.Resource.Drawable.ic_pin_traffic;
							break;
						case SpeedcamTypeEnum.CopsPlace:
							icon = SpeedcamApp.Resource.Drawable.ic_pin_closure;
							break;
						case SpeedcamTypeEnum.Accident:
							icon = SpeedcamApp.Resource.Drawable.ic_pin_schoolzone;
							break;
						default:
							icon = SpeedcamApp.Resource.Drawable.ic_pin_incident;
							break;
					}
				}
			}
			// Pin coordinates pass through GeoUtils.FromCyradexCoordinate before being used as
			// LatLng degrees.
			LatLng latLng = new LatLng(Utils.GeoUtils.FromCyradexCoordinate(pin.Latitude), Utils.GeoUtils.FromCyradexCoordinate(pin.Longitude));
			try
			{
				markerOptions.SetPosition(latLng);
			}
			finally
			{
				// Disposes the managed LatLng wrapper as soon as SetPosition returns.
				if (latLng != null)
				{
					((IDisposable)latLng).Dispose();
				}
			}
			// A pin with more than one camera gets its count drawn on the icon, formatted with a
			// string from XF.K. A count of 1 or less gets the plain scaled icon.
			markerOptions.SetIcon((pin.SpeedcamCount > 1) ? this.CreateIconWithText(icon, num, pin.SpeedcamCount.ToString(XF.K(5872))) : this.CreateIcon(icon, num));
			return markerOptions;
		}
		private string GetSnippet(IMapPinSingleCam pin)
		{
			string text = string.Empty;
			if (pin.Speedcam.Osm)
			{
				text = XF.K(6807);
			}
			if (pin.Speedcam.AddressResolved)
			{
				text = text + pin.Speedcam.AddressInfo + XF.K(6818);
			}
			// Offline cameras show the offline text instead of an age. Otherwise Age is read as
			// minutes: Age 45 is shown as 45 minutes, Age 130 as 2 hours (130 / 60), and Age 3000
			// as 2 days (3000 / 1440).
			if (pin.Speedcam.IsOffline)
			{
				text += this._mapFragment.Resources.GetString(SpeedcamApp.Resource.String.map_infoWindow_offlineCam);
			}
			else if (pin.Speedcam.Age < 60)
			{
				text += string.Format(this._mapFragment.Resources.GetString(SpeedcamApp.Resource.String.map_infoWindow_lastReportedMinutes), pin.Speedcam.Age);
			}
			else if (pin.Speedcam.Age < 1440)
			{
				text += string.Format(this._mapFragment.Resources.GetString(SpeedcamApp.Resource.String.map_infoWindow_lastReportedHours), System.Convert.ToInt32(pin.Speedcam.Age / 60));
			}
			else
			{
				text += string.Format(this._mapFragment.Resources.GetString(SpeedcamApp.Resource.String.map_infoWindow_lastReportedDays), System.Convert.ToInt32(pin.Speedcam.Age / 1440));
			}
			return text;
		}
		/// <summary>
		/// Decodes each drawable only once into the static cache, then returns a new scaled copy on
		/// every call. Example: a 60x80 bitmap at scale 0.85 becomes 51x68, because each product is
		/// truncated to int.
		/// </summary>
		private Bitmap GetScaledBitmap(int resourceId, float scale)
		{
			if (!MapMarkerController.BitmapCache.ContainsKey(resourceId))
			{
				MapMarkerController.BitmapCache.Add(resourceId, BitmapFactory.DecodeResource(this._mapFragment.Resources, resourceId));
			}
			Bitmap bitmap = MapMarkerController.BitmapCache[resourceId];
			return Bitmap.CreateScaledBitmap(bitmap, (int)((float)bitmap.Width * scale), (int)((float)bitmap.Height * scale), true);
		}
		private BitmapDescriptor CreateIcon(int resourceId, float scale)
		{
			return BitmapDescriptorFactory.FromBitmap(this.GetScaledBitmap(resourceId, scale));
		}
		/// <summary>
		/// The scaled bitmap is copied as mutable because a Canvas can only draw onto a mutable
		/// bitmap.
		/// </summary>
		private BitmapDescriptor CreateIconWithText(int resourceId, float scale, string text)
		{
			Bitmap bitmap = this.GetScaledBitmap(resourceId, scale);
			Bitmap bitmap2 = bitmap.Copy(bitmap.GetConfig(), true);
			TextPaint textPaint = new TextPaint();
			textPaint.SetStyle(Paint.Style.Fill);
			textPaint.Color = Color.White;
			textPaint.TextAlign = Paint.Align.Center;
			// Converts 11 dp to pixels and rounds, e.g. at density 2.0: 11 × 2.0 + 0.5 = 22.5,
			// truncated to 22.
			textPaint.TextSize = (float)((int)(11f * this._mapFragment.Resources.DisplayMetrics.Density + 0.5f));
			using (Canvas canvas = new Canvas(bitmap2))
			{
				int x = canvas.Width / 2;
				// Ascent is negative, so subtracting half of descent plus ascent moves the
				// baseline down. This puts the middle of the text at the centre of the bitmap.
				int num = canvas.Height / 2 - (int)((textPaint.Descent() + textPaint.Ascent()) / 2f);
				canvas.DrawText(text, (float)x, (float)num, textPaint);
			}
			return BitmapDescriptorFactory.FromBitmap(bitmap2);
		}
		/// <summary>
		/// Returning true tells the map the tap on a cluster marker was handled, so the default
		/// camera move and info window are suppressed. Other markers return false and keep the
		/// default behaviour, which uses GetInfoWindow.
		/// </summary>
		public bool OnMarkerClick(Marker clickedMarker)
		{
			if (this._clusterSquares.ContainsKey(clickedMarker.Id))
			{
				GeoSquare obj = this._clusterSquares[clickedMarker.Id];
				if (this._clusterClicked != null)
				{
					this._clusterClicked(obj);
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// The map calls this only when GetInfoWindow returns null. Returning null here too gives
		/// the map's default window.
		/// </summary>
		public Android.Views.View GetInfoContents(Marker marker)
		{
			return null;
		}
		public Android.Views.View GetInfoWindow(Marker marker)
		{
			if (string.IsNullOrEmpty(marker.Title) && string.IsNullOrEmpty(marker.Snippet))
			{
				return null;
			}
			Android.Content.Context context = this._mapFragment.View.Context;
			Android.Views.LayoutInflater layoutInflater = (Android.Views.LayoutInflater)context.GetSystemService(XF.K(4572));
			Android.Views.View view = layoutInflater.Inflate(SpeedcamApp.Resource.Layout.SpeedcamMapInfoWindow, null);
			using (Android.Widget.TextView textView = view.FindViewById<Android.Widget.TextView>(SpeedcamApp.Resource.Id.speedcamCustomInfoWindowTitle))
			{
				using (Android.Widget.TextView textView2 = view.FindViewById<Android.Widget.TextView>(SpeedcamApp.Resource.Id.speedcamCustomInfoWindowText))
				{
					using (Android.Widget.TextView textView3 = view.FindViewById<Android.Widget.TextView>(SpeedcamApp.Resource.Id.speedcamCustomInfoWindowCopyright))
					{
						textView.Text = marker.Title;
						if (marker.Snippet.StartsWith(XF.K(6807)))
						{
							textView2.Text = marker.Snippet.Replace(XF.K(6807), string.Empty);
							textView3.Visibility = Android.Views.ViewStates.Visible;
						}
						else
						{
							textView2.Text = marker.Snippet;
						}
					}
				}
			}
			return view;
		}
	}
}
