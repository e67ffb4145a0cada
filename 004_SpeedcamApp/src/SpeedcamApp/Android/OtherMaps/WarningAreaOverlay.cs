/*
 * Draws the current speed camera warning area on a Google Map as circles and line segments, and
 * redraws it on each GPS update. UpdateCurrentGpsLocation checks that the map view and the
 * service's warning area exist, then posts DrawWarningArea to the view's UI thread.
 * DrawWarningArea reads the area again, converts its points to degrees, and creates or updates the
 * shapes held in the fields. Circles are created once and then moved; polylines are removed and
 * rebuilt on every pass. UnregisterMap removes the shapes, disposes them and nulls the fields, so
 * the next draw starts from nothing.
 */
using System;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using CommonServices;
using SpeedcamApp.AndroidComponents;
using Utils;

using Color = Android.Graphics.Color;
using Math = System.Math;

namespace SpeedcamApp.OtherMaps
{
	class WarningAreaOverlay : SpeedcamApp.Fragments.MapBaseController
	{
		/// <summary>
		/// Shapes kept on the map between updates. Each one is null until DrawWarningArea first
		/// draws it, and null again after UnregisterMap.
		/// </summary>
		private Circle centerDot;
		private Circle leftSkirtDot;
		private Circle rightSkirtDot;
		/// <summary>
		/// Runs from the center along the bearing for the far zone's length.
		/// </summary>
		private Polyline bearingLine;
		private Circle coreCircle;
		private Circle nearCircle;
		private Polyline nearLeftSkirtLine;
		private Polyline nearRightSkirtLine;
		private Circle mediumCircle;
		private Polyline mediumLeftSkirtLine;
		private Polyline mediumRightSkirtLine;
		private Circle farCircle;
		private Polyline farLeftSkirtLine;
		private Polyline farRightSkirtLine;
		/// <summary>
		/// Joins the left and right skirt points directly.
		/// </summary>
		private Polyline skirtBaseLine;
		private Polyline outLeftSkirtLine;
		private Polyline outRightSkirtLine;

		public WarningAreaOverlay(MapFragment fragment) : base(fragment)
		{
		}

		/// <summary>
		/// Each shape is taken off the map with Remove, its wrapper is released with Dispose, and
		/// the field is nulled. A null field is what makes DrawWarningArea create a fresh shape
		/// instead of reusing a released one.
		/// </summary>
		public override void UnregisterMap()
		{
			if (centerDot != null)
			{
				centerDot.Remove();
				centerDot.Dispose();
				centerDot = null;
			}

			if (leftSkirtDot != null)
			{
				leftSkirtDot.Remove();
				leftSkirtDot.Dispose();
				leftSkirtDot = null;
			}

			if (rightSkirtDot != null)
			{
				rightSkirtDot.Remove();
				rightSkirtDot.Dispose();
				rightSkirtDot = null;
			}
			if (bearingLine != null)
			{
				bearingLine.Remove();
				bearingLine.Dispose();
				bearingLine = null;
			}
			if (coreCircle != null)
			{
				coreCircle.Remove();
				coreCircle.Dispose();
				coreCircle = null;
			}
			if (nearCircle != null)
			{
				nearCircle.Remove();
				nearCircle.Dispose();
				nearCircle = null;
			}
			if (nearLeftSkirtLine != null)
			{
				nearLeftSkirtLine.Remove();
				nearLeftSkirtLine.Dispose();
				nearLeftSkirtLine = null;
			}
			if (nearRightSkirtLine != null)
			{
				nearRightSkirtLine.Remove();
				nearRightSkirtLine.Dispose();
				nearRightSkirtLine = null;
			}
			if (mediumCircle != null)
			{
				mediumCircle.Remove();
				mediumCircle.Dispose();
				mediumCircle = null;
			}
			if (mediumLeftSkirtLine != null)
			{
				mediumLeftSkirtLine.Remove();
				mediumLeftSkirtLine.Dispose();
				mediumLeftSkirtLine = null;
			}
			if (mediumRightSkirtLine != null)
			{
				mediumRightSkirtLine.Remove();
				mediumRightSkirtLine.Dispose();
				mediumRightSkirtLine = null;
			}
			if (farCircle != null)
			{
				farCircle.Remove();
				farCircle.Dispose();
				farCircle = null;
			}
			if (farLeftSkirtLine != null)
			{
				farLeftSkirtLine.Remove();
				farLeftSkirtLine.Dispose();
				farLeftSkirtLine = null;
			}
			if (farRightSkirtLine != null)
			{
				farRightSkirtLine.Remove();
				farRightSkirtLine.Dispose();
				farRightSkirtLine = null;
			}
			if (skirtBaseLine != null)
			{
				skirtBaseLine.Remove();
				skirtBaseLine.Dispose();
				skirtBaseLine = null;
			}
			if (outLeftSkirtLine != null)
			{
				outLeftSkirtLine.Remove();
				outLeftSkirtLine.Dispose();
				outLeftSkirtLine = null;
			}
			if (outRightSkirtLine != null)
			{
				outRightSkirtLine.Remove();
				outRightSkirtLine.Dispose();
				outRightSkirtLine = null;
				return;
			}
		}

