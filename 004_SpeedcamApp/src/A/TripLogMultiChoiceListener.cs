/*
 * Runs the contextual action bar for multi-selection in the trip-log list. Creating the mode
 * inflates the trip-log menu and puts the adapter in select mode, and destroying it leaves select
 * mode. Each row check sets Selected on its TripLog, and menu clicks pass the selection to the
 * adapter.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

namespace A
{
	internal class TripLogMultiChoiceListener : Java.Lang.Object, AbsListView.IMultiChoiceModeListener, ActionMode.ICallback, IJavaObject, IDisposable
	{
		private SpeedcamApp.AndroidComponents.MainService.TripLogAdapter adapter;

		public TripLogMultiChoiceListener(SpeedcamApp.AndroidComponents.MainService.TripLogAdapter adapter)
			: base()
		{
			this.adapter = adapter;
		}

		public void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool @checked)
		{
			// A null trip log is ignored and the list is not redrawn.
			Model.TripLog tripLog = adapter.GetItem(position);
			if (tripLog != null)
			{
				tripLog.Selected = @checked;
				adapter.NotifyDataSetChanged();
			}
		}

		public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
		{
			switch (item.ItemId)
			{
				case SpeedcamApp.Resource.Id.TripLogMenuAction_Delete:
					// Only Delete passes the mode to the adapter. Export and the select actions
					// leave the mode open from here.
					bool flag = adapter.DeleteSelectedTriplogs(mode);
					break;
				case SpeedcamApp.Resource.Id.TripLogMenuAction_Export:
					adapter.ExportSelectedTriplogsAndShareFile();
					break;
				case SpeedcamApp.Resource.Id.TripLogMenuAction_SelectAll:
					adapter.SelectAllTriplogs(true);
					break;
				case SpeedcamApp.Resource.Id.TripLogMenuAction_DeselectAll:
					adapter.SelectAllTriplogs(false);
					break;
			}
			// Every id is reported as handled, including unknown ones.
			return true;
		}

		public bool OnCreateActionMode(ActionMode mode, IMenu menu)
		{
			mode.MenuInflater.Inflate(SpeedcamApp.Resource.Menu.TriplogManageMenu, menu);
			adapter.InSelectMode = true;
			return true;
		}

		public void OnDestroyActionMode(ActionMode mode)
		{
			adapter.InSelectMode = false;
		}

		public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
		{
			// Returning false tells Android the menu was not changed, so it is built once in
			// OnCreateActionMode.
			return false;
		}
	}
}
