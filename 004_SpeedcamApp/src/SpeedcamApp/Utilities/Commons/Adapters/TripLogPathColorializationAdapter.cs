/*
 * Fills a list with one thin coloured row per entry of the trip path speed colour scale, in scale
 * order, each row painted with that entry's RGB values.
 */
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using AApplication = Android.App.Application;
using Color = Model.TripLogPath.Color;
using AColor = Android.Graphics.Color;
using Util = Android.Util;

namespace SpeedcamApp.Utilities.Commons.Adapters
{
	class TripLogPathColorializationAdapter :BaseAdapter
	{
		public override Object GetItem(int position)
		{
			return null;
		}

		/// <summary>
		/// The position serves as the ID, because rows have no separate item objects.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		/// <summary>
		/// Reused views are only recoloured; new views are full width and 5 dp tall, converted to
		/// pixels with the display density, e.g. density 2.0 gives 10 px, truncated to a whole
		/// pixel.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView;

			if(view != null)
			{
				view?.SetBackgroundColor(new AColor(Model.TripLogPath.SpeedColorScale[position].R, Model.TripLogPath.SpeedColorScale[position].G, Model.TripLogPath.SpeedColorScale[position].B));
			}
			else
			{
				view = new View(AApplication.Context);

				float pxVal = (int)Util.TypedValue.ApplyDimension(Util.ComplexUnitType.Dip, 5, AApplication.Context.Resources.DisplayMetrics);

				view.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)pxVal);
				view.SetBackgroundColor(new AColor(Model.TripLogPath.SpeedColorScale[position].R, Model.TripLogPath.SpeedColorScale[position].G, Model.TripLogPath.SpeedColorScale[position].B));
			}

			return view;
		}

		/// <summary>
		/// The scale is counted on each read, so the row count follows its current length.
		/// </summary>
		public override int Count => Model.TripLogPath.SpeedColorScale.Count();
	}
}