		public override void UpdateCurrentGpsLocation(global::Model.GpsLocation location)
		{
			// Nothing can be drawn or posted until the fragment has a view and a map.
			if (_map_fragment == null || _map_fragment.View == null || _map == null)
			{
				return;
			}
			// Ready is tested first, so Instance is only read once the service is ready. Drawing
			// is queued only when there is a warning area.
			if (MainService.Ready && MainService.Instance.SpeedcamWarningManager != null && MainService.Instance.SpeedcamWarningManager.warnArea != null)
			{
				// Post runs DrawWarningArea later on the view's UI thread, which is where the map
				// shapes are changed.
				_map_fragment.View.Post(DrawWarningArea);
			}
		}

		private void DrawWarningArea()
		{
			// Read again because the area may have been cleared between posting and running. In
			// that case nothing is drawn and the old shapes stay as they are.
			SpeedcamWarningManager.WarningArea warningArea = MainService.Instance.SpeedcamWarningManager.warnArea;
			if (warningArea == null)
			{
				return;
			}
			// Zone coordinates come in the Cyradex format and are converted to degrees first. The
			// using blocks release these three wrappers when drawing ends.
			using (LatLng center = new LatLng((double)GeoUtils.FromCyradexCoordinate(warningArea.Location.Latitude), (double)GeoUtils.FromCyradexCoordinate(warningArea.Location.Longitude)))
			using (LatLng leftSkirt = new LatLng((double)GeoUtils.FromCyradexCoordinate(warningArea.LeftSkirtPos.Latitude), (double)GeoUtils.FromCyradexCoordinate(warningArea.LeftSkirtPos.Longitude)))
			using (LatLng rightSkirt = new LatLng((double)GeoUtils.FromCyradexCoordinate(warningArea.RightSkirtPos.Latitude), (double)GeoUtils.FromCyradexCoordinate(warningArea.RightSkirtPos.Longitude)))
			{
				// The three marker dots are moved if they already exist, and only created on the
				// first pass.
				if (leftSkirtDot != null)
				{
					leftSkirtDot.Center = leftSkirt;
				}
				else
				{
					leftSkirtDot = DrawCircle(leftSkirt, 2.0, Color.Red, 3f, 0f);
				}
				if (rightSkirtDot != null)
				{
					rightSkirtDot.Center = rightSkirt;
				}
				else
				{
					rightSkirtDot = DrawCircle(rightSkirt, 2.0, Color.Red, 3f, 0f);
				}
				if (centerDot != null)
				{
					centerDot.Center = center;
				}
				else
				{
					centerDot = DrawCircle(center, 2.0, Color.Red, 3f, 0f);
				}
				// Only the center is updated on later passes; the radius stays at the CoreRadius
				// it was created with.
				if (coreCircle != null)
				{
					coreCircle.Center = center;
				}
				else
				{
					coreCircle = DrawCircle(center, warningArea.CoreRadius, Color.Red, 1f, 0f);
				}
				// Both factors are taken at the center's latitude. They turn meter lengths into
				// degree offsets for the whole area, so every segment is a flat approximation
				// around the center.
				double metersPerDegreeLat = GeoUtils.GetMetersPerDegreeLat(center.Latitude);
				double metersPerDegreeLon = GeoUtils.GetMetersPerDegreeLon(center.Latitude);
				// The bearing is converted to radians. Later, cos gives the north offset and sin
				// gives the east offset, so 0 points north and 90 degrees points east. For
				// example, at 90 degrees cos is 0 and sin is 1, so an endpoint moves only in
				// longitude.
				double bearing = GeoUtils.Radians((double)warningArea.Bearing);
				// A skirt length in meters becomes separate latitude and longitude spans. For
				// example, with 100 m and 111,000 m per degree of latitude, latSpan is about
				// 0.0009 degrees.
				double latSpan = (double)(warningArea.NearComet.SkirtLongitude / metersPerDegreeLat);
				double lonSpan = (double)(warningArea.NearComet.SkirtLongitude / metersPerDegreeLon);
				// The left skirt line turns away from the bearing by subtracting SkirtAngle; the
				// right one adds it.
				double angle = bearing - (double)warningArea.NearComet.SkirtAngle;
				// The start point is a new copy of leftSkirt. The dispose loop below then releases
				// only this copy, and the using-block wrapper stays valid for the later zones.
				LatLng[] nearLeftPoints = new LatLng[]
				{
					new LatLng(leftSkirt.Latitude, leftSkirt.Longitude),
					new LatLng(leftSkirt.Latitude + Math.Cos(angle) * latSpan, leftSkirt.Longitude + Math.Sin(angle) * lonSpan)
				};
				// Polylines are replaced, not edited in place. The old line must be removed before
				// its field is overwritten, or it would stay on the map.
				if (nearLeftSkirtLine != null)
				{
					nearLeftSkirtLine.Remove();
					nearLeftSkirtLine.Dispose();
				}
				nearLeftSkirtLine = DrawLine(nearLeftPoints, Color.Red, 2f, 0f);
				// DrawLine has already received the points, so the temporary wrappers are released
				// here.
				for (int i = 0; i < nearLeftPoints.Length; i++)
				{
					nearLeftPoints[i].Dispose();
				}
				angle = bearing + (double)warningArea.NearComet.SkirtAngle;
				LatLng[] nearRightPoints = new LatLng[]
				{
					new LatLng(rightSkirt.Latitude, rightSkirt.Longitude),
					new LatLng(rightSkirt.Latitude + Math.Cos(angle) * latSpan, rightSkirt.Longitude + Math.Sin(angle) * lonSpan)
				};
				if (nearRightSkirtLine != null)
				{
					nearRightSkirtLine.Remove();
					nearRightSkirtLine.Dispose();
				}
				nearRightSkirtLine = DrawLine(nearRightPoints, Color.Red, 2f, 0f);
				for (int i = 0; i < nearRightPoints.Length; i++)
				{
					nearRightPoints[i].Dispose();
				}
				// Zone circles update both center and radius, so a changed zone length is shown on
				// the next pass.
				if (nearCircle != null)
				{
					nearCircle.Center = center;
					nearCircle.Radius = warningArea.NearComet.Longitude;
				}
				else
				{
					nearCircle = DrawCircle(center, warningArea.NearComet.Longitude, Color.Red, 1f, 0f);
				}
				// The medium zone repeats the near zone's steps with its own skirt length and
				// angle, drawn in OrangeRed.
				latSpan = (double)(warningArea.MediumComet.SkirtLongitude / metersPerDegreeLat);
				lonSpan = (double)(warningArea.MediumComet.SkirtLongitude / metersPerDegreeLon);
				angle = bearing - (double)warningArea.MediumComet.SkirtAngle;
				LatLng[] mediumLeftPoints = new LatLng[]
				{
					new LatLng(leftSkirt.Latitude, leftSkirt.Longitude),
					new LatLng(leftSkirt.Latitude + Math.Cos(angle) * latSpan, leftSkirt.Longitude + Math.Sin(angle) * lonSpan)
				};
				if (mediumLeftSkirtLine != null)
				{
					mediumLeftSkirtLine.Remove();
					mediumLeftSkirtLine.Dispose();
				}
				mediumLeftSkirtLine = DrawLine(mediumLeftPoints, Color.OrangeRed, 2f, 0f);
				for (int i = 0; i < mediumLeftPoints.Length; i++)
				{
					mediumLeftPoints[i].Dispose();
				}
				angle = bearing + (double)warningArea.MediumComet.SkirtAngle;
				LatLng[] mediumRightPoints = new LatLng[]
				{
					new LatLng(rightSkirt.Latitude, rightSkirt.Longitude),
					new LatLng(rightSkirt.Latitude + Math.Cos(angle) * latSpan, rightSkirt.Longitude + Math.Sin(angle) * lonSpan)
				};
				if (mediumRightSkirtLine != null)
				{
					mediumRightSkirtLine.Remove();
					mediumRightSkirtLine.Dispose();
				}
				mediumRightSkirtLine = DrawLine(mediumRightPoints, Color.OrangeRed, 2f, 0f);
				for (int i = 0; i < mediumRightPoints.Length; i++)
				{
					mediumRightPoints[i].Dispose();
				}
				if (mediumCircle != null)
				{
					mediumCircle.Center = center;
					mediumCircle.Radius = warningArea.MediumComet.Longitude;
				}
				else
				{
					mediumCircle = DrawCircle(center, warningArea.MediumComet.Longitude, Color.OrangeRed, 1f, 0f);
				}
				// The far zone repeats the same steps in Orange.
				latSpan = (double)(warningArea.FarComet.SkirtLongitude / metersPerDegreeLat);
				lonSpan = (double)(warningArea.FarComet.SkirtLongitude / metersPerDegreeLon);
				angle = bearing - (double)warningArea.FarComet.SkirtAngle;
				LatLng[] farLeftPoints = new LatLng[]
				{
					new LatLng(leftSkirt.Latitude, leftSkirt.Longitude),
					new LatLng(leftSkirt.Latitude + Math.Cos(angle) * latSpan, leftSkirt.Longitude + Math.Sin(angle) * lonSpan)
				};
				if (farLeftSkirtLine != null)
				{
					farLeftSkirtLine.Remove();
					farLeftSkirtLine.Dispose();
				}
				farLeftSkirtLine = DrawLine(farLeftPoints, Color.Orange, 2f, 0f);
				for (int i = 0; i < farLeftPoints.Length; i++)
				{
					farLeftPoints[i].Dispose();
				}
				angle = bearing + (double)warningArea.FarComet.SkirtAngle;
				LatLng[] farRightPoints = new LatLng[]
				{
					new LatLng(rightSkirt.Latitude, rightSkirt.Longitude),
					new LatLng(rightSkirt.Latitude + Math.Cos(angle) * latSpan, rightSkirt.Longitude + Math.Sin(angle) * lonSpan)
				};
				if (farRightSkirtLine != null)
				{
					farRightSkirtLine.Remove();
					farRightSkirtLine.Dispose();
				}
				farRightSkirtLine = DrawLine(farRightPoints, Color.Orange, 2f, 0f);
				for (int i = 0; i < farRightPoints.Length; i++)
				{
					farRightPoints[i].Dispose();
				}
				if (farCircle != null)
				{
					farCircle.Center = center;
					farCircle.Radius = warningArea.FarComet.Longitude;
				}
				else
				{
					farCircle = DrawCircle(center, warningArea.FarComet.Longitude, Color.Orange, 1f, 0f);
				}
				// The bearing line's spans come from FarComet.Longitude, not from a skirt length.
				// Its tip therefore lands near the edge of the far circle.
				latSpan = (double)(warningArea.FarComet.Longitude / metersPerDegreeLat);
				lonSpan = (double)(warningArea.FarComet.Longitude / metersPerDegreeLon);
				LatLng[] bearingPoints = new LatLng[]
				{
					new LatLng(center.Latitude, center.Longitude),
					new LatLng(center.Latitude + Math.Cos(bearing) * latSpan, center.Longitude + Math.Sin(bearing) * lonSpan)
				};
				if (bearingLine != null)
				{
					bearingLine.Remove();
					bearingLine.Dispose();
				}
				bearingLine = DrawLine(bearingPoints, Color.Orange, 1f, 0f);
				for (int i = 0; i < bearingPoints.Length; i++)
				{
					bearingPoints[i].Dispose();
				}
				// These spans are used by both out skirt lines below. The base line in between
				// does not use them.
				latSpan = (double)(warningArea.OutComet.SkirtLongitude / metersPerDegreeLat);
				lonSpan = (double)(warningArea.OutComet.SkirtLongitude / metersPerDegreeLon);
				// The using-block wrappers are passed directly and are not disposed here; the
				// using statements release them when the method ends.
				LatLng[] basePoints = new LatLng[]
				{
					leftSkirt,
					rightSkirt
				};
				if (skirtBaseLine != null)
				{
					skirtBaseLine.Remove();
					skirtBaseLine.Dispose();
				}
				skirtBaseLine = DrawLine(basePoints, Color.Green, 1f, 0f);
				// The out skirt lines are built the same way as the other zones' skirt lines, in
				// Green.
				angle = bearing - (double)warningArea.OutComet.SkirtAngle;
				LatLng[] outLeftPoints = new LatLng[]
				{
					new LatLng(leftSkirt.Latitude, leftSkirt.Longitude),
					new LatLng(leftSkirt.Latitude + Math.Cos(angle) * latSpan, leftSkirt.Longitude + Math.Sin(angle) * lonSpan)
				};
				if (outLeftSkirtLine != null)
				{
					outLeftSkirtLine.Remove();
					outLeftSkirtLine.Dispose();
				}
				outLeftSkirtLine = DrawLine(outLeftPoints, Color.Green, 2f, 0f);
				for (int i = 0; i < outLeftPoints.Length; i++)
				{
					outLeftPoints[i].Dispose();
				}
				angle = bearing + (double)warningArea.OutComet.SkirtAngle;
				LatLng[] outRightPoints = new LatLng[]
				{
					new LatLng(rightSkirt.Latitude, rightSkirt.Longitude),
					new LatLng(rightSkirt.Latitude + Math.Cos(angle) * latSpan, rightSkirt.Longitude + Math.Sin(angle) * lonSpan)
				};
				if (outRightSkirtLine != null)
				{
					outRightSkirtLine.Remove();
					outRightSkirtLine.Dispose();
				}
				// This is the last shape drawn. Its point copies are released just as in the
				// earlier zones.
				outRightSkirtLine = DrawLine(outRightPoints, Color.Green, 2f, 0f);
				for (int i = 0; i < outRightPoints.Length; i++)
				{
					outRightPoints[i].Dispose();
				}
			}
		}
	}
}
