/*
 * Hosts the three video-list tabs as action-bar tabs. OnCreate switches the action bar to tab
 * navigation and adds loop, saved and uploaded tabs. OnDestroy restores the earlier navigation
 * mode and removes the tabs. Selecting a tab creates a new tab fragment, swaps it into
 * videoListViewPager, reports the screen and finishes any open action mode. The menu either starts
 * a delete action mode over the current tab's adapter or cancels the cloud upload.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using AndroidServices;
using Model;
using SpeedcamApp.AndroidComponents;
using SpeedcamApp.Activities;
using SpeedcamApp.Fragments.Adapters;

namespace SpeedcamApp.Fragments
{
	public class VideoListFragment : BaseFragment
	{
		public const string FragmentTag = "VIDEO_LIST_FRAGMENT";

		/// <summary>
		/// Tab position 0 to 2. It starts at 0 and is kept so OnResume reselects the tab shown
		/// before.
		/// </summary>
		private int currentTab;
		private SpeedcamApp.Fragments.Adapters.VideoListTabFragment currentFragment;

		/// <summary>
		/// The navigation mode found on creation, put back in OnDestroy so other screens keep their
		/// own mode.
		/// </summary>
		private ActionBarNavigationMode restoreNavigationMode;
		private MainActivity mActivity;
		/// <summary>
		/// Set only by the delete menu item and finished when the tab changes, so a stale selection
		/// never applies to another list.
		/// </summary>
		private ActionMode myActionMode;

		public VideoListFragment()
			: base()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			this.SetHasOptionsMenu(true);

			if (Activity.ActionBar != null)
			{
				this.restoreNavigationMode = Activity.ActionBar.NavigationMode;

				Activity.ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;

				AddTab(Resource.String.video_list_loop_title);
				AddTab(Resource.String.video_list_saved_but_not_uploaded_title);
				AddTab(Resource.String.video_list_uploaded_title);
			}
		}

		/// <summary>
		/// Shows the action bar again only when the argument equals Mp4Muxer.VIDEO_MIME_TYPE.
		/// </summary>
		private void MActivity_OnBackPressedEvent(string arg1)
		{
			if (Mp4Muxer.VIDEO_MIME_TYPE.Equals(arg1))
			{
				if (this.mActivity.ActionBar != null)
				{
					this.mActivity.ActionBar.Show();
				}
			}
		}

		public override void OnDestroy()
		{
			if (Activity.ActionBar != null)
			{
				Activity.ActionBar.NavigationMode = this.restoreNavigationMode;
				Activity.ActionBar.RemoveAllTabs();
			}

			base.OnDestroy();
		}

		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.video_list_fragment_layout, null);
		}

		public override void OnResume()
		{
			base.OnResume();

			this.mActivity = this.Activity as MainActivity;

			if (this.mActivity != null)
			{
				if (this.mActivity.ActionBar != null)
				{
					this.mActivity.ActionBar.Show();
				}
			}

			// If the tab was previously selected show the same list that was there before.
			ActionBar.Tab tab = Activity.ActionBar.GetTabAt(this.currentTab);
			// Selecting an already selected tab does not raise TabSelected, so SelectTab is also
			// called directly to build the tab fragment.
			Activity.ActionBar.SelectTab(tab);
			this.SelectTab(tab);

			this.UpdateTitle(Resources.Configuration.Orientation);
		}

		private void AddTab(int titleResourceID)
		{
			ActionBar.Tab newTab = Activity.ActionBar.NewTab().SetText(titleResourceID);

			newTab.TabSelected += NewTab_TabSelected;

			Activity.ActionBar.AddTab(newTab);
		}

		private void NewTab_TabSelected(object sender, ActionBar.TabEventArgs e)
		{
			ActionBar.Tab tab = (ActionBar.Tab)sender;
			this.SelectTab(tab);
		}

		private void SelectTab(ActionBar.Tab tab)
		{
			// Position 0 maps to loop and 1 to saved; any other position falls through to the
			// cloud tab.
			this.currentTab = tab.Position;
			if (tab.Position == 0)
			{
				currentFragment = new Fragments.Adapters.VideoListLoopFragment();
				MainService.Instance.EventTrackingService.SetScreen(AppScreen.RecordingsTemp);
			}
			else if (tab.Position == 1)
			{
				currentFragment = new Fragments.Adapters.VideoListSavedFragment();
				MainService.Instance.EventTrackingService.SetScreen(AppScreen.RecordingsSaved);
			}
			else
			{
				currentFragment = new Fragments.Adapters.VideoListCloudFragment();
				MainService.Instance.EventTrackingService.SetScreen(AppScreen.RecordingsCloud);
			}

			// The child fragment manager nests the tab fragment inside this fragment's layout
			// instead of replacing the main content.
			ChildFragmentManager.BeginTransaction().Replace(Resource.Id.videoListViewPager, currentFragment)
				.Commit();

			if (this.myActionMode != null)
			{
				this.myActionMode.Finish();
			}
		}

		public override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);

			this.UpdateTitle(newConfig.Orientation);
		}

		private void UpdateTitle(Android.Content.Res.Orientation orientation)
		{
			if (orientation == (Android.Content.Res.Orientation.Portrait))
			{
				Activity.SetTitle(Resource.String.video_list_title);
			}
			else
			{
				// In landscape the title is blanked, presumably to leave action-bar room for the
				// tabs.
				Activity.Title = string.Empty;
			}
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			menu.Clear();
			inflater.Inflate(Resource.Menu.video_storage_menu, menu);

			base.OnCreateOptionsMenu(menu, inflater);
		}

		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			// False when the main service is not ready or has no cloud service, which hides the
			// cancel-upload item.
			bool isUploading = MainService.Ready && MainService.Instance.BlackboxCloudService != null ? MainService.Instance.BlackboxCloudService.IsUploading() : false;
			
			var action = menu.FindItem(Resource.Id.actionUploadCancel).SetVisible(isUploading);

			base.OnPrepareOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if(item.ItemId == Resource.Id.actionDelete)
			{
				// Flags per tab mirror those each tab fragment passes in its own Update: 0 loop, 1
				// saved, 2 cloud.
				if (currentTab != -1)
				{
					A.MultiChoiceActionListener.MenuActions actions = A.MultiChoiceActionListener.MenuActions.None;

					if (currentTab == 0)
					{
						// loop
						actions = A.MultiChoiceActionListener.MenuActions.Action4 | A.MultiChoiceActionListener.MenuActions.Action1;
					}
					else if (currentTab == 1)
					{
						// saved
						actions = A.MultiChoiceActionListener.MenuActions.Action4 | A.MultiChoiceActionListener.MenuActions.Action3;
					}
					else if (currentTab == 2)
					{
						// cloud
						actions = A.MultiChoiceActionListener.MenuActions.Action2 | A.MultiChoiceActionListener.MenuActions.Action5;
					}

					// Runs over the current tab fragment's adapter, which is null if that tab's
					// Update found no recorder.
					this.myActionMode = Activity.StartActionMode(new A.MultiChoiceActionListener(this.currentFragment.AdapterData, actions));
				}
			}
			else if (item.ItemId == Resource.Id.actionUploadCancel)
			{
				// cancel upload
				if (MainService.Ready)
				{
					if (MainService.Instance.BlackboxCloudService != null)
					{
						// The upload is cancelled before the confirmation toast is shown.
						MainService.Instance.BlackboxCloudService.CancelUpload();
						MainService.Instance.ShowToast(Resource.String.video_list_cancel_upload_toast,
							ToastLength.Short);
					}
				}
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
