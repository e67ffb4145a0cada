/*
 * Shows the recorded videos in three tabs: loop recordings, saved but not uploaded, and uploaded
 * to the cloud. An abstract base handles item clicks, the Up button and the pause/resume
 * lifecycle. Each subclass binds an A.VideoListAdapter over one recorder directory in Update. On
 * resume the base first calls the subclass's Update to build a fresh adapter and
 * A.MultiChoiceActionListener, then registers the adapter's events. On pause it leaves selection
 * mode, finishes the action mode and unregisters those events. A click does one of four things: it
 * toggles selection, offers to delete a damaged item, opens a preview, or flags the item and calls
 * RemoveEmptyVideos.
 */
using System;
using System.IO;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidServices;
using Model;
using SpeedcamApp.AndroidComponents;
using SpeedcamApp.Activities;
using SpeedcamApp.Fragments;

namespace SpeedcamApp.Fragments.Adapters
{
	/// <summary>
	/// Subclasses only differ in which recorder path, menu-action flags and empty-list texts they
	/// use in Update.
	/// </summary>
	internal abstract class VideoListTabFragment : BaseFragment
	{
		/// <summary>
		/// Stays null until Update finds the main service ready with a video recorder, which is why
		/// OnItemClick and OnPause check it first.
		/// </summary>
		internal A.VideoListAdapter AdapterData;
		internal A.MultiChoiceActionListener ActionHelper;
		protected LayoutInflater Inflater;

		/// <summary>
		/// Must assign AdapterData and ActionHelper and bind the ListView. OnResume calls it before
		/// RegisterEvents, and again on every resume, so each resume builds a new adapter.
		/// </summary>
		protected abstract void Update();

		internal void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			if (AdapterData == null)
				return;

			// The click position is a long in the event args and is narrowed to int to index the
			// adapter.
			var item = (A.VideoListAdapter.VideoItem)AdapterData[(int)e.Position];
			if (AdapterData.SelectionModeActive)
			{
				// In selection mode a click only flips the flag and redraws the list; no preview
				// is opened.
				item.IsSelected = !item.IsSelected;
				AdapterData.NotifyDataSetChanged();
				return;
			}

			// An item whose file info could not be read gets a warning dialog. Cancel does
			// nothing, and the delete button hands the item's Index to the adapter.
			if (!item.FileInfoAvailable)
			{
				AlertDialog.Builder builder = new AlertDialog.Builder(Activity)
					.SetIcon(Resource.Drawable.ic_dialog_warning)
					.SetTitle(Resources.GetString(Resource.String.video_list_damaged_video_title))
					.SetMessage(Resources.GetString(Resource.String.video_list_damaged_video_message))
					.SetNegativeButton(Resources.GetString(Resource.String.video_list_damaged_video_cancel), (s, args) => { })
					.SetPositiveButton(Resources.GetString(Resource.String.video_list_damaged_video_delete), (s, args) =>
					{
						// Uses the item captured when the dialog was built, so the delete targets
						// the row that was clicked even if the dialog stays open.
						this.AdapterData.OnDeleteItemActionFinished(item.Index);
					});
				builder.Create().Show();
				return;
			}

			// The full file name is rebuilt from the stored path without extension before its
			// existence on disk is checked.
			var fileName = AndroidVideoRecorder.GetVideoFileName(item.FilePathWithoutExtension);
			if (new FileInfo(fileName).Exists)
			{
				Bundle args = new Bundle();
				// The preview fragment receives the file path under ArgNames.VIDEO_URI.
				args.PutString(ArgNames.VIDEO_URI, fileName);
				Android.App.Fragment newFragment = new VideoPreviewFragment();
				newFragment.Arguments = args;

				Android.App.FragmentTransaction transaction = Activity.FragmentManager.BeginTransaction();
				// Replaces the whole main content area, not just the tab, and is put on the back
				// stack so Back returns to the list.
				transaction.Replace(Resource.Id.contentMain, newFragment, this.GetType().Name);
				transaction.AddToBackStack(null);
				transaction.Commit();

				MainService.Instance.EventTrackingService.SetScreen(AppScreen.RecordingDetail);
				return;
			}

