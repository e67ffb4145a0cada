/*
 * Supplies a WebView as this fragment's entire content, either one handed to the constructor or,
 * if none was given, a new one created from the inflater's context.
 */
using Android.OS;
using Android.Views;
using Android.Webkit;

namespace SpeedcamApp.Fragments
{
    public class HtmlPromoFragment : BaseFragment
    {
        string vid_filename;

        WebView promoWebview;

        public HtmlPromoFragment()
        {
        }

        /// <summary>
        /// Lets the caller pass in an existing WebView, so its state is kept instead of starting
        /// from a blank view.
        /// </summary>
        public HtmlPromoFragment(WebView promoWebView)
        {
            this.promoWebview = promoWebView;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Covers the parameterless constructor, which leaves the field null.
            if (promoWebview == null)
                promoWebview = new WebView(inflater.Context);
            // The web view fills its container both ways.
            promoWebview.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            return promoWebview;
        }
    }
}
