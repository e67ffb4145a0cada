/*
 * Shows a trial-expiry dialog whose layout the caller chooses, sets the app's light font on its
 * text, and wires its buttons to the hosting MainActivity. Tapping outside or on the close button
 * goes back. Going premium records an event, goes back and opens the premium screen. Extending
 * records an event and, when the typed email is valid, first stores and sends it. The email field
 * keeps the last typed text in userEmail and shows or hides an error label as the text changes.
 */
namespace SpeedcamApp.Fragments
{
    using Activities;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Text;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using Utils;

    public class TrialExpiredFragment : BaseFragment
    {
        public const string FragmentTag = "TRIALEXPIRED_FRAGMENT";
        string userEmail;
        /// <summary>
        /// Defaults to the expired layout; the constructor replaces it with the layout the caller
        /// names.
        /// </summary>
        readonly int currentLayoutId = Resource.Layout.fragment_trial_expired;

        public TrialExpiredFragment(int expirationLayoutId)
        {
            this.currentLayoutId = expirationLayoutId;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent, so the inflater does not apply the root's layout
            // parameters from XML.
            ViewGroup parentView = (ViewGroup)inflater.Inflate(this.currentLayoutId, null);

            // set fonts
            this.SetFontToAllTextViews(parentView);

            // previous behaviour when tapped outside the button
            using (var scrollView = parentView.FindViewById(Resource.Id.scrollview_root))
            {
                // Used without a null check, so every layout passed in must contain
                // scrollview_root; the close, extend and email views are optional.
                scrollView.Click += delegate
                {
                    (this.Activity as MainActivity)?.RunOnUiThread((this.Activity as MainActivity).OnBackPressed);
                };
            }

            // close button
            using (var closeButton = parentView.FindViewById<TextView>(Resource.Id.close_button))
            {
                if (closeButton != null)
                {
                    // Underlines the close text so it reads as a link.
                    closeButton.PaintFlags |= PaintFlags.UnderlineText;
                    closeButton.Click += delegate
                    {
                        (this.Activity as MainActivity)?.RunOnUiThread((this.Activity as MainActivity).OnBackPressed);
                    };
                }
            }

            // go premium button
            using (var goPremiumButton = parentView.FindViewById<TextView>(Resource.Id.goPremiumButton))
            {
                // Also used without a null check, so each layout must have this button. Tracking
                // is optional, and the dialog is closed before the premium screen is shown.
                goPremiumButton.Click += delegate
                {
                    MainActivity activity = this.Activity as MainActivity;
                    if (activity != null)
                    {
                        if (activity.EventTrackingService != null)
                        {
                            activity.EventTrackingService.TrialGoPremium();
                        }

                        activity.OnBackPressed();
                        activity.ShowPremiumFragment();
                    }
                };
            }

            // extend button only in EXPIRED dialog
            using (var extendButton = parentView.FindViewById(Resource.Id.extendButton))
            {
                if (extendButton != null)
                {
                    extendButton.Click += delegate
                    {
                        MainActivity activity = this.Activity as MainActivity;
                        if (activity == null)
                            return;

                        bool dataSent = false;
                        // An empty or invalid email sends nothing and still closes the dialog.
                        // Only a nonempty address that passes IsValidEmailAddress is stored and
                        // sent, and dataSent reports which case happened.
                        if (this.userEmail != null && this.userEmail.Length != 0)
                        {
                            if (this.userEmail.IsValidEmailAddress())
                            {
                                // only now save the email address as the user value
                                activity.UserSettingsManager.Email = userEmail;

                                // A TraceManager is built for this one send from the main
                                // service's network and logging services and the user settings
                                // that now hold the email. SendEmailAsync is not awaited, so the
                                // dialog closes without waiting for it.
                                CommonServices.TraceManager tm = new CommonServices.TraceManager(AndroidComponents.MainService.Instance.NetworkService,
                                    new AndroidComponents.GoogleAnalyticsDeviceInfoPublisherAndroid(activity),
                                    (AndroidServices.AndroidLoggingService)AndroidComponents.MainService.Instance.LoggingService,
                                    activity.UserSettingsManager);
                                tm.SendEmailAsync();
                                dataSent = true;
                            }
                        }

                        if (activity.EventTrackingService != null)
                        {
                            activity.EventTrackingService.TrialExtend(dataSent);
                        }

                        activity.RunOnUiThread(activity.OnBackPressed);
                    };
                }
            }

            var editText = parentView.FindViewById<EditText>(Resource.Id.EmailAddress);
            if (editText != null)
            {
                // Turns off suggestions and asks for the email keyboard variant.
                editText.InputType = InputTypes.TextFlagNoSuggestions | InputTypes.TextVariationEmailAddress;

                editText.TextChanged += delegate(object sender, TextChangedEventArgs args)
                {
                    // Stores the text on every change so the extend button reads the latest value;
                    // the error check below runs only once the fragment has its view.
                    this.userEmail = args.Text.ToString();
                    if (this.View == null) return;

                    using (var emailError = View.FindViewById(Resource.Id.emailError))
                    {
                        if (emailError != null)
                        {
                            // The error stays hidden for an empty field, so it appears only after
                            // the user has typed something that fails the check.
                            if (userEmail == null || userEmail.Length == 0 || userEmail.IsValidEmailAddress())
                            {
                                emailError.Visibility = ViewStates.Invisible;
                            }
                            else
                            {
                                emailError.Visibility = ViewStates.Visible;
                            }
                        }
                    }
                };

                editText.FocusChange += (sender, args) =>
                {
                    // Hides the soft keyboard when the field loses focus.
                    if (!args.HasFocus)
                    {
                        var imm = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromWindow(editText.WindowToken, 0);
                    }
                };
            }

            return parentView;
        }

        /// <summary>
        /// Walks the view tree depth first and sets Roboto Light on every TextView, buttons
        /// included. Each view keeps its current style, such as bold, or gets Normal when it has no
        /// typeface. Nothing happens unless the host is a BaseActivity and the font has been
        /// loaded.
        /// </summary>
        void SetFontToAllTextViews(ViewGroup p)
        {
            var baseActivity = this.Activity as BaseActivity;
            if (baseActivity == null || BaseActivity.FontRobotoLight == null)
            {
                return;
            }

            Typeface font = BaseActivity.FontRobotoLight;
            for (int i = 0; i < p.ChildCount; i++)
            {
                var childView = p.GetChildAt(i);
                if (childView is TextView)
                {
                    var textView = (TextView)childView;
                    TypefaceStyle textStyle = TypefaceStyle.Normal;

                    Typeface currentFont = textView.Typeface;
                    if (currentFont != null)
                    {
                        textStyle = currentFont.Style;
                    }

                    textView.SetTypeface(font, textStyle);
                }
                else if (childView is ViewGroup)
                {
                    SetFontToAllTextViews((ViewGroup)childView);
                }
            }
        }
    }
}
