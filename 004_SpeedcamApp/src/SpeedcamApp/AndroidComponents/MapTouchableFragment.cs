/*
 * Wraps the map fragment's own view in a MapTouchableWrapper and passes the wrapper's OnFrameTouch
 * callbacks on as the OnMapTouch event. The View property returns the inner map view rather than
 * the wrapper.
 */
using System;
using Android.Views;
using Android.Gms.Maps;
using Android.Content;
using Android.OS;
using Android.Views.Animations;
using Android.Content.Res;
using Android.Graphics;
using SpeedcamApp;
using SpeedcamApp.AndroidComponents;

namespace SpeedcamApp.AndroidComponents
{
	public class MapTouchableFragment : MapFragment
	{
		public delegate void MapTouch(bool isTouching);

		public View OriginalContentView;
		public MapTouchableWrapper TouchView;
		private MapTouchableFragment.MapTouch _mapTouch;
		/// <summary>
		/// Uses the same compare-exchange loop as other events here, retrying until the field is
		/// swapped without another thread changing it first.
		/// </summary>
		public event MapTouchableFragment.MapTouch OnMapTouch
		{
			add
			{
				MapTouchableFragment.MapTouch mapTouch = this._mapTouch;
				MapTouchableFragment.MapTouch mapTouch2;
				do
				{
					mapTouch2 = mapTouch;
					MapTouchableFragment.MapTouch value2 = (MapTouchableFragment.MapTouch)System.Delegate.Combine(mapTouch2, value);
					mapTouch = System.Threading.Interlocked.CompareExchange<MapTouchableFragment.MapTouch>(ref this._mapTouch, value2, mapTouch2);
				}
				while (mapTouch != mapTouch2);
			}
			remove
			{
				MapTouchableFragment.MapTouch mapTouch = this._mapTouch;
				MapTouchableFragment.MapTouch mapTouch2;
				do
				{
					mapTouch2 = mapTouch;
					MapTouchableFragment.MapTouch value2 = (MapTouchableFragment.MapTouch)System.Delegate.Remove(mapTouch2, value);
					mapTouch = System.Threading.Interlocked.CompareExchange<MapTouchableFragment.MapTouch>(ref this._mapTouch, value2, mapTouch2);
				}
				while (mapTouch != mapTouch2);
			}
		}
		/// <summary>
		/// The wrapper, built with the application context, is what the framework displays, and the
		/// original map view becomes its child. A touch with no subscribers is ignored.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.OriginalContentView = base.OnCreateView(inflater, container, savedInstanceState);
			this.TouchView = new MapTouchableWrapper(Android.App.Application.Context);
			this.TouchView.AddView(this.OriginalContentView);
			this.TouchView.OnFrameTouch += delegate(bool b)
			{
				if (this._mapTouch != null)
				{
					this._mapTouch(b);
				}
			};
			return this.TouchView;
		}
		/// <summary>
		/// Returns the inner map view rather than the displayed wrapper, so it is null until
		/// OnCreateView has run.
		/// </summary>
		public override View View
		{
			get
			{
				return this.OriginalContentView;
			}
		}
	}
}
