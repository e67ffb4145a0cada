/*
 * Runs the contextual action bar for multi-selection in a video list. OnCreateActionMode builds
 * the menu from the MenuActions mask and turns on the adapter's selection mode. Each checked row
 * is copied into the adapter's item, menu clicks pass the selection to the adapter, and
 * OnDestroyActionMode turns selection mode off. The mode object is kept so FinishActionMode can
 * close it later.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace A
{
	internal class MultiChoiceActionListener : Java.Lang.Object, AbsListView.IMultiChoiceModeListener, ActionMode.ICallback, IJavaObject, IDisposable
	{
		/// <summary>
		/// Bits for the optional menu items, combined with |. For example, Action1 | Action4 = 9
		/// keeps Delete and Share and removes Save, Upload and DeleteFromCloud.
		/// </summary>
		[Flags]
		internal enum MenuActions : short
		{
			None = 0,
			Action1 = 1,
			Action2 = 2,
			Action3 = 4,
			Action4 = 8,
			Action5 = 0x10
		}

		private readonly VideoListAdapter adapter;

		private ActionMode actionMode;

		private readonly MenuActions actions;

		public MultiChoiceActionListener(VideoListAdapter adapter, MenuActions actions)
			: base()
		{
			this.adapter = adapter;
			this.actions = actions;
		}

		public bool OnCreateActionMode(ActionMode mode, IMenu menu)
		{
			mode.MenuInflater.Inflate(SpeedcamApp.Resource.Menu.VideoListManageMenu, menu);
			// An item stays only when its bit is set. SelectAll and DeselectAll are never removed,
			// so they appear with any mask, even None.
			if ((actions & MenuActions.Action1) != MenuActions.Action1)
			{
				menu.RemoveItem(SpeedcamApp.Resource.Id.VideoListMenuAction_Delete);
			}
			if ((actions & MenuActions.Action2) != MenuActions.Action2)
			{
				menu.RemoveItem(SpeedcamApp.Resource.Id.VideoListMenuAction_Save);
			}
			if ((actions & MenuActions.Action3) != MenuActions.Action3)
			{
				menu.RemoveItem(SpeedcamApp.Resource.Id.VideoListMenuAction_Upload);
			}
			if ((actions & MenuActions.Action4) != MenuActions.Action4)
			{
				menu.RemoveItem(SpeedcamApp.Resource.Id.VideoListMenuAction_Share);
			}
			if ((actions & MenuActions.Action5) != MenuActions.Action5)
			{
				menu.RemoveItem(SpeedcamApp.Resource.Id.VideoListMenuAction_DeleteFromCloud);
			}
			// The flag is set while the bar is shown, and OnDestroyActionMode clears it again.
			adapter.SelectionModeActive = true;
			actionMode = mode;
			return true;
		}

		public void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool @checked)
		{
			// The indexer result is cast to VideoItem. A null item is skipped and the list is not
			// redrawn.
			VideoListAdapter.VideoItem item = (VideoListAdapter.VideoItem)adapter[position];
			if (item != null)
			{
				item.IsSelected = @checked;
				adapter.NotifyDataSetChanged();
			}
		}

		public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
		{
			switch (item.ItemId)
			{
				// Both delete actions receive the mode and do not call Finish here. Upload, Save
				// and Share end the mode right after the adapter call.
				case SpeedcamApp.Resource.Id.VideoListMenuAction_Delete:
					adapter.OnDeleteItemsModeFinished(mode);
					break;
				case SpeedcamApp.Resource.Id.VideoListMenuAction_DeleteFromCloud:
					bool flag = adapter.OnDeleteCloudItemsModeFinished(mode);
					break;
				case SpeedcamApp.Resource.Id.VideoListMenuAction_Upload:
					adapter.UploadVideosToCloud();
					mode.Finish();
					break;
				case SpeedcamApp.Resource.Id.VideoListMenuAction_Save:
					adapter.OnProtectItemFinished();
					mode.Finish();
					break;
				case SpeedcamApp.Resource.Id.VideoListMenuAction_Share:
					adapter.OnShareVideosFinished();
					mode.Finish();
					break;
				// Select and deselect leave the mode open so the user can keep changing the
				// selection.
				case SpeedcamApp.Resource.Id.VideoListMenuAction_SelectAll:
					adapter.SelectAllItems(true);
					break;
				case SpeedcamApp.Resource.Id.VideoListMenuAction_DeselectAll:
					adapter.SelectAllItems(false);
					break;
			}
			// Every item id is reported as handled, including ids that match no case.
			return true;
		}

		public void OnDestroyActionMode(ActionMode mode)
		{
			adapter.SelectionModeActive = false;
		}

		public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
		{
			return true;
		}

		/// <summary>
		/// Closes the mode saved in OnCreateActionMode and clears it. If no mode is saved, nothing
		/// happens.
		/// </summary>
		public void FinishActionMode()
		{
			if (actionMode != null)
			{
				actionMode.Finish();
				actionMode = null;
			}
		}
	}
}
