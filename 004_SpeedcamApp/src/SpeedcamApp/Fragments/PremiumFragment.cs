/*
 * Drives the premium upsell screen: a swipeable pager of teaser pages with a page indicator, plus
 * three panels that show the current premium state or offer purchase buttons. Paging reports the
 * matching app screen to event tracking. Each resume subscribes to the in-app purchase manager's
 * events, hides the action bar and runs CheckPremiumStatus. CheckPremiumStatus checks the network,
 * queries premium and trial state under a shared semaphore, and then shows either the active
 * status or priced buy buttons. Purchase callbacks redraw the same panels, and OnPause removes the
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.Graphics;
using Android.Support.V4.View;
using Android.OS;
using Android.Views;
using Android.Widget;

using SpeedcamApp.AndroidComponents;
using SpeedcamApp.AndroidComponents.Teaser;
using SpeedcamApp.Activities;
using Contracts;
using Xamarin.InAppBilling;
using Utils;
using Model;
using Model.EventTracking;

namespace SpeedcamApp.Fragments
{
    public class PremiumFragment : BaseFragment
    {
        public const string FragmentTag = "PREMIUM_FRAGMENT";

        /// <summary>
        /// These status codes are compared with the value passed to the PurchaseError event, and
        /// they match Google Play billing response codes; any other value gets the generic NODATA
        /// message.
        /// </summary>
        private const int BillingResultServiceUnavailable = 2;
        private const int BillingResultBillingUnavailable = 3;
        private const int BillingResultError = 6;
        private const int BillingResultItemAlreadyOwned = 7;

        private MainActivity _activity;
        private ILoggingService _loggingService;

        /// <summary>
        /// The teaser page the pager starts on, handed to the adapter in OnCreateView.
        /// </summary>
        private TeaserScreenEnum _firstScreen;

        /// <summary>
        /// Kept as a field so PageSelectedEventHandler can map a page position back to its teaser
        /// fragment.
        /// </summary>
        private TeaserFragmentPagerAdapter _mAdapter;

        public PremiumFragment(TeaserScreenEnum fistScreen)
        {
            _firstScreen = fistScreen;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // The cast yields null when the host is not a MainActivity; later code dereferences
            // _activity, so this fragment is only usable inside MainActivity.
            _activity = Activity as MainActivity;
            _loggingService = MainService.Instance.LoggingService;
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                          Bundle savedInstanceState)
        {
            // Inflated with a null root, so the layout is not attached to container here; the
            // fragment manager attaches the returned view.
            var view = inflater.Inflate(Resource.Layout.FragmentPremium, null);

            _mAdapter = new TeaserFragmentPagerAdapter(_activity.FragmentManager, _firstScreen);
            
            var viewPager = view.FindViewById<ViewPager>(Resource.Id.fragment_premium_viewgager);

            viewPager.Adapter = _mAdapter;
            viewPager.PageSelected += PageSelectedEventHandler;

            var indicator = view.FindViewById<CirclePageIndicator>(Resource.Id.fragment_premium_pagerindicator);
            // Binding the indicator to the pager lets it follow the pager's page count and current
            // position.
            indicator.SetViewPager(viewPager);

            return view;
        }

        private void PageSelectedEventHandler(object sender, ViewPager.PageSelectedEventArgs args)
        {
            // GetItem returns the fragment for that position; anything that is not a
            // TeaserFragment is skipped and no screen is reported.
            var fragment = _mAdapter.GetItem(args.Position) as TeaserFragment;
            if (fragment != null)
            {
                // The default covers HUD and any teaser value not listed below. For example,
                // swiping to the Blackbox page reports PremiumBlackbox.
                AppScreen appScreen = AppScreen.PremiumUpsellActivity;
                switch (fragment.TeaserScreen)
                {
                    case TeaserScreenEnum.Blackbox:
                        appScreen = AppScreen.PremiumBlackbox;
                        break;
                    case TeaserScreenEnum.HUD:
                        appScreen = AppScreen.PremiumUpsellActivity;
                        break;
                    case TeaserScreenEnum.Overlay:
                        appScreen = AppScreen.PremiumOverlay;
                        break;
                    case TeaserScreenEnum.SpeedCameras:
                        appScreen = AppScreen.PremiumSpeedcams;
                        break;
                    case TeaserScreenEnum.Speedlimits:
                        appScreen = AppScreen.PremiumSpeedlimits;
                        break;
                    case TeaserScreenEnum.TTS:
                        appScreen = AppScreen.PremiumTTS;
                        break;
                }

                MainService.Instance.EventTrackingService.SetScreen(appScreen);
            }
        }


        public override void OnResume()
        {
            base.OnResume();

            if (_activity != null)
            {
                if (_activity.ActionBar != null)
                    _activity.ActionBar.Hide();
            }
            
            // Subscribed here and removed in OnPause, so the handlers are only attached while the
            // fragment is resumed, and each resume adds exactly one pair.
            _activity.InAppPurchaseManager.ProductPurchased += HandleProductPurchased;
            _activity.InAppPurchaseManager.PurchaseError += HandleOnPurchaseFinishedEvent;

            // Fonts are applied before the status check so that the text panels are styled when
            // their messages appear.
            ReloadFonts();
            CheckPremiumStatus();
        }

        public override void OnPause()
        {
            _activity.InAppPurchaseManager.ProductPurchased -= HandleProductPurchased;
            _activity.InAppPurchaseManager.PurchaseError -= HandleOnPurchaseFinishedEvent;

            base.OnPause();
        }

        /// <summary>
        /// Moves the screen through states: loading, then one of no internet, no products, active
        /// premium, or buy buttons. The status panel holds the loading text, the button panel holds
        /// the result message, and the next-level panel holds the two buy buttons.
        /// </summary>
        private async void CheckPremiumStatus()
        {
            // Set text and status
            SetMessageAndStatus(Resource.Id.fragment_premium_loading_textpanel, Resource.String.ABTEST_OVERLAY_PREMIUM_TEASER_LOADING);
            // Starting state: only the status panel with the loading text is visible.
            SetNextLevelVisibility(ViewStates.Gone);
            SetStatusPanelVisibility(ViewStates.Visible);
            SetButtonPanelVisiblity(ViewStates.Gone);

            // Without internet, the message panel shows the text in red and the method stops
            // before any billing query.
            if (!MainService.Instance.NetworkService.HasInternetAccess())
            {
                // No internet case
                SetButtonPanelVisiblity(ViewStates.Visible);
                SetNoInternetConnection(Resource.String.ABTEST_OVERLAY_PREMIUM_NO_INTERNET);
                SetStatusPanelVisibility(ViewStates.Gone);
                return;
            }

            SetProcessingMessage(Resource.String.ABTEST_OVERLAY_PREMIUM_TEASER_LOADING);

            // Save status request
            await EasyPurchase.PurchaseProcessingSemaphore.WaitAsync();
            var purchasePremiumState = await _activity.InAppPurchaseManager.IsPremiumAsync();
            var restoreSubscriptionState = await _activity.InAppPurchaseManager.IsTrialActiveAsync();
            EasyPurchase.PurchaseProcessingSemaphore.Release();

            LogHelper.Debug("Premium status: isPremiumBought=" + purchasePremiumState + " isSubscriptionAlive=" + restoreSubscriptionState);

            // Premium subscription okay and valid
            if (purchasePremiumState && !restoreSubscriptionState)
            {

                // NODATA stays in place when the active product id matches none of the known ids,
                // and that case is logged as a warning. For example, SpeedCamSilver,
                // SpeedCamPremiumEdu and SpeedCamPremium all map to the subscription text.
                int currentStatusText = Resource.String.ABTEST_OVERLAY_PREMIUM_NODATA;
                string productId = await _activity.InAppPurchaseManager.GetActiveProductIdAsync();
                
                if (productId == EasyPurchase.SpeedCamPremiumPromotion)
                {
                    currentStatusText = Resource.String.ABTEST_OVERLAY_PREMIUM_ACTIVE;

                }
                else if (productId == EasyPurchase.SpeedCamSilver || productId == EasyPurchase.SpeedCamPremiumEdu ||
                   productId == EasyPurchase.SpeedCamPremium)
                {
                    currentStatusText = Resource.String.ABTEST_OVERLAY_PREMIUM_ACTIVE_SUBSCRIPTION;
                } 
                else if (productId == EasyPurchase.SpeedCamLifetime)
                {
                    currentStatusText = Resource.String.ABTEST_OVERLAY_PREMIUM_ACTIVE_LIFETIME;
                }
                else
                {
                    _loggingService.Warn("Premium product initiated which was not found - " + productId);
                }

                SetPremiumStatus(currentStatusText);

                // Set status message visible again
                SetButtonPanelVisiblity(ViewStates.Visible);
                SetStatusPanelVisibility(ViewStates.Gone);
            }
            else
            {
                // Reached when nothing is owned or a trial is active; the store's product list
                // supplies the prices for the buttons.
                List<Product> skuDetails = await _activity.InAppPurchaseManager.GetProductsAsync();

                if (skuDetails == null || skuDetails.Count == 0)
                {
                    // no product Ids
                    SetButtonPanelVisiblity(ViewStates.Visible);
                    // An empty or null list gets a billing-unavailable message if the manager
                    // reports no billing support, and NODATA otherwise.
                    if (_activity.InAppPurchaseManager.BillingNotSupported)
                        SetNoInternetConnection(Resource.String.ABTEST_OVERLAY_PREMIUM_BILLING_UNAVAILABLE);
                    else
                        SetNoInternetConnection(Resource.String.ABTEST_OVERLAY_PREMIUM_NODATA);
                    SetStatusPanelVisibility(ViewStates.Gone);
                    MainService.Instance.LoggingService.Warn("No product Ids received");
                    return;
                }

                // Set purchase click
                if (View != null)
                {
                    // Single throws unless exactly one product carries the lifetime id, and the
                    // same holds for the subscription id below, so the product list must contain
                    // each id once.
                    var premiumProduct = skuDetails.Single(sd => sd.ProductId == EasyPurchase.SpeedCamLifetime);
                    using (var upgradeButton = View.FindViewById<Button>(Resource.Id.fragment_premium_button_nextlevel_button))
                    {
                        // The label is the localized upgrade text, a colon and the store price,
                        // for example "<upgrade text>: <price>".
                        upgradeButton.Text = GetString(Resource.String.UPGRADE_TO_PREMIUM) + ": " + premiumProduct.Price;
                        upgradeButton.Click += (sender, args) =>
                        {
                           // Post queues the purchase on the UI thread after the click returns, so
                           // the tracking call below runs before BuyProduct does.
                           View.Post(() => _activity.InAppPurchaseManager.BuyProduct(premiumProduct));

                            if (_activity != null)
                                _activity.EventTrackingService.PremiumProductSelected(PremiumProductType.Lifetime);
                        };
                    }
                    var subscriptionProduct = skuDetails.Single(sd => sd.ProductId == EasyPurchase.SpeedCamPremium);
                    using (var subscriptionButton = View.FindViewById<Button>(Resource.Id.fragment_premium_button_subscribe_button))
                    {
                        subscriptionButton.Text = GetString(Resource.String.UPGRADE_TO_SUBSCRIPTION) + ": " + subscriptionProduct.Price;
                        subscriptionButton.Click += (sender, args) =>
                        {
                            // Same flow as the lifetime button, but it buys the subscription
                            // product and tracks it as Subscription.
                            bool e = View.Post(() => _activity.InAppPurchaseManager.BuyProduct(subscriptionProduct));

                            if (_activity != null)
                                _activity.EventTrackingService.PremiumProductSelected(PremiumProductType.Subscription);
                        };
                    }
                }

                // Final state for a non-premium user: buy buttons visible, while the loading and
                // message panels are hidden.
                SetNextLevelVisibility(ViewStates.Visible);
                SetStatusPanelVisibility(ViewStates.Gone);
                SetButtonPanelVisiblity(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Applies FontRobotoLight bold to both text panels and both buttons; it does nothing when
        /// there is no view yet.
        /// </summary>
        private void ReloadFonts()
        {
            if (View == null)
                return;

            // The using only disposes the managed wrapper returned by FindViewById; the view stays
            // in the layout with its new typeface.
            using (var messageTextView = View.FindViewById<TextView>(Resource.Id.status_textpanel))
            {
                messageTextView.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
            }
            using (var loadingTextView = View.FindViewById<TextView>(Resource.Id.fragment_premium_loading_textpanel))
            {
                loadingTextView.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
            }
            using (var subscriptionButton = View.FindViewById<Button>(Resource.Id.fragment_premium_button_subscribe_button))
            {
                subscriptionButton.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
            }
            using (var upgradeButton = View.FindViewById<Button>(Resource.Id.fragment_premium_button_nextlevel_button))
            {
                upgradeButton.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
            }
        }

        /// <summary>
        /// Shows an active-premium message with the status image visible. SetNoInternetConnection
        /// and SetProcessingMessage write the same text view and image, differing only in text
        /// colour and image visibility. Each of them strips the {#YELLOW##BOLD#} token from the
        /// resource string before display.
        /// </summary>
        private void SetPremiumStatus(int stringId)
        {
            if (View == null)
                return;

            using (var messageTextView = View.FindViewById<TextView>(Resource.Id.status_textpanel))
            using (var statusImageView = View.FindViewById<ImageView>(Resource.Id.status_statuspanel))
            {
                messageTextView.Text = base.Resources.GetString(stringId).Replace("{#YELLOW##BOLD#}", "");
                messageTextView.SetTextColor(Color.ParseColor("#e2b334"));
                statusImageView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Error variant: red text with the image invisible; Invisible keeps the image's layout
        /// space, unlike Gone.
        /// </summary>
        private void SetNoInternetConnection(int stringId)
        {
            if (View == null)
                return;

            using (var messageTextView = View.FindViewById<TextView>(Resource.Id.status_textpanel))
            using (var statusImageView = View.FindViewById<ImageView>(Resource.Id.status_statuspanel))
            {
                messageTextView.Text = base.Resources.GetString(stringId).Replace("{#YELLOW##BOLD#}", "");
                messageTextView.SetTextColor(Color.ParseColor("#FF0000"));
                statusImageView.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Neutral progress variant: white text with the image invisible.
        /// </summary>
        private void SetProcessingMessage(int stringId)
        {
            if (View == null)
                return;

            using (var messageTextView = View.FindViewById<TextView>(Resource.Id.status_textpanel))
            using (var statusImageView = View.FindViewById<ImageView>(Resource.Id.status_statuspanel))
            {
                messageTextView.Text = base.Resources.GetString(stringId).Replace("{#YELLOW##BOLD#}", "");
                messageTextView.SetTextColor(Color.ParseColor("#FFFFFF"));
                statusImageView.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Fills the resource string's composite-format placeholders ({0}, {1}, and so on) from
        /// args with String.Format before assigning it to the text view.
        /// </summary>
        private void SetMessageAndStatus(int messageId, int keyResourceId, params object[] args)
        {
            if (View == null)
                return;

            using (var textView = View.FindViewById<TextView>(messageId))
            {
                textView.Text = String.Format(base.Resources.GetString(keyResourceId), args);
            }
        }

        /// <summary>
        /// Overload that assigns the resource string unchanged, with no formatting pass.
        /// </summary>
        private void SetMessageAndStatus(int messageId, int keyResourceId)
        {
            if (View == null)
                return;

            using (var textView = View.FindViewById<TextView>(messageId))
            {
                textView.Text = base.Resources.GetString(keyResourceId);
            }
        }

        /// <summary>
        /// Toggles the panel that holds the loading text.
        /// </summary>
        private void SetStatusPanelVisibility(ViewStates state)
        {
            if (View == null)
                return;
            using (var statusPanel = View.FindViewById<LinearLayout>(Resource.Id.fragment_premium_status_panel))
            {
                statusPanel.Visibility = state;
            }
        }

        /// <summary>
        /// Written as an explicit try/finally rather than a using block, but it has the same
        /// effect: the wrapper is disposed after the visibility is set.
        /// </summary>
        private void SetButtonPanelVisiblity(ViewStates state)
        {
            if (View == null)
                return;
            var buttonPanel = View.FindViewById<LinearLayout>(Resource.Id.status_button_panel);
            try
            {
                buttonPanel.Visibility = state;
            }
            finally
            {
                if (buttonPanel != null)
                    buttonPanel.Dispose();
            }
        }

        /// <summary>
        /// Toggles the panel that contains both buy buttons.
        /// </summary>
        private void SetNextLevelVisibility(ViewStates state)
        {
            if (View == null)
                return;
            using (var subscriptionButton = View.FindViewById<LinearLayout>(Resource.Id.fragment_premium_button_panel))
            {
                subscriptionButton.Visibility = state;
            }
        }

        /// <summary>
        /// A PurchaseState of 0 counts as success, and the panels are updated through
        /// RunOnUiThread. Any other state reruns the full CheckPremiumStatus on the UI thread,
        /// which rebuilds the panels from fresh billing data.
        /// </summary>
        private void HandleProductPurchased(int response, Purchase purchase,
                                            string purchaseData, string dataSignature)
        {

            LogHelper.Debug("Premium - Purchase finished");

            const int PurchaseSuccessfull = 0;

            if (_activity == null)
                return;

            if (purchase.PurchaseState == PurchaseSuccessfull)
            {
                _activity.RunOnUiThread(() =>
                    {
                        // For example, a lifetime purchase shows the ACTIVE_LIFETIME text. A
                        // successful product id not listed here leaves the message text unchanged
                        // but still swaps the buy buttons for the message panel.
                        if (purchase.ProductId == EasyPurchase.SpeedCamPremiumPromotion)
                        {
                            SetPremiumStatus(Resource.String.ABTEST_OVERLAY_PREMIUM_ACTIVE);
                        }
                        else if (purchase.ProductId == EasyPurchase.SpeedCamPremium)
                        {
                            SetPremiumStatus(Resource.String.ABTEST_OVERLAY_PREMIUM_ACTIVE_SUBSCRIPTION);
                        } else if (purchase.ProductId == EasyPurchase.SpeedCamLifetime)
                        {
                            SetPremiumStatus(Resource.String.ABTEST_OVERLAY_PREMIUM_ACTIVE_LIFETIME);
                        }
                        SetButtonPanelVisiblity(ViewStates.Visible);
                        SetNextLevelVisibility(ViewStates.Gone);
                    });
            }
            else
            {
                _activity.RunOnUiThread(CheckPremiumStatus);
            }
        }


        /// <summary>
        /// Maps the failure status to a red message, for example 7 gives the already-owned text. It
        /// then shows the message panel and hides the buy buttons, and leaves the status panel as
        /// it is.
        /// </summary>
        void HandleOnPurchaseFinishedEvent(int status)
        {
            if (status == BillingResultServiceUnavailable)
                SetNoInternetConnection(Resource.String.ABTEST_OVERLAY_PREMIUM_SERVICE_UNAVAILABLE);
            else if (status == BillingResultBillingUnavailable)
                SetNoInternetConnection(Resource.String.ABTEST_OVERLAY_PREMIUM_BILLING_UNAVAILABLE);
            else if (status == BillingResultError)
                SetNoInternetConnection(Resource.String.ABTEST_OVERLAY_PREMIUM_ERROR);
            else if (status == BillingResultItemAlreadyOwned)
                SetNoInternetConnection(Resource.String.ABTEST_OVERLAY_PREMIUM_ITEM_ALREADY_OWNED);
            else
                SetNoInternetConnection(Resource.String.ABTEST_OVERLAY_PREMIUM_NODATA);

            SetButtonPanelVisiblity(ViewStates.Visible);
            SetNextLevelVisibility(ViewStates.Gone);
        }
    }

}