			// Reached when file info exists but the video file is gone. The item is flagged
			// selected before RemoveEmptyVideos runs on the adapter.
			item.IsSelected = true;
			AdapterData.RemoveEmptyVideos();
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Needed for this fragment to receive OnOptionsItemSelected, including the Home/Up
			// item handled below.
			this.SetHasOptionsMenu(true);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				// This ID represents the Home or Up button.
				Activity.OnBackPressed();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		public override void OnPause()
		{
			if (AdapterData != null)
			{
				// Clears selection mode so a resumed tab, which gets a new adapter anyway, does
				// not open halfway through a selection.
				AdapterData.SelectionModeActive = false;
				ActionHelper.FinishActionMode();
				// Paired with RegisterEvents in OnResume, so the adapter stops updating while the tab
				// is not visible.
				AdapterData.UnregisterEvents();
			}

			base.OnPause();
		}

		/// <summary>
		/// The base answers false for every file; only the saved-videos tab overrides this.
		/// </summary>
		public virtual bool IsUploadingThisVideo(string fileName)
		{
			return false;
		}

		public override void OnResume()
		{
			base.OnResume();
			// Update runs before RegisterEvents so the new adapter exists before updating starts.
			Update();
			if (AdapterData != null)
				AdapterData.RegisterEvents();
		}
	}
	/// <summary>
	/// Lists the loop recordings, whose location is the recorder's LoopPath.
	/// </summary>
	internal class VideoListLoopFragment : VideoListTabFragment
	{
		public VideoListLoopFragment() : base()
		{ 
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.Inflater = inflater;
			// All three tabs inflate the same inner layout with no parent, and differ only in what
			// Update binds into it.
			return inflater.Inflate(Resource.Layout.video_list_fragment_inner, null);
		}

        protected override void Update()
        {
			// Check whether the mainservice is ready, because it may have been in a
            // "zombie" state for some days and have been killed since then.
            // So that it can't be selected any more in the overview.
            // Just show an empty list in this case.

            using (ListView videoList = View.FindViewById<ListView>(Resource.Id.video_list))
			{
                if (MainService.Ready)
                {
                    if (SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder != null)
                    {
						AdapterData = new A.VideoListAdapter(Inflater, this, SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder.LoopPath);
						// Action4 | Action1 is the same flag set VideoListFragment uses for tab 0,
						// so the long-press and menu-started action modes match.
						ActionHelper = new A.MultiChoiceActionListener(AdapterData, A.MultiChoiceActionListener.MenuActions.Action4 | A.MultiChoiceActionListener.MenuActions.Action1);
                        videoList.Adapter = AdapterData;
                        // MultipleModal together with the listener lets a long press start the
                        // contextual action mode.
                        videoList.ChoiceMode = ChoiceMode.MultipleModal;
                        videoList.SetMultiChoiceModeListener(ActionHelper);

                        LinearLayout emptyListViewGroup = View.FindViewById<LinearLayout>(Resource.Id.empty_list_view);
                        TextView listEmptyText = View.FindViewById<TextView>(Resource.Id.empty_list_text);
						listEmptyText.SetText(Resource.String.video_list_recording_ring_empty_text);

                        // The list shows this group instead of rows whenever the adapter has no
                        // items.
                        videoList.EmptyView = emptyListViewGroup;

                        // Update runs on every resume, so the click handler is removed before it
                        // is added again, keeping OnItemClick attached once.
                        videoList.ItemClick -= OnItemClick;
                        videoList.ItemClick += OnItemClick;
                    }
                }
            }
        }

        /// <summary>
        /// Deleting of old loop segments is switched on while this tab is hidden and off again in
        /// OnResume, after the base has rebuilt the list.
        /// </summary>
        public override void OnPause()
        {
            if (MainService.Ready)
            {
                if (SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder != null)
                {
                    SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder.DeleteOldLoopSegments = true;
                }
            }

            base.OnPause();
        }

        public override void OnResume()
        {
            base.OnResume();

            if (MainService.Ready)
            {
                if (SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder != null)
                {
                    SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder.DeleteOldLoopSegments = false;
                }
            }
        }
    }

