/*
 * Draws the speed-limit service's current state on a Google map. It shows the last checked
 * position with its bearing and match-distance circle, the cache and online-sync squares,
 * candidate sections and roads, and the linked road with a text panel. A road-change event from
 * the service posts Refresh to the fragment view, and Refresh reads that state and redraws each
 * overlay in a fixed order. Overlays are held in fields so each pass can move or replace the
 * previous ones. UnregisterMap removes and disposes all of them and drops the event subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Model;
using SpeedcamApp.AndroidComponents;
using Utils;
using Resource = SpeedcamApp.Resource;

// ReSharper disable once CheckNamespace

namespace A
{
	internal class GooglePlayMapRoadsDecorator : SpeedcamApp.Fragments.MapBaseController
	{
		Circle checkPositionCircle = null;
		Circle matchDistanceCircle = null;
		Marker bearingMarker = null;
        /// <summary>
        /// Created on the first pass that has a linked road and added to the fragment view's
        /// parent, then reused; only UnregisterMap takes it off screen.
        /// </summary>
        Android.Widget.TextView roadInfoText;
		/// <summary>
		/// One polyline per candidate road from the latest pass; DrawPossibleRoads empties and
		/// refills it.
		/// </summary>
		readonly IList<Polyline> possibleRoadLines = new List<Polyline>();
		/// <summary>
		/// Holds arrows only for one-way candidates, so it can have fewer items than
		/// possibleRoadLines.
		/// </summary>
		readonly IList<Marker> directionMarkers = new List<Marker>();
		readonly IList<Polygon> sectionPolygons = new List<Polygon>();
		Polyline linkedRoadLine = null;
		Polygon cacheSquarePolygon = null;
		Polygon onlineSyncSquarePolygon = null;

		public GooglePlayMapRoadsDecorator(MapFragment fragment) : base(fragment)
		{
			// Subscribes only if the service is ready at construction. UnregisterMap unsubscribes under the
			// same check.
			if (MainService.Ready)
			{
				MainService.Instance.OnSpeedLimitRoadChange += OnSpeedLimitRoadChanged;
			}
		}

		public override void UnregisterMap()
		{
			if (MainService.Ready)
			{
				MainService.Instance.OnSpeedLimitRoadChange -= OnSpeedLimitRoadChanged;
			}

			// Each map object is removed from the map and then disposed, and the single ones are
			// nulled so a later pass would create them fresh.
			if (checkPositionCircle != null)
			{
				checkPositionCircle.Remove();
				checkPositionCircle.Dispose();
				checkPositionCircle = null;
			}
			if (matchDistanceCircle != null)
			{
				matchDistanceCircle.Remove();
				matchDistanceCircle.Dispose();
				matchDistanceCircle = null;
			}
			if (bearingMarker != null)
			{
				bearingMarker.Remove();
				bearingMarker.Dispose();
				bearingMarker = null;
			}
			if (linkedRoadLine != null)
			{
				linkedRoadLine.Remove();
				linkedRoadLine.Dispose();
				linkedRoadLine = null;
			}
			if (cacheSquarePolygon != null)
			{
				cacheSquarePolygon.Remove();
				cacheSquarePolygon.Dispose();
				cacheSquarePolygon = null;
			}
			if (onlineSyncSquarePolygon != null)
			{
				onlineSyncSquarePolygon.Remove();
				onlineSyncSquarePolygon.Dispose();
				onlineSyncSquarePolygon = null;
			}
			foreach (Polygon item in sectionPolygons)
			{
				item.Remove();
				item.Dispose();
			}
			sectionPolygons.Clear();

			foreach (Polyline item in possibleRoadLines)
			{
				item.Remove();
				item.Dispose();
			}
			possibleRoadLines.Clear();

			foreach (Marker item in directionMarkers)
			{
				item.Remove();
				item.Dispose();
			}
			directionMarkers.Clear();

			// The text view is detached from whatever parent ShowLinkedRoad added it to.
			if (roadInfoText != null)
			{
				((Android.Views.ViewGroup)roadInfoText.Parent).RemoveView(roadInfoText);
			}
		}

		public override void UpdateCurrentGpsLocation(GpsLocation location)
		{
		}

		// ReSharper disable once InconsistentNaming
		private void OnSpeedLimitRoadChanged()
		{
			// The event can fire before or after the map is available, so a pass is skipped while
			// the fragment, its view or the map is missing.
			if (_map_fragment == null || _map_fragment.View == null || _map == null)
			{
				return;
			}
			// Post queues Refresh on the view's UI thread, where the map objects are created and
			// changed.
			_map_fragment.View.Post(Refresh);
		}

		private void DrawLastCheckPosition()
		{
			// A null position means nothing has been checked yet, and the existing overlays are
			// left as they are.
			GeoPosition position = MainService.Instance.SpeedlimitService.LastCheckPos;
			if (position == null)
			{
				return;
			}
			using (LatLng center = new LatLng(GeoUtils.FromCyradexCoordinate(position.Latitude), GeoUtils.FromCyradexCoordinate(position.Longitude)))
			{
				// The circles are made once and then moved; the bearing marker is instead rebuilt
				// on each pass because its rotation changes.
				if (checkPositionCircle == null)
				{
					checkPositionCircle = DrawCircle(center, 3, Color.Black, 2, 1000);
				}
				else
				{
					checkPositionCircle.Center = center;
				}

				if (bearingMarker != null)
				{
					bearingMarker.Remove();
					bearingMarker.Dispose();
					bearingMarker = null;
				}
				// A negative bearing skips the marker, so after the removal above no bearing
				// marker remains.
				if (MainService.Instance.SpeedlimitService.LastCheckBearing >= 0)
				{
					MarkerOptions bear = new MarkerOptions();
                    bear = bear.Anchor(0.5f, 1);
					bear = bear.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.Dot));
					bear = bear.SetRotation(MainService.Instance.SpeedlimitService.LastCheckBearing);
					bear = bear.SetPosition(center);
					bear = bear.Flat(true);
					bearingMarker = _map.AddMarker(bear);
				}

				if (matchDistanceCircle == null)
				{
					// The radius is reapplied on each pass so a changed MaxMatchDistance shows
					// without recreating the circle.
					matchDistanceCircle = DrawCircle(center, MainService.Instance.SpeedlimitService.MaxMatchDistance, Color.Black, 2, 5);
				}
				else
				{
					matchDistanceCircle.Center = center;
					matchDistanceCircle.Radius = MainService.Instance.SpeedlimitService.MaxMatchDistance;
				}
			}
		}

		private void ShowLinkedRoad()
		{
			RoadGeometry road = MainService.Instance.SpeedlimitService.GetLinkedRoad();
			// With no linked road, the previous text and green line stay on screen unchanged.
			if (road == null)
			{
				return;
			}
			if (roadInfoText == null)
			{
				Android.Views.ViewGroup parent = (Android.Views.ViewGroup)_map_fragment.View.Parent;
				// Without a parent view the method returns before setting text or drawing the
				// line.
				if (parent == null)
				{
					return;
				}
				Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
				_map_fragment.Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
				roadInfoText = new Android.Widget.TextView(_map_fragment.Activity);
				// -2 is the Android WRAP_CONTENT size for both width and height.
				Android.Widget.RelativeLayout.LayoutParams layoutParams = new Android.Widget.RelativeLayout.LayoutParams(-2, -2);
				layoutParams.AddRule(Android.Widget.LayoutRules.AlignParentStart);
				// Converts 150 density-independent pixels to pixels: at density 2.0 the margin is
				// 300 px.
				layoutParams.TopMargin = (int)(metrics.Density * 150);
				parent.AddView(roadInfoText, layoutParams);
				roadInfoText.SetTextColor(Color.Black);
				// Black at alpha 30 of 255, a faint translucent background.
				roadInfoText.SetBackgroundColor(new Color(0, 0, 0, 30));
				roadInfoText.SetPadding(0, (int)(metrics.Density * 20), 0, 0);
			}
			string text = XF.K(17852) + road.DefSpeedLimit + XF.K(17891) + XF.K(17894) + road.DefDirection + XF.K(17891);
			// Only roads with timed restrictions get the extra lines: the speed limit and
			// direction, then one line per restriction prefixed by its time domain.
			if (road.HasTimedRestrictions(RestrictionInTime.RestrictionType.Any))
			{
				text = text + XF.K(17929) + road.SpeedLimit + XF.K(17891);
				text = text + XF.K(17974) + road.Direction + XF.K(17891);
				foreach (RestrictionInTime restriction in road.Restrictions)
				{
					string timeDomain = MainService.Instance.SpeedlimitService.GetTimeDomain(road.RoadId.SectionId, restriction.TimeDomainOffset);
					if (restriction.Type == RestrictionInTime.RestrictionType.Speed)
					{
						text = text + timeDomain + XF.K(18015) + restriction.Value + XF.K(17891);
					}
					else
					{
						// For non-speed restrictions the stored value is shown as a direction enum
						// name instead of a number.
						text = text + timeDomain + XF.K(18015) + (RoadGeometry.DirectionEnum)restriction.Value + XF.K(17891);
					}
				}
			}
			roadInfoText.Text = text;
			roadInfoText.Visibility = Android.Views.ViewStates.Visible;

			List<LatLng> points = new List<LatLng>();
			foreach (GeoPosition roadPoint in road.RoadPoints)
			{
				points.Add(new LatLng(GeoUtils.FromCyradexCoordinate(roadPoint.Latitude), GeoUtils.FromCyradexCoordinate(roadPoint.Longitude)));
			}
			// The old line is removed before the new one is drawn, so at most one linked-road line
			// exists.
			if (linkedRoadLine != null)
			{
				linkedRoadLine.Remove();
				linkedRoadLine.Dispose();
			}
			// The line width grows with the road class, with 5 added to it.
			linkedRoadLine = DrawLine(points.ToArray(), Color.Green, road.RoadClass + 5, float.MaxValue);
			foreach (LatLng point in points)
			{
				point.Dispose();
			}
		}

		private void DrawPossibleSections()
		{
			// The old section outlines are always cleared first, so an empty or null section list
			// leaves none drawn.
			foreach (Polygon item in sectionPolygons)
			{
				item.Remove();
				item.Dispose();
			}
			sectionPolygons.Clear();
			if (MainService.Instance.SpeedlimitService.PossibleSections == null || !MainService.Instance.SpeedlimitService.PossibleSections.Any())
			{
				return;
			}
			foreach (RoadsSection section in MainService.Instance.SpeedlimitService.PossibleSections)
			{
				GeoSquare boundary = section.SectionBoundary;
				if (boundary == null)
				{
					// Sections without a boundary are skipped instead of ending the loop.
					continue;
				}
				// The four corners go around the rectangle's edge in order (from/from, from/to,
				// to/to, to/from), so the polygon does not cross itself.
				LatLng[] corners = new LatLng[4]
				{
					new LatLng(GeoUtils.FromCyradexCoordinate(boundary.LatitudeFrom), GeoUtils.FromCyradexCoordinate(boundary.LongitudeFrom)),
					new LatLng(GeoUtils.FromCyradexCoordinate(boundary.LatitudeFrom), GeoUtils.FromCyradexCoordinate(boundary.LongitudeTo)),
					new LatLng(GeoUtils.FromCyradexCoordinate(boundary.LatitudeTo), GeoUtils.FromCyradexCoordinate(boundary.LongitudeTo)),
					new LatLng(GeoUtils.FromCyradexCoordinate(boundary.LatitudeTo), GeoUtils.FromCyradexCoordinate(boundary.LongitudeFrom))
				};
				sectionPolygons.Add(DrawPoly(corners, Color.Black, 1, 0));
				foreach (LatLng corner in corners)
				{
					corner.Dispose();
				}
			}
		}

		private void DrawCacheSquare()
		{
			// The previous square is removed before the null check, so a null square clears it
			// from the map.
			if (cacheSquarePolygon != null)
			{
				cacheSquarePolygon.Remove();
				cacheSquarePolygon.Dispose();
				cacheSquarePolygon = null;
			}
			GeoSquare square = MainService.Instance.SpeedlimitService.GetCacheSquare();
			if (square == null)
			{
				return;
			}
			LatLng[] corners = new LatLng[4]
			{
				new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeFrom), GeoUtils.FromCyradexCoordinate(square.LongitudeFrom)),
				new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeFrom), GeoUtils.FromCyradexCoordinate(square.LongitudeTo)),
				new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeTo), GeoUtils.FromCyradexCoordinate(square.LongitudeTo)),
				new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeTo), GeoUtils.FromCyradexCoordinate(square.LongitudeFrom))
			};
			cacheSquarePolygon = DrawPoly(corners, Color.Red, 2, 0);
			foreach (LatLng corner in corners)
			{
				corner.Dispose();
			}
		}

		private void DrawOnlineSyncSquare()
		{
			// Same pattern as DrawCacheSquare, drawn in purple instead of red.
			if (onlineSyncSquarePolygon != null)
			{
				onlineSyncSquarePolygon.Remove();
				onlineSyncSquarePolygon.Dispose();
				onlineSyncSquarePolygon = null;
			}
			GeoSquare square = MainService.Instance.SpeedlimitService.GetOnlineSyncSquare();
			if (square == null)
			{
				return;
			}
			LatLng[] corners = new LatLng[4]
			{
				new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeFrom), GeoUtils.FromCyradexCoordinate(square.LongitudeFrom)),
				new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeFrom), GeoUtils.FromCyradexCoordinate(square.LongitudeTo)),
				new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeTo), GeoUtils.FromCyradexCoordinate(square.LongitudeTo)),
				new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeTo), GeoUtils.FromCyradexCoordinate(square.LongitudeFrom))
			};
			onlineSyncSquarePolygon = DrawPoly(corners, Color.Purple, 2, 0);
			foreach (LatLng corner in corners)
			{
				corner.Dispose();
			}
		}

		private void DrawPossibleRoads()
		{
			foreach (Polyline item in possibleRoadLines)
			{
				item.Remove();
				item.Dispose();
			}
			possibleRoadLines.Clear();
			foreach (Marker item2 in directionMarkers)
			{
				item2.Remove();
				item2.Dispose();
			}
			directionMarkers.Clear();
			IList<RoadSelection> possibleRoads = MainService.Instance.SpeedlimitService.PossibleRoads;
			if (possibleRoads == null)
			{
				return;
			}
			// One options object is shared across roads; rotation and position are overwritten for
			// each one-way road before AddMarker reads it.
			MarkerOptions markerOptions = new MarkerOptions();
            markerOptions = markerOptions.Anchor(0.5f, 1);
			markerOptions = markerOptions.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.Dot));
			markerOptions = markerOptions.SetAlpha(0.5f);
			markerOptions = markerOptions.Flat(true);
            foreach (RoadSelection possibleRoad in possibleRoads)
			{
				List<LatLng> points = new List<LatLng>();
				foreach (GeoPosition roadPoint in possibleRoad.Road.RoadPoints)
				{
					points.Add(new LatLng(GeoUtils.FromCyradexCoordinate(roadPoint.Latitude), GeoUtils.FromCyradexCoordinate(roadPoint.Longitude)));
				}
				// Roads open in both directions are black; one-way roads are blue and also get a
				// direction arrow below.
				Color lineColor = ((possibleRoad.Road.Direction == RoadGeometry.DirectionEnum.OpenBothDir) ? Color.Black : Color.Blue);
				possibleRoadLines.Add(DrawLine(points.ToArray(), lineColor, possibleRoad.Road.RoadClass + 2, 0));
				foreach (LatLng item3 in points)
				{
					item3.Dispose();
				}
				if (possibleRoad.Road.Direction != RoadGeometry.DirectionEnum.OpenBothDir)
				{
					float bearing = possibleRoad.SegmentBearing;
					// Roads open in the negative direction point the arrow opposite the segment
					// bearing. For example, 270 + 180 = 450, which wraps to 90. A result of
					// exactly 360 is left as is.
					if (possibleRoad.Road.IsOpenNegativeDir)
					{
						bearing += 180f;
						if (bearing > 360f)
						{
							bearing -= 360f;
						}
					}
					markerOptions = markerOptions.SetRotation(bearing);
					// The arrow sits at the first point of the matched segment, indexed by
					// SegmentIdx into RoadPoints.
					GeoPosition segmentStart = possibleRoad.Road.RoadPoints[possibleRoad.SegmentIdx];
					using (LatLng markerPosition = new LatLng(GeoUtils.FromCyradexCoordinate(segmentStart.Latitude), GeoUtils.FromCyradexCoordinate(segmentStart.Longitude)))
					{
						markerOptions = markerOptions.SetPosition(markerPosition);
					}
					directionMarkers.Add(_map.AddMarker(markerOptions));
				}
			}
		}

		private void Refresh()
		{
			// The service or its speed-limit service may be gone by the time the posted call runs.
			if (!MainService.Ready || MainService.Instance.SpeedlimitService == null)
			{
				return;
			}
			try
			{
				// The order fixes draw order among overlays that share the same z arguments. Any
				// exception ends the pass, and the remaining steps wait for the next change event.
				DrawLastCheckPosition();
				DrawOnlineSyncSquare();
				DrawCacheSquare();
				DrawPossibleSections();
				DrawPossibleRoads();
				ShowLinkedRoad();
			}
			catch
			{
			}
		}
	}
}
