/*
 * Builds one page of the feature teaser. The chosen screen value is stored in the fragment
 * arguments so that the page can be rebuilt after Android recreates the fragment. When the view is
 * inflated, a switch maps that value to a title, a description and either a background or a phone
 * image, and applies whichever resources were set.
 */
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Content.Res;
using Android.Graphics;
using SpeedcamApp.Activities;
using SpeedcamApp.Fragments;
using AndroidServices;
using Android.Util;
using Java.Lang;
using EventHub;
using Model;

namespace SpeedcamApp.AndroidComponents.Teaser
{
	public class TeaserFragment : BaseFragment
	{
		/// <summary>
		/// Defaults to HUD, but OnCreateView replaces it with the value from the arguments whenever
		/// one is present.
		/// </summary>
		TeaserScreenEnum screen;

		/// <summary>
		/// Parameterless constructor needed when Android recreates the fragment; the screen is
		/// then restored from the fragment arguments, defaulting to the HUD page.
		/// </summary>
		public TeaserFragment()
		{
			screen = TeaserScreenEnum.HUD;
		}

		/// <summary>
		/// Writing the screen into the arguments lets a fragment recreated through the
		/// parameterless constructor show the same page.
		/// </summary>
		public TeaserFragment(TeaserScreenEnum screen)
		{			
			this.screen = screen;
			Bundle args = new Bundle();
			args.PutInt("TeaserScreen", (int)screen);
			Arguments = args;
		}

		public TeaserScreenEnum TeaserScreen
		{
			get { return screen; }
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View layout = base.OnCreateView(inflater, container, savedInstanceState);

			View view = inflater.Inflate(Resource.Layout.TeaserFragment, null, false);

			int backgroundResId = 0;
			int descriptionResId = 0;
			int titleResId = 0;
			int imagephoneResId = 0;

			// The arguments take priority over the field, so the screen survives fragment
			// recreation.
			if (Arguments != null && Arguments.ContainsKey("TeaserScreen"))
			{
				screen = (TeaserScreenEnum)Arguments.GetInt("TeaserScreen");
			}

			// The HUD page sets only a phone image and no background, while the other pages set
			// only a background. Any screen value not listed leaves all four ids at zero.
			switch (screen)
			{
				case TeaserScreenEnum.HUD:
					titleResId = Resource.String.TourTitleHud;
					descriptionResId = Resource.String.TourDescHud;
					imagephoneResId = Resource.Drawable.TeaserPhoneHud;
					break;
				case TeaserScreenEnum.Blackbox:
					titleResId = Resource.String.TourTitleBlackbox;
					descriptionResId = Resource.String.TourDescBlackbox;
					backgroundResId = Resource.Drawable.TeaserBgBlackbox;
					break;
				case TeaserScreenEnum.Speedlimits:
					titleResId = Resource.String.TourTitleSpeedLimit;
					descriptionResId = Resource.String.TourDescSpeedLimit;
					backgroundResId = Resource.Drawable.TeaserBgSpeedLimits;
					break;
				case TeaserScreenEnum.SpeedCameras:
					titleResId = Resource.String.TourTitleSpeedCameras;
					descriptionResId = Resource.String.TourDescSpeedCameras;
					backgroundResId = Resource.Drawable.TeaserBgSpeedCameras;
					break;
				case TeaserScreenEnum.Overlay:
					titleResId = Resource.String.TourTitleOverlay;
					descriptionResId = Resource.String.TourDescOverlay;
					backgroundResId = Resource.Drawable.TeaserBgOverlay;
					break;
				case TeaserScreenEnum.TTS:
					titleResId = Resource.String.TourTitleTTS;
					descriptionResId = Resource.String.TourDescTTS;
					backgroundResId = Resource.Drawable.TeaserBgTTS;
					break;
			}

			// Each wrapper is disposed once its view is set up. The native view stays in the
			// inflated layout.
			using (ImageView background = view.FindViewById<ImageView>(Resource.Id.TourBackground))
			{
				// Zero means this page has no such resource, so the view keeps its layout default.
				if (backgroundResId != 0)
				{
					background.SetImageResource(backgroundResId);
				}
			}

			using (TextView imagephoneTextView = view.FindViewById<TextView>(Resource.Id.TourImagePhoneTextView))
			{
				if (descriptionResId != 0)
				{
					// The description uses the light typeface in normal style, and the title below
					// uses it in bold.
					imagephoneTextView.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Normal);
					imagephoneTextView.Text = Resources.GetText(descriptionResId);
				}
			}

			using (TextView titleTextView = view.FindViewById<TextView>(Resource.Id.TourTitleTextView))
			{
				if (titleResId != 0)
				{
					titleTextView.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
					titleTextView.Text = Resources.GetText(titleResId);
				}
			}

			using (ImageView imagePhoneImageView = view.FindViewById<ImageView>(Resource.Id.TourImagePhoneImageView))
			{
				if (imagephoneResId != 0)
				{
					imagePhoneImageView.SetImageResource(imagephoneResId);
				}
			}

			return view;
		}    
	}
}