	/// <summary>
	/// Lists saved videos from the recorder's SavePath and answers whether a given file is being
	/// uploaded.
	/// </summary>
	internal class VideoListSavedFragment : VideoListTabFragment
	{
		public VideoListSavedFragment() : base() { }
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.Inflater = inflater;
			return inflater.Inflate(Resource.Layout.video_list_fragment_inner, null);
		}

		protected override void Update()
		{
			using (ListView videoList = View.FindViewById<ListView>(Resource.Id.video_list))
			{
				if (MainService.Ready)
				{
					if (SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder != null)
					{
						AdapterData = new A.VideoListAdapter(Inflater, this, SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder.SavePath);
                        // Action4 | Action3 matches the flags VideoListFragment uses for tab 1.
                        ActionHelper = new A.MultiChoiceActionListener(AdapterData, A.MultiChoiceActionListener.MenuActions.Action4 | A.MultiChoiceActionListener.MenuActions.Action3);
						videoList.Adapter = AdapterData;
						videoList.ChoiceMode = ChoiceMode.MultipleModal;
						videoList.SetMultiChoiceModeListener(ActionHelper);

                        LinearLayout emptyListViewGroup = View.FindViewById<LinearLayout>(Resource.Id.empty_list_view);
                        TextView listEmptyText = View.FindViewById<TextView>(Resource.Id.empty_list_text);
						listEmptyText.SetText(Resource.String.video_list_recording_saved_empty_text);

                        videoList.EmptyView = emptyListViewGroup;

						videoList.ItemClick -= OnItemClick;
						videoList.ItemClick += OnItemClick;
					}
				}
			}
		}

		/// <summary>
		/// Returns false when the main service is not ready or has no cloud service; otherwise the
		/// cloud service decides.
		/// </summary>
		public override bool IsUploadingThisVideo(string fileName)
		{
			if (MainService.Ready)
			{
				if (SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxCloudService != null)
				{
					return SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxCloudService.IsUploadingVideo(fileName);
				}
			}

			return false;
		}
    }
	/// <summary>
	/// Lists uploaded videos from the recorder's CloudPath and fills two empty-list texts instead
	/// of one.
	/// </summary>
	internal class VideoListCloudFragment : VideoListTabFragment
    {
		public VideoListCloudFragment() : base() { }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			this.Inflater = inflater;
			return inflater.Inflate(Resource.Layout.video_list_fragment_inner, null);
        }

        protected override void Update()
        {
            using (ListView videoList = View.FindViewById<ListView>(Resource.Id.video_list))
            {
                if (MainService.Ready)
                {
					if (SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder != null)
                    {
						AdapterData = new A.VideoListAdapter(Inflater, this, SpeedcamApp.AndroidComponents.MainService.Instance.BlackboxVideoRecorder.CloudPath);
                        // Action2 | Action5 matches the flags VideoListFragment uses for tab 2.
                        ActionHelper = new A.MultiChoiceActionListener(AdapterData, A.MultiChoiceActionListener.MenuActions.Action2 | A.MultiChoiceActionListener.MenuActions.Action5);
						videoList.Adapter = AdapterData;
                        videoList.ChoiceMode = ChoiceMode.MultipleModal;
                        videoList.SetMultiChoiceModeListener(ActionHelper);

                        LinearLayout emptyListViewGroup = View.FindViewById<LinearLayout>(Resource.Id.empty_list_view);

                        TextView listEmptyText1 = View.FindViewById<TextView>(Resource.Id.empty_list_text);
						listEmptyText1.SetText(Resource.String.video_list_cloud_empty_text1);

                        TextView listEmptyText2 = View.FindViewById<TextView>(Resource.Id.empty_list_text2);
						listEmptyText2.SetText(Resource.String.video_list_cloud_empty_text2);

                        videoList.EmptyView = emptyListViewGroup;

                        videoList.ItemClick -= OnItemClick;
                        videoList.ItemClick += OnItemClick;
                    }
                }
            }
        }
    }
}
