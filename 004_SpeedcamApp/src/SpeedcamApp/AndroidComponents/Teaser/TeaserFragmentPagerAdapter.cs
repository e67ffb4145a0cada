/*
 * Feeds the teaser pager with six pages. The requested first screen comes first, followed by the
 * remaining enum values in the order GetValues returns them. Fragments are created lazily and
 * cached per position.
 */
using Android.Support.V13.App;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace SpeedcamApp.AndroidComponents.Teaser
{
	public class TeaserFragmentPagerAdapter : FragmentStatePagerAdapter
	{
		private readonly static int PAGE_COUNT = 6;

		TeaserFragment[] fragments;
		List<TeaserScreenEnum> screens = new List<TeaserScreenEnum>(PAGE_COUNT);
		public TeaserFragmentPagerAdapter(FragmentManager fm, TeaserScreenEnum firstScreen) : base(fm)
		{
			this.fragments = new TeaserFragment[PAGE_COUNT];
			screens.Add(firstScreen);
			// With Blackbox as the first screen, HUD becomes the next page and the other values
			// follow, each of them appearing once.
			foreach (TeaserScreenEnum screen in System.Enum.GetValues(typeof(TeaserScreenEnum)).Cast<TeaserScreenEnum>())
			{
				if (screen != firstScreen)
				{
					screens.Add(screen);
				}
			}
		}
			
		public override Fragment GetItem(int position)
		{
			// A fragment is created once per position and reused on later requests.
			if (fragments[position] == null)
			{
				fragments[position] = new TeaserFragment(screens[position]);
			}

			return fragments[position];
		}

		//Overrided because on destroy layout thrown, when user rotate device
		public override IParcelable SaveState()
		{
			try
			{
				// If the base class throws IllegalStateException, null is returned, so no pager
				// state is saved.
				return base.SaveState();
			}
			catch (IllegalStateException)
			{
				return null;
			}
		}

		public override int Count
		{
			get
			{
				return PAGE_COUNT;
			}
		}
	}
}
