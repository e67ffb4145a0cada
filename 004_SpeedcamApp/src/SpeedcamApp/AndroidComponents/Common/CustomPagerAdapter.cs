/*
 * Supplies the four dashboard fragments to a ViewPager and tells each one whether it is on screen.
 * GetItem creates fragments lazily and caches them in a fixed array. Pager events feed HandlePage,
 * which calls OnShown or OnHidden only on fragments already cached. DestroyItem and
 * InstantiateItem hide and show pages through fragment transactions instead of removing them, so a
 * fragment that leaves the pager's window is hidden and shown again rather than removed.
 */
using Android.App;
using Android.Support.V13.App;
using SpeedcamApp.AndroidComponents.Dashboards;
using System;
using Android.Support.V4.View;
using System.Linq;
using Java.Lang;
using Android.Views;

namespace SpeedcamApp.AndroidComponents.Common
{
	class CustomPagerAdapter : FragmentPagerAdapter
	{
		public CustomPagerAdapter(FragmentManager fm, ViewPager pager)
		   : base(fm)
		{
			// With a null pager no events are wired, so fragments are still served but never get
			// OnShown or OnHidden from this adapter.
			if (pager != null)
			{
				pager.PageScrollStateChanged += Pager_PageScrollStateChanged;
				pager.PageSelected += Pager_PageSelected;
				pager.PageScrolled += Pager_PageScrolled;
			}

			fragments = new DashboardFragment[TOTAL_PAGES];
		}

		private void Pager_PageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
		{
			// While dragging, both the current page and the neighbour coming into view are marked
			// shown; for example Position 1 with offset 0.4 shows pages 1 and 2.
			HandlePage(e.Position, true);
			if (e.PositionOffset > 0)
			{
				HandlePage(e.Position + 1, true);
			}
			else if (e.PositionOffset < 0)
			{
				HandlePage(e.Position - 1, true);
			}
		}

		private void Pager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
		{
			HandlePage(e.Position, true);
		}

		private void Pager_PageScrollStateChanged(object sender, ViewPager.PageScrollStateChangedEventArgs e)
		{
			// State 0 is the idle state: once scrolling settles, every page except the current
			// item gets OnHidden and the current item gets OnShown.
			if (e.State == 0)
			{
				var p = ((ViewPager)sender).CurrentItem;
				for (int i = 0; i < TOTAL_PAGES; i++)
				{
					HandlePage(i, i == p);
				}
				if (fragments[p] != null)
				{
					fragments[p].OnShown();
				}
			}
		}

		private void HandlePage(int p, bool shouldLoad)
		{
			// Pages that GetItem has not created yet are skipped, as are indices past the array.
			if (p < TOTAL_PAGES && p < fragments.Count() && fragments[p] != null)
			{
				if (shouldLoad)
				{
					fragments[p].OnShown();
				}
				else
				{
					fragments[p].OnHidden();
				}
			}
		}

		const int TOTAL_PAGES = 4;

		readonly DashboardFragment[] fragments;

		public override Fragment GetItem(int position)
		{
			// Later calls return the cached fragment, so each position keeps one instance for the
			// adapter's lifetime.
			if (fragments[position] != null)
				return fragments[position];

			switch (position)
			{
				case 0:
					// The type's static Instance is reused when it is set, so a fragment built
					// earlier is put back in the pager instead of being duplicated.
					fragments[position] = HudFragment.Instance == null ? new HudFragment() : HudFragment.Instance;
					break;
				case 1:
					fragments[position] = BlackBoxFragment.Instance == null ? new BlackBoxFragment() : BlackBoxFragment.Instance;
					break;
				case 2:
					fragments[position] = RadarDashboard.Instance == null ? new RadarDashboard() : RadarDashboard.Instance;
					break;
				case 3:
					fragments[position] = MapFragment.Instance == null ? new MapFragment() : MapFragment.Instance;
					break;
			}

			return fragments[position];
		}

		public override int Count => TOTAL_PAGES;

		public override void DestroyItem(View container, int position, Java.Lang.Object @object)
		{
			var fr = fragments[position];
			if (fr == null) return;

			// The fragment is hidden rather than removed and the base method is not called, so it
			// stays attached to its FragmentManager with its view intact.
			var ft = fr.FragmentManager.BeginTransaction();
			ft.Hide(fr);
			ft.Commit();
		}
		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			var fr = fragments[position];
			if (fr == null) return;

			var ft = fr.FragmentManager.BeginTransaction();
			ft.Hide(fr);
			ft.Commit();
		}

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var fr = fragments[position];
			if (fr != null)
			{
				if (fr.Tag != null)
				{
					// Shows a fragment that DestroyItem hid before the base adapter attaches it
					// again.
					var f = fr.FragmentManager.FindFragmentByTag(fr.Tag);
					if (f != null)
					{
						var ft = fr.FragmentManager.BeginTransaction();
						ft.Show(f);
						ft.Commit();
					}
				}
			}
			return base.InstantiateItem(container, position);
		}
	}
}
