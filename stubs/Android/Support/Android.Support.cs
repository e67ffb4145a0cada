// Stand-in for the Android support libraries (Xamarin.Android.Support.v4 and v13): Android.Support.V4.View
// (ViewPager, PagerAdapter), Android.Support.V4.Widget (DrawerLayout), Android.Support.V13.App
// (FragmentPagerAdapter, FragmentStatePagerAdapter), and Android.Support.V4.App and .Content, which the
// code only names. Nothing is drawn and nobody swipes: the pager shows
// its current page, which its adapter puts in it, and moves when the code asks.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }

		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			throw new Java.Lang.UnsupportedOperationException("This adapter does not override InstantiateItem");
		}

		public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			DestroyItem((Android.Views.View)container, position, @object);
		}

		public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
		{
			throw new Java.Lang.UnsupportedOperationException("This adapter does not override DestroyItem");
		}

		public virtual IParcelable SaveState()
		{
			return null;
		}
	}

	/// <summary>
	/// Keeps its adapter and current page. With an adapter, its current page is instantiated (the
	/// adapter adds it to the pager); SetCurrentItem moves at once and raises PageSelected and
	/// PageScrolled.
	/// </summary>
	public class ViewPager : ViewGroup
	{
		private readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
		private PagerAdapter adapter;

		public ViewPager(Context context) : base(context)
		{
		}

		public event EventHandler<PageSelectedEventArgs> PageSelected;
		public event EventHandler<PageScrolledEventArgs> PageScrolled;
		public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

		/// <summary>Setting it moves at once, as SetCurrentItem(item, true) does.</summary>
		public int CurrentItem
		{
			get { return currentItem; }
			set { SetCurrentItem(value, true); }
		}

		private int currentItem;

		public PagerAdapter Adapter
		{
			get { return adapter; }
			set
			{
				foreach (var page in pages)
					adapter?.DestroyItem(this, page.Key, page.Value);
				pages.Clear();
				adapter = value;
				currentItem = 0;
				Populate();
			}
		}

		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (adapter == null || adapter.Count == 0)
				return;
			item = Math.Max(0, Math.Min(adapter.Count - 1, item));
			bool changed = item != CurrentItem;
			currentItem = item;
			Populate();
			if (changed)
				PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
			PageScrolled?.Invoke(this, new PageScrolledEventArgs(item, 0, 0));
			PageScrollStateChanged?.Invoke(this, new PageScrollStateChangedEventArgs(0));
		}

		private void Populate()
		{
			if (adapter == null || CurrentItem >= adapter.Count || pages.ContainsKey(CurrentItem))
				return;
			pages[CurrentItem] = adapter.InstantiateItem(this, CurrentItem);
		}

		public interface IPageTransformer : IJavaObject
		{
			void TransformPage(Android.Views.View page, float position);
		}

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; }
		}

		public class PageScrolledEventArgs : EventArgs
		{
			public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels)
			{
				Position = position;
				PositionOffset = positionOffset;
			}

			public int Position { get; }
			public float PositionOffset { get; }
		}

		public class PageScrollStateChangedEventArgs : EventArgs
		{
			public PageScrollStateChangedEventArgs(int state)
			{
				State = state;
			}

			public int State { get; }
		}
	}
}

namespace Android.Support.V4.App
{
	/// <summary>Only its namespace is named by the code.</summary>
	public static class ActivityCompat
	{
	}
}

namespace Android.Support.V4.Content
{
	/// <summary>Only its namespace is named by the code.</summary>
	public static class ContextCompat
	{
	}
}

namespace Android.Support.V4.Widget
{
	/// <summary>Its drawers open and close at once when the code asks, and the listener is told.</summary>
	public class DrawerLayout : ViewGroup
	{
		public const int LockModeLockedClosed = 1;
		public const int StateIdle = 0;

		private readonly HashSet<Android.Views.View> open = new HashSet<Android.Views.View>();
		private IDrawerListener listener;

		public DrawerLayout(Context context) : base(context)
		{
		}

		public void SetDrawerLockMode(int lockMode)
		{
		}

		public void SetDrawerListener(IDrawerListener listener)
		{
			this.listener = listener;
		}

		public bool IsDrawerOpen(Android.Views.View drawer)
		{
			return open.Contains(drawer);
		}

		public void OpenDrawer(Android.Views.View drawerView)
		{
			if (!open.Add(drawerView))
				return;
			listener?.OnDrawerSlide(drawerView, 1);
			listener?.OnDrawerOpened(drawerView);
			listener?.OnDrawerStateChanged(StateIdle);
		}

		public void CloseDrawers()
		{
			var closing = new List<Android.Views.View>(open);
			open.Clear();
			foreach (var drawer in closing)
			{
				listener?.OnDrawerSlide(drawer, 0);
				listener?.OnDrawerClosed(drawer);
			}
			if (closing.Count > 0)
				listener?.OnDrawerStateChanged(StateIdle);
		}

		public interface IDrawerListener : IJavaObject
		{
			void OnDrawerClosed(Android.Views.View drawerView);
			void OnDrawerOpened(Android.Views.View drawerView);
			void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);
			void OnDrawerStateChanged(int newState);
		}
	}
}

namespace Android.Support.V13.App
{
	/// <summary>Pages are fragments, added to the pager's id with the tag "{pager id}:{position}" and kept.</summary>
	public abstract class FragmentPagerAdapter : PagerAdapter
	{
		private readonly FragmentManager fragmentManager;

		protected FragmentPagerAdapter(FragmentManager fm)
		{
			fragmentManager = fm;
		}

		public abstract Fragment GetItem(int position);

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var tag = container.Id + ":" + position;
			var fragment = fragmentManager.FindFragmentByTag(tag);
			if (fragment == null)
			{
				fragment = GetItem(position);
				fragmentManager.BeginTransaction().Add(container.Id, fragment, tag).Commit();
			}
			return fragment;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			fragmentManager.BeginTransaction().Remove((Fragment)@object).Commit();
		}
	}

	/// <summary>Pages are fragments, added to the pager's id and removed when destroyed.</summary>
	public abstract class FragmentStatePagerAdapter : PagerAdapter
	{
		private readonly FragmentManager fragmentManager;
		private readonly Dictionary<int, Fragment> fragments = new Dictionary<int, Fragment>();

		protected FragmentStatePagerAdapter(FragmentManager fm)
		{
			fragmentManager = fm;
		}

		public abstract Fragment GetItem(int position);

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			if (fragments.TryGetValue(position, out var fragment))
				return fragment;
			fragment = GetItem(position);
			fragments[position] = fragment;
			fragmentManager.BeginTransaction().Add(container.Id, fragment, null).Commit();
			return fragment;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			fragments.Remove(position);
			fragmentManager.BeginTransaction().Remove((Fragment)@object).Commit();
		}

		/// <summary>The positions of the pages it holds.</summary>
		public override IParcelable SaveState()
		{
			var state = new Bundle();
			foreach (var position in fragments.Keys)
				state.PutInt("f" + position, position);
			return state;
		}
	}
}
