using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace A
{
	internal class MultiChoiceActionListener : Java.Lang.Object, AbsListView.IMultiChoiceModeListener, ActionMode.ICallback, IJavaObject, IDisposable
	{
		/// <summary>
		/// Bit flags that pick which menu items are kept. Each value is a distinct bit so they can
		/// be combined.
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
			mode.MenuInflater.Inflate(2131689475, menu);
			// Each item whose flag is not set is removed. For example, Action1|Action3 (5) keeps
			// only the first and third items.
			if ((actions & MenuActions.Action1) != MenuActions.Action1)
			{
				menu.RemoveItem(2131624285);
			}
			if ((actions & MenuActions.Action2) != MenuActions.Action2)
			{
				menu.RemoveItem(2131624286);
			}
			if ((actions & MenuActions.Action3) != MenuActions.Action3)
			{
				menu.RemoveItem(2131624287);
			}
			if ((actions & MenuActions.Action4) != MenuActions.Action4)
			{
				menu.RemoveItem(2131624288);
			}
			if ((actions & MenuActions.Action5) != MenuActions.Action5)
			{
				menu.RemoveItem(2131624289);
			}
			adapter.SelectionModeActive = true;
			// Kept so FinishActionMode can close the mode from outside the callback.
			actionMode = mode;
			return true;
		}

		public void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool @checked)
		{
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
				// The first two actions leave the mode open, the next three close it once they
				// run, and the last two change selection only.
				case 2131624285:
					bool flag2 = adapter.OnDeleteItemsModeFinished(mode);
					break;
				case 2131624289:
					bool flag = adapter.OnDeleteCloudItemsModeFinished(mode);
					break;
				case 2131624287:
					adapter.UploadVideosToCloud();
					mode.Finish();
					break;
				case 2131624286:
					adapter.OnProtectItemFinished();
					mode.Finish();
					break;
				case 2131624288:
					bool flag3 = adapter.OnShareVideosFinished();
					mode.Finish();
					break;
				case 2131624290:
					adapter.SelectAllItems(true);
					break;
				case 2131624291:
					adapter.SelectAllItems(false);
					break;
			}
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
		/// Safe to call repeatedly: after the first call the stored mode is null and later calls do
		/// nothing.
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
