// Stand-in for Google Play services Maps (Xamarin.GooglePlayServices.Maps): Android.Gms.Maps and
// Android.Gms.Maps.Model. The map renders nothing: it keeps its camera and settings, and hands back
// the markers, circles, polylines and polygons added to it. The map view fills the stand-in's
// 1080×1920 display; camera moves are applied at once (an animation finishes at once) and raise
// CameraChange. GetMapAsync hands over the map at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public interface IOnMapReadyCallback : IJavaObject
	{
		void OnMapReady(GoogleMap googleMap);
	}

	/// <summary>A fragment that shows one map; its view is a plain frame (nothing is drawn).</summary>
	public class MapFragment : Fragment
	{
		private GoogleMap map;

		public static MapFragment NewInstance()
		{
			return new MapFragment();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return new FrameLayout(inflater.Context);
		}

		/// <summary>Calls the callback at once with the fragment's map.</summary>
		public void GetMapAsync(IOnMapReadyCallback callback)
		{
			callback.OnMapReady(map ?? (map = new GoogleMap()));
		}
	}

	public sealed class CameraUpdate : Java.Lang.Object
	{
		internal readonly Func<GoogleMap, CameraPosition> Apply;

		internal CameraUpdate(Func<GoogleMap, CameraPosition> apply)
		{
			Apply = apply;
		}
	}

	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition)
		{
			return new CameraUpdate(map => cameraPosition);
		}

		/// <summary>The bounds fill the map view, less the padding on each side.</summary>
		public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
		{
			return NewLatLngBounds(bounds, GoogleMap.ViewWidth, GoogleMap.ViewHeight, padding);
		}

		/// <summary>The bounds fill an area of that size, less the padding on each side.</summary>
		public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding)
		{
			return new CameraUpdate(map => new CameraPosition(bounds.Center, GoogleMap.ZoomToFit(bounds, width - 2 * padding, height - 2 * padding), 0, 0));
		}
	}

	public sealed class UiSettings : Java.Lang.Object
	{
		internal UiSettings()
		{
		}

		public bool CompassEnabled { get; set; } = true;
		public bool MapToolbarEnabled { get; set; } = true;
		public bool MyLocationButtonEnabled { get; set; } = true;
		public bool RotateGesturesEnabled { get; set; } = true;
		public bool ScrollGesturesEnabled { get; set; } = true;
		public bool TiltGesturesEnabled { get; set; } = true;
		public bool ZoomControlsEnabled { get; set; }
		public bool ZoomGesturesEnabled { get; set; } = true;

		public void SetAllGesturesEnabled(bool enabled)
		{
			RotateGesturesEnabled = ScrollGesturesEnabled = TiltGesturesEnabled = ZoomGesturesEnabled = enabled;
		}
	}

	/// <summary>What part of the earth the camera shows, in the Web Mercator projection of the map view.</summary>
	public sealed class Projection : Java.Lang.Object
	{
		internal Projection(CameraPosition camera)
		{
			VisibleRegion = new VisibleRegion(GoogleMap.Visible(camera));
		}

		public VisibleRegion VisibleRegion { get; }
	}

	/// <summary>
	/// The map: it keeps its camera (at 0,0, zoom 2 at first) and its settings. Nothing is drawn and
	/// nobody touches it, so MapClick and MarkerClick are not raised.
	/// </summary>
	public sealed class GoogleMap : Java.Lang.Object
	{
		internal const int ViewWidth = 1080, ViewHeight = 1920;
		private const int TileSize = 256;

		private int nextId;

		internal GoogleMap()
		{
		}

		public event EventHandler<CameraChangeEventArgs> CameraChange;
		public event EventHandler<MapClickEventArgs> MapClick;
		public event EventHandler<MarkerClickEventArgs> MarkerClick;

		public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
		public UiSettings UiSettings { get; } = new UiSettings();
		public bool TrafficEnabled { get; set; }
		public bool BuildingsEnabled { get; set; } = true;
		public float MaxZoomLevel { get { return 21; } }
		public float MinZoomLevel { get { return 2; } }

		public Projection Projection
		{
			get { return new Projection(CameraPosition); }
		}

		public bool SetIndoorEnabled(bool enabled)
		{
			return true;
		}

		public void SetOnMarkerClickListener(IOnMarkerClickListener listener)
		{
		}

		public void SetInfoWindowAdapter(IInfoWindowAdapter adapter)
		{
		}

		public void MoveCamera(CameraUpdate update)
		{
			var target = update.Apply(this);
			CameraPosition = new CameraPosition(target.Target, Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, target.Zoom)), target.Tilt, target.Bearing);
			CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition));
		}

		public void AnimateCamera(CameraUpdate update)
		{
			MoveCamera(update);
		}

		public void AnimateCamera(CameraUpdate update, ICancelableCallback callback)
		{
			MoveCamera(update);
			callback?.OnFinish();
		}

		public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback)
		{
			AnimateCamera(update, callback);
		}

		/// <summary>Animations finish at once, so there is none to stop.</summary>
		public void StopAnimation()
		{
		}

		/// <summary>The map keeps nothing that is drawn on it, so there is nothing to remove.</summary>
		public void Clear()
		{
		}

		public Marker AddMarker(MarkerOptions options)
		{
			return new Marker("m" + nextId++, options);
		}

		/// <summary>
		/// The options are ignored, so the circle's Center is null and its Radius 0; a Maps circle
		/// starts with the center and radius of its options.
		/// </summary>
		public Circle AddCircle(CircleOptions options)
		{
			return new Circle();
		}

		public Polyline AddPolyline(PolylineOptions options)
		{
			return new Polyline(options);
		}

		public Polygon AddPolygon(PolygonOptions options)
		{
			return new Polygon();
		}

		/// <summary>The zoom at which the bounds fill the width and height (in pixels), in Web Mercator.</summary>
		internal static float ZoomToFit(LatLngBounds bounds, int width, int height)
		{
			double lonSpan = bounds.Northeast.Longitude - bounds.Southwest.Longitude;
			if (lonSpan < 0)
				lonSpan += 360;
			double ySpan = MercatorY(bounds.Northeast.Latitude) - MercatorY(bounds.Southwest.Latitude);
			double zoomX = lonSpan <= 0 ? 21 : Math.Log(Math.Max(1, width) * 360.0 / (TileSize * lonSpan), 2);
			double zoomY = ySpan <= 0 ? 21 : Math.Log(Math.Max(1, height) * 2 * Math.PI / (TileSize * ySpan), 2);
			return (float)Math.Max(2, Math.Min(21, Math.Min(zoomX, zoomY)));
		}

		/// <summary>The bounds that the camera shows in the map view (bearing and tilt are not taken into account).</summary>
		internal static LatLngBounds Visible(CameraPosition camera)
		{
			double scale = TileSize * Math.Pow(2, camera.Zoom);
			double halfLon = ViewWidth * 180.0 / scale;
			double y = MercatorY(camera.Target.Latitude);
			double halfY = ViewHeight * Math.PI / scale;
			return new LatLngBounds(
				new LatLng(Latitude(y - halfY), camera.Target.Longitude - halfLon),
				new LatLng(Latitude(y + halfY), camera.Target.Longitude + halfLon));
		}

		private static double MercatorY(double latitude)
		{
			var lat = Math.Max(-85.05112878, Math.Min(85.05112878, latitude)) * Math.PI / 180;
			return Math.Log(Math.Tan(Math.PI / 4 + lat / 2));
		}

		private static double Latitude(double mercatorY)
		{
			return (2 * Math.Atan(Math.Exp(mercatorY)) - Math.PI / 2) * 180 / Math.PI;
		}

		public interface ICancelableCallback : IJavaObject
		{
			void OnCancel();
			void OnFinish();
		}

		public interface IInfoWindowAdapter : IJavaObject
		{
			View GetInfoContents(Marker marker);
			View GetInfoWindow(Marker marker);
		}

		public interface IOnMarkerClickListener : IJavaObject
		{
			bool OnMarkerClick(Marker marker);
		}

		public class CameraChangeEventArgs : EventArgs
		{
			public CameraChangeEventArgs(CameraPosition position)
			{
				Position = position;
			}

			public CameraPosition Position { get; }
		}

		public class MapClickEventArgs : EventArgs
		{
		}

		public class MarkerClickEventArgs : EventArgs
		{
			public bool Handled { get; set; }
			public Marker Marker { get; }
		}
	}
}

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		public LatLng(double latitude, double longitude)
		{
			Latitude = Math.Max(-90, Math.Min(90, latitude));
			Longitude = longitude >= -180 && longitude < 180 ? longitude : ((longitude - 180) % 360 + 360) % 360 - 180;
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public class LatLngBounds : Java.Lang.Object
	{
		public LatLngBounds(LatLng southwest, LatLng northeast)
		{
			if (northeast.Latitude < southwest.Latitude)
				throw new Java.Lang.IllegalArgumentException("The south-west corner lies north of the north-east corner");
			Southwest = southwest;
			Northeast = northeast;
		}

		public LatLng Southwest { get; }
		public LatLng Northeast { get; }

		public LatLng Center
		{
			get
			{
				double east = Northeast.Longitude, west = Southwest.Longitude;
				if (east < west)
					east += 360;
				return new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (west + east) / 2);
			}
		}

		/// <summary>Collects points; Build gives the smallest bounds around them (throws IllegalStateException with none).</summary>
		public sealed class Builder : Java.Lang.Object
		{
			private double south = double.PositiveInfinity, north = double.NegativeInfinity, west = double.PositiveInfinity, east = double.NegativeInfinity;

			public Builder Include(LatLng point)
			{
				south = Math.Min(south, point.Latitude);
				north = Math.Max(north, point.Latitude);
				// Plain minimum and maximum: Maps widens the bounds east or west, whichever is
				// smaller, so points either side of the 180° meridian give a narrow box across it,
				// not one round the world.
				west = Math.Min(west, point.Longitude);
				east = Math.Max(east, point.Longitude);
				return this;
			}

			public LatLngBounds Build()
			{
				if (double.IsInfinity(south))
					throw new Java.Lang.IllegalStateException("The builder was given no point");
				return new LatLngBounds(new LatLng(south, west), new LatLng(north, east));
			}
		}
	}

	public sealed class VisibleRegion : Java.Lang.Object
	{
		internal VisibleRegion(LatLngBounds bounds)
		{
			LatLngBounds = bounds;
		}

		public LatLngBounds LatLngBounds { get; }
	}

	public sealed class CameraPosition : Java.Lang.Object
	{
		public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
		{
			Target = target;
			Zoom = zoom;
			Tilt = tilt;
			Bearing = bearing;
		}

		public LatLng Target { get; set; }
		public float Zoom { get; set; }
		public float Tilt { get; set; }
		public float Bearing { get; set; }

		public static Builder InvokeBuilder()
		{
			return new Builder();
		}

		public sealed class Builder : Java.Lang.Object
		{
			private LatLng target = new LatLng(0, 0);
			private float zoom, tilt, bearing;

			public Builder()
			{
			}

			public Builder(CameraPosition previous)
			{
				target = previous.Target;
				zoom = previous.Zoom;
				tilt = previous.Tilt;
				bearing = previous.Bearing;
			}

			public Builder Target(LatLng location) { target = location; return this; }
			public Builder Zoom(float zoom) { this.zoom = zoom; return this; }
			public Builder Tilt(float tilt) { this.tilt = tilt; return this; }
			public Builder Bearing(float bearing) { this.bearing = bearing; return this; }

			public CameraPosition Build()
			{
				return new CameraPosition(target, zoom, tilt, bearing);
			}
		}
	}

	/// <summary>A marker icon; nothing is drawn.</summary>
	public sealed class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor()
		{
		}
	}

	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor FromBitmap(Bitmap image)
		{
			return new BitmapDescriptor();
		}

		public static BitmapDescriptor FromResource(int resourceId)
		{
			return new BitmapDescriptor();
		}
	}

	public sealed class MarkerOptions : Java.Lang.Object
	{
		internal LatLng Position;
		internal string Title, Snippet;
		internal float Rotation;

		public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
		public MarkerOptions SetTitle(string title) { Title = title; return this; }
		public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
		public MarkerOptions SetIcon(BitmapDescriptor icon) { return this; }
		/// <summary>
		/// The alpha is ignored, so the marker's Alpha stays 1; in Maps the marker takes the alpha
		/// of its options.
		/// </summary>
		public MarkerOptions SetAlpha(float alpha) { return this; }
		public MarkerOptions SetRotation(float rotation) { Rotation = rotation; return this; }
		public MarkerOptions Anchor(float u, float v) { return this; }
		public MarkerOptions Flat(bool flat) { return this; }
		public MarkerOptions Draggable(bool draggable) { return this; }
	}

	/// <summary>A marker on the map, with the position, title, snippet and rotation of its options.</summary>
	public sealed class Marker : Java.Lang.Object
	{
		internal Marker(string id, MarkerOptions options)
		{
			if (options.Position == null)
				throw new Java.Lang.IllegalArgumentException("no position");
			Id = id;
			Position = options.Position;
			Title = options.Title;
			Snippet = options.Snippet;
			Rotation = options.Rotation;
		}

		public string Id { get; }
		public LatLng Position { get; set; }
		public string Title { get; set; }
		public string Snippet { get; set; }
		public float Alpha { get; set; } = 1;
		public float Rotation { get; set; }

		public void ShowInfoWindow()
		{
		}

		/// <summary>
		/// Nothing happens here; in Maps the marker leaves the map.
		/// </summary>
		public void Remove()
		{
		}
	}

	public sealed class CircleOptions : Java.Lang.Object
	{
		public CircleOptions InvokeCenter(LatLng center) { return this; }
		public CircleOptions InvokeRadius(double radius) { return this; }
		public CircleOptions InvokeStrokeColor(int color) { return this; }
		public CircleOptions InvokeStrokeWidth(float width) { return this; }
		public CircleOptions InvokeZIndex(float zIndex) { return this; }
	}

	public sealed class Circle : Java.Lang.Object
	{
		internal Circle()
		{
		}

		public LatLng Center { get; set; }
		public double Radius { get; set; }

		public void Remove()
		{
		}
	}

	public sealed class PolylineOptions : Java.Lang.Object
	{
		private readonly List<LatLng> points = new List<LatLng>();

		public IList<LatLng> Points
		{
			get { return points; }
		}

		public PolylineOptions Add(params LatLng[] points) { this.points.AddRange(points); return this; }
		public PolylineOptions InvokeColor(int color) { return this; }
		public PolylineOptions InvokeWidth(float width) { return this; }
		public PolylineOptions InvokeZIndex(float zIndex) { return this; }
		public PolylineOptions Geodesic(bool geodesic) { return this; }
	}

	/// <summary>A line on the map, with the points of its options.</summary>
	public sealed class Polyline : Java.Lang.Object
	{
		internal Polyline(PolylineOptions options)
		{
			Points = options.Points.ToList();
		}

		public IList<LatLng> Points { get; set; }

		public void Remove()
		{
		}
	}

	public sealed class PolygonOptions : Java.Lang.Object
	{
		public PolygonOptions Add(params LatLng[] points) { return this; }
		public PolygonOptions InvokeFillColor(int color) { return this; }
		public PolygonOptions InvokeStrokeColor(int color) { return this; }
		public PolygonOptions InvokeStrokeWidth(float width) { return this; }
		public PolygonOptions InvokeZIndex(float zIndex) { return this; }
	}

	public sealed class Polygon : Java.Lang.Object
	{
		internal Polygon()
		{
		}

		public void Remove()
		{
		}
	}
}
