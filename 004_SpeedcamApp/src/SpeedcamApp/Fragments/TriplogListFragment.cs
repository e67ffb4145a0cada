/*
 * Lists the trip logs of the main service's TriplogService in a multi-select ListView. On every
 * resume, and whenever the activity raises OnTriplogsUpdate, it rebuilds the TripLogAdapter from a
 * fresh copy of the logs. OnTriplogUpdate only refreshes one log inside the current adapter.
 * Handlers are attached in OnResume and detached in OnPause. A one-slot semaphore lets only one
 * rebuild run at a time. A click either toggles a log's selection or opens TriplogDetailFragment
 * for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using CommonServices;
using Model;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents;
using SpeedcamApp.Fragments.Adapters;

namespace SpeedcamApp.Fragments
{
	public class TriplogListFragment : BaseFragment
	{
		public const string FragmentTag = "TRIPLOG_LIST_FRAGMENT";

		/// <summary>
		/// The latest copy of the logs, replaced as a whole on each rebuild and also handed to the
		/// adapter.
		/// </summary>
		private IList<TripLog> Triplogs;
		/// <summary>
		/// The log the service currently writes to. It is passed to the adapter and the detail
		/// fragment, and a clicked ID is compared against it to pick the tracked screen.
		/// </summary>
		private int CurrentTripLogID;
		/// <summary>
		/// An initial count of 1 makes this a mutex around the rebuilds in OnResume and
		/// OnTriplogsUpdateUI.
		/// </summary>
		private SemaphoreSlim Semaphore = new SemaphoreSlim(1);
		private MainService.TripLogAdapter Adapter;

		public TriplogListFragment()
			: base()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			this.SetHasOptionsMenu(true);
		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.triplog_list_fragment_layout, null);
		}

		public override void OnResume()
		{
			base.OnResume();

			MainActivity mainActivity = this.Activity as MainActivity;

			if (mainActivity != null)
			{
				// Removed again in OnPause. Delegates compare by target and method, so the -=
				// there removes these even when a new delegate is built.
				mainActivity.OnTriplogUpdate += new OnTriplogUpdateHandler(TriplogService_OnTriplogUpdate);
				mainActivity.OnTriplogsUpdate += new OnTriplogsUpdateHandler(TriplogService_OnTriplogsUpdate);
			}

			Activity.SetTitle(Resource.String.triplog_list_title);
			Activity.ActionBar.Show();
			Activity.ActionBar.SetDisplayHomeAsUpEnabled(true);

			using (ListView triplogIDList = Activity.FindViewById<ListView>(Resource.Id.triplog_list_view))
			{
				if (SpeedcamApp.AndroidComponents.MainService.Ready)
				{
					// Wait blocks the calling thread until the other rebuild releases; finally
					// guarantees the release even when the rebuild throws.
					Semaphore.Wait();
					try
					{
						// ToList takes a copy, so later changes in the service do not alter this
						// list until the next rebuild.
						List<TripLog> triplogs = MainService.Instance.TriplogService.GetLogs().ToList();

						if (Triplogs != null && triplogs.Count() == Triplogs.Count)
						{
							int curtriplogID = MainService.Instance.TriplogService.CurrentLogID;
						}

						Triplogs = triplogs;
						CurrentTripLogID = MainService.Instance.TriplogService.CurrentLogID;
						Adapter = new MainService.TripLogAdapter((BaseActivity)Activity, Triplogs, CurrentTripLogID, ((BaseActivity)Activity).UserSettingsManager.UnitSystem, MainService.Instance.TriplogService);
						triplogIDList.ChoiceMode = ChoiceMode.MultipleModal;
						triplogIDList.SetMultiChoiceModeListener(new A.TripLogMultiChoiceListener(Adapter));
						triplogIDList.Adapter = Adapter;
						// Added on each resume and removed in OnPause, so at most one copy of the
						// handler stays attached.
						triplogIDList.ItemClick += triplogIDList_ItemClick;

						ShowEmptyView(Triplogs.Count == 0);
						

					}
					finally
					{
						Semaphore.Release();
					}
				}
			}
		}

		public override void OnPause()
		{
			base.OnPause();

			MainActivity mainActivity = this.Activity as MainActivity;

			if (mainActivity != null)
			{
				mainActivity.OnTriplogUpdate -= TriplogService_OnTriplogUpdate;
				mainActivity.OnTriplogsUpdate -= new OnTriplogsUpdateHandler(TriplogService_OnTriplogsUpdate);
			}

			using (ListView triplogIDList = Activity.FindViewById<ListView>(Resource.Id.triplog_list_view))
			{
				triplogIDList.ItemClick -= triplogIDList_ItemClick;
			}
		}



		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			// The menu is cleared first so items from another fragment do not stay beside the
			// trip-log menu.
			menu.Clear();
			inflater.Inflate(Resource.Menu.triplog_list_menu, menu);

			base.OnCreateOptionsMenu(menu, inflater);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				// This ID represents the Home or Up button.
				Activity.OnBackPressed();
				return true;
			}
			else if (item.ItemId == Resource.Id.triplog_selection)
			{
				using (ListView triplogIDList = Activity.FindViewById<ListView>(Resource.Id.triplog_list_view))
				{
					// Starts an action mode over the list's current adapter; the returned mode is
					// not kept, and the item then falls through to the base handler.
					Android.Views.ActionMode actionMode = Activity.StartActionMode(new A.TripLogMultiChoiceListener((triplogIDList.Adapter as MainService.TripLogAdapter)));
				}
			}

			return base.OnOptionsItemSelected(item);
		}

		

		private void TriplogService_OnTriplogUpdate(int triplogID)
		{
			// The list view is touched only on the UI thread; a single log is refreshed in the
			// adapter instead of rebuilding it.
			Activity.RunOnUiThread(() =>
			{
				using (ListView triplogIDList = Activity.FindViewById<ListView>(Resource.Id.triplog_list_view))
				{
					MainService.TripLogAdapter adapter = triplogIDList.Adapter as MainService.TripLogAdapter;

					if (adapter != null)
					{
						adapter.UpdateTriplog(triplogID);
					}
				}
			});

			
		}

		private void TriplogService_OnTriplogsUpdate()
		{
			// Without a view there is nothing to refresh; otherwise the full rebuild is queued on
			// the view's message queue.
			if (this.View == null)
			{
				return;
			}

			this.View.Post(OnTriplogsUpdateUI);
		}

		private void triplogIDList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			using (ListView triplogIDList = Activity.FindViewById<ListView>(Resource.Id.triplog_list_view))
			{
				MainService.TripLogAdapter adapter = triplogIDList.Adapter as MainService.TripLogAdapter;

				if (adapter.InSelectMode)
				{
					// In select mode a click flips the log's Selected flag and redraws instead of
					// navigating.
					TripLog selectedTriplog = adapter.GetItem(e.Position);
					selectedTriplog.Selected = !selectedTriplog.Selected;
					adapter.NotifyDataSetChanged();
				}
				else
				{
					Bundle args = new Bundle();
					// The row ID from the adapter is passed as the trip log ID, and the current ID
					// lets the detail screen tell if the log is still recording.
					args.PutLong(ArgNames.TRIPLOG_ID, e.Id);
					args.PutInt(ArgNames.CURRENT_TRIPLOG_ID, this.CurrentTripLogID);

					Android.App.Fragment newFragment = new TriplogDetailFragment();
					newFragment.Arguments = args;

					Android.App.FragmentTransaction transaction = FragmentManager.BeginTransaction();
					transaction.Replace(Resource.Id.contentMain, newFragment);
					transaction.AddToBackStack(null);
					transaction.Commit();

					if (e.Id == CurrentTripLogID)
					{
						MainService.Instance.EventTrackingService.SetScreen(AppScreen.TriplogDetailCurrent);
					}
					else
					{
						MainService.Instance.EventTrackingService.SetScreen(AppScreen.TriplogDetail);
					}
				}
			}
		}

		private void ShowEmptyView(bool show)
		{
			using (LinearLayout triplogListEmpty = Activity.FindViewById<LinearLayout>(Resource.Id.triplog_list_empty))
			{
				if (triplogListEmpty != null)
				{
					// Invisible rather than Gone, so the empty view keeps its layout space when
					// hidden.
					triplogListEmpty.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
				}
			}

			using (TextView noTriplogsText = Activity.FindViewById<TextView>(Resource.Id.triplog_list_empty_text))
			{
				if (noTriplogsText != null)
				{
					noTriplogsText.Text = Resources.GetText(Resource.String.txt_no_triplogs);
				}
			}
		}

		/// <summary>
		/// Does the same rebuild as OnResume, and also calls NotifyDataSetChanged. It returns
		/// without changes when the main service is not ready.
		/// </summary>
		private void OnTriplogsUpdateUI()
		{
			if (!MainService.Ready)
			{
				return;
			}

			using (ListView triplogIDList = this.View.FindViewById<ListView>(Resource.Id.triplog_list_view))
			{
				Semaphore.Wait();
				try
				{
					this.Triplogs = MainService.Instance.TriplogService.GetLogs().ToList();
					this.CurrentTripLogID = MainService.Instance.TriplogService.CurrentLogID;

					this.Adapter = new MainService.TripLogAdapter((BaseActivity)this.Activity, this.Triplogs, this.CurrentTripLogID, ((BaseActivity)this.Activity).UserSettingsManager.UnitSystem, MainService.Instance.TriplogService);

					triplogIDList.SetMultiChoiceModeListener(new A.TripLogMultiChoiceListener(Adapter));

					triplogIDList.Adapter = this.Adapter;
					this.Adapter.NotifyDataSetChanged();

					ShowEmptyView(Triplogs.Count == 0);
				}
				finally
				{
					Semaphore.Release();
				}
			}
		}
	}
}
