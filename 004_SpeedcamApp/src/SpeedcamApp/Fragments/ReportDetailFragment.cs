/*
 * Shows a report confirmation screen for one ReportButtonType. Unless the user acts first, a
 * five-step countdown files the report through MainService.ReportTrap and then closes. When the
 * warning manager says reporting cannot work, an explanation replaces the report button and the
 * screen closes by itself after 10 seconds. Every close path ends in TimeClosed, which raises
 * OnClose and leaves removal to whoever subscribed. Countdown ticks and the auto-close run on a
 * Handler bound to the main looper: OnPause removes both, and OnResume restarts whichever applies.
 * The report type is kept in Arguments so OnCreate can restore it when the fragment is rebuilt
 * through the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.App;
using Model;
using SpeedcamApp.AndroidComponents;
using Android.Content.Res;
namespace SpeedcamApp.Fragments
{
    public class ReportDetailFragment : Fragment
    {
        public const string FragmentTag = "REPORT_DETAIL_FRAGMENT";
        /// <summary>
        /// The first countdown value. It is also a key in numbersDictionary, and OnResume compares
        /// against it to tell whether the countdown has started.
        /// </summary>
        private const int START_COUNT = 5;
        /// <summary>
        /// Raised by TimeClosed on a tap, at the end of the countdown or on the warning timeout.
        /// With no subscriber, nothing closes.
        /// </summary>
        public event OnCloseHandler OnClose;
        /// <summary>
        /// Maps each remaining count from 5 down to 1 to the drawable shown behind that number.
        /// </summary>
        private Dictionary<int, int> numbersDictionary;
        private ReportButtonType reportType;
        /// <summary>
        /// Passed unchanged as the second ReportTrap argument. The voice-side button sets it to
        /// true and the other side button to false.
        /// </summary>
        private bool defaultSpeedcamSide = true;
        /// <summary>
        /// Holds the number the next tick will show. CountText decrements it after each display,
        /// and at 0 the report is filed.
        /// </summary>
        private int countdownNumber = START_COUNT;
        private LinearLayout dismissLayout;
        private bool buttonTouched;
        private Handler handler;
        /// <summary>
        /// Set in OnCreateView when a warning replaces the report button. It switches OnResume from
        /// the countdown to the auto-close timer.
        /// </summary>
        private bool reportBlocked;
        private const string ReportTypeKey = "REPORT_TYPE";

        /// <summary>
        /// Uses default(ReportButtonType), the enum's zero value. OnCreate then takes the real type
        /// from Arguments if the key is there.
        /// </summary>
        public ReportDetailFragment() : this(default(ReportButtonType))
        {
        }

        /// <summary>
        /// The type goes into the field for immediate use and into the Arguments bundle as an int,
        /// so it survives re-creation.
        /// </summary>
        public ReportDetailFragment(ReportButtonType Type)
        {
            numbersDictionary = new Dictionary<int, int>(4)
            {
                {START_COUNT,Resource.Drawable.count5},
                {4,Resource.Drawable.count4},
                {3,Resource.Drawable.count3},
                {2,Resource.Drawable.count2},
                {1,Resource.Drawable.count1}
            };
            reportType = Type;
            var args = new Bundle();
            args.PutInt(ReportTypeKey, (int)Type);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null && Arguments.ContainsKey(ReportTypeKey))
                reportType = (ReportButtonType)Arguments.GetInt(ReportTypeKey);
        }

        /// <summary>
        /// Android calls this only when the activity handles configuration changes itself. It
        /// re-applies the layout for the new orientation without rebuilding the view.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            SetOrientation(newConfig.Orientation);
        }
        /// <summary>
        /// Portrait makes the panel match its parent's width and stacks dismissLayout vertically at
        /// the bottom. Landscape sets the width to 60% of the screen in pixels (1920 px gives 1152)
        /// and lays dismissLayout out horizontally, left and centred vertically. Height wraps
        /// content either way. View must already exist, which holds from OnResume and from
        /// configuration changes after creation.
        /// </summary>
        private void SetOrientation(Android.Content.Res.Orientation O)
        {
            using (LinearLayout reportDetailLayout = View.FindViewById<LinearLayout>(Resource.Id.reportDetailLayout))
            {
                ViewGroup.LayoutParams layoutParameters = reportDetailLayout.LayoutParameters;
                if (O == Android.Content.Res.Orientation.Portrait)
                {
                    if (this.dismissLayout != null)
                    {
                        this.dismissLayout.SetGravity(GravityFlags.Bottom);
                        this.dismissLayout.Orientation = Android.Widget.Orientation.Vertical;
                    }
                    layoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
                    layoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                }
                else
                {
                    if (this.dismissLayout != null)
                    {
                        this.dismissLayout.SetGravity(GravityFlags.Left | GravityFlags.CenterVertical);
                        this.dismissLayout.Orientation = Android.Widget.Orientation.Horizontal;
                    }

                    layoutParameters.Width = Convert.ToInt32(Resources.DisplayMetrics.WidthPixels * 0.6f);
                    layoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                }
            }

        }
        /// <summary>
        /// One countdown tick. When the fragment is detached or has no view it does nothing, which
        /// also ends the chain, because only CountText posts the next tick.
        /// </summary>
        private void CountTimer()
        {
            if (Activity != null)
            {
                if (View != null)
                {
                    Activity.RunOnUiThread(new Action(CountText));
                }
            }

        }
        /// <summary>
        /// Translates the button type into the matching SpeedcamTypeEnum and files it with the
        /// chosen side. A value without a case files nothing.
        /// </summary>
        private void DefaultAction()
        {
            switch (reportType)
            {
                case ReportButtonType.ESPEED:
                    MainService.Instance.ReportTrap(SpeedcamTypeEnum.ESpeed, defaultSpeedcamSide);
                    break;
                case ReportButtonType.SAFEZONE:
                    MainService.Instance.ReportTrap(SpeedcamTypeEnum.SafeZone, defaultSpeedcamSide);
                    break;
                case ReportButtonType.Camera:
                    MainService.Instance.ReportTrap(SpeedcamTypeEnum.SpeedCamera, defaultSpeedcamSide);
                    break;
                case ReportButtonType.Police:
                    MainService.Instance.ReportTrap(SpeedcamTypeEnum.CopsPlace, defaultSpeedcamSide);
                    break;
                case ReportButtonType.Traffic:
                    MainService.Instance.ReportTrap(SpeedcamTypeEnum.Traffic, defaultSpeedcamSide);
                    break;
                case ReportButtonType.LASER:
                    MainService.Instance.ReportTrap(SpeedcamTypeEnum.Laser, defaultSpeedcamSide);
                    break;
                default:
                    break;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Applied on every resume so the layout matches the orientation even if it changed
            // while paused.
            SetOrientation(Resources.Configuration.Orientation);
            // The countdown starts on the first resume. After a pause it continues from the number
            // it had reached, because OnPause removed the pending tick. It does not run while a
            // warning blocks reporting; the warning's auto-close, which OnPause removes too, is
            // posted afresh instead.
            if (!reportBlocked)
            {
                // Example: the tick that showed 5 left the count at 4 with a tick pending, and
                // OnPause removed that tick. On resume the count is not 5, so a tick is posted
                // 1000 ms later and shows 4.
                if (countdownNumber == START_COUNT)
                    CountTimer();
                else
                    handler.PostDelayed(CountTimer, 1000);
            }
            else
            {
                // OnCreateView already posted one auto-close. Removing it first leaves a single
                // pending close, timed 10 s from this resume.
                handler.RemoveCallbacks(TimeClosed);
                handler.PostDelayed(TimeClosed, 10000);
            }
        }

        /// <summary>
        /// Stops every pending tick and auto-close while paused. countdownNumber and reportBlocked
        /// are kept for OnResume.
        /// </summary>
        public override void OnPause()
        {
            handler.RemoveCallbacks(TimeClosed);
            handler.RemoveCallbacks(CountTimer);
            base.OnPause();
        }

        /// <summary>
        /// Builds the screen from reportType and the warning manager's state. The handler created
        /// here is what OnResume and OnPause use later, which relies on this method running before
        /// them.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            //set up UI
            var view = inflater.Inflate(Resource.Layout.fragment_reportdetail, container, false);
            handler = new Handler(inflater.Context.MainLooper);

            using (ImageView backgroundImageView = view.FindViewById<ImageView>(Resource.Id.reportBackground))
            {
                using (LinearLayout noDirectionLayout = view.FindViewById<LinearLayout>(Resource.Id.noDirectionLayout))
                {
                    using (LinearLayout dismissBackground = view.FindViewById<LinearLayout>(Resource.Id.dismissBackground))
                    {
                        using (LinearLayout voiceDismissBackground = view.FindViewById<LinearLayout>(Resource.Id.voiceDismissBackground))
                        {
                            // Traffic and LASER offer no side choice: both side buttons are hidden
                            // and noDirectionLayout is shown with a type-specific background.
                            // Every other type shows the two side buttons. These only change
                            // defaultSpeedcamSide and the highlighting; they do not file anything.
                            switch (reportType)
                            {
                                case ReportButtonType.Traffic:
                                    dismissBackground.Visibility = ViewStates.Gone;
                                    voiceDismissBackground.Visibility = ViewStates.Gone;
                                    noDirectionLayout.Visibility = ViewStates.Visible;
                                    backgroundImageView.SetImageResource(Resource.Drawable.background1_peda);
                                    break;
                                case ReportButtonType.LASER:
                                    dismissBackground.Visibility = ViewStates.Gone;
                                    voiceDismissBackground.Visibility = ViewStates.Gone;
                                    noDirectionLayout.Visibility = ViewStates.Visible;
                                    backgroundImageView.SetImageResource(Resource.Drawable.background1_laser);
                                    break;
                                default:
                                    dismissBackground.Visibility = ViewStates.Visible;
                                    voiceDismissBackground.Visibility = ViewStates.Visible;
                                    noDirectionLayout.Visibility = ViewStates.Gone;
                                    voiceDismissBackground.Click += (sender, e) =>
                                    {
                                        defaultSpeedcamSide = true;
                                        SetSelected(view);
                                    };
                                    dismissBackground.Click += (sender, e) =>
                                    {
                                        defaultSpeedcamSide = false;
                                        SetSelected(view);
                                    };
                                    break;
                            }
                        }
                    }
                }
            }

            using (TextView warningMessage = view.FindViewById<TextView>(Resource.Id.warningMessage))
            {
                using (LinearLayout warningMessageLayout = view.FindViewById<LinearLayout>(Resource.Id.warningMessageLayout))
                {
                    using (LinearLayout reportButtonLayout = view.FindViewById<LinearLayout>(Resource.Id.reportButtonLayout))
                    {
                        // Zero means no warning. The checks run in priority order (warnings
                        // disabled, then GPS off, then GPS inaccurate, then speed too low) and
                        // only the first match is used. If the manager is null, both layouts keep
                        // their inflated visibility and no report click handler is attached.
                        int warningMessageId = 0;
                        var mgr = MainService.Instance.SpeedcamWarningManager;
                        if (mgr != null)
                        {
                            if (!mgr.WarningsEnabled)
                            {
                                warningMessageId = Resource.String.speedcam_warning_disabled;
                            }
                            else if (!mgr.GpsEnabled)
                            {
                                warningMessageId = Resource.String.error_no_gps;
                            }
                            else if (mgr.GPSInaccurate)
                            {
                                warningMessageId = Resource.String.gps_inaccurate;
                            }
                            else if (!mgr.DrivingSpeedReached)
                            {
                                warningMessageId = Resource.String.no_range_enforcement_low_speed;
                            }
                            if (warningMessageId > 0)
                            {
                                reportButtonLayout.Visibility = ViewStates.Gone;
                                warningMessageLayout.Visibility = ViewStates.Visible;
                                warningMessage.SetText(warningMessageId);
                                // Auto-closes the explanation after 10000 ms. The countdown does
                                // not run in this state.
                                reportBlocked = true;
                                handler.PostDelayed(TimeClosed, 10000);
                            }
                            else
                            {
                                warningMessageLayout.Visibility = ViewStates.Gone;
                                reportButtonLayout.Visibility = ViewStates.Visible;
                                // A tap files the report at once and closes, without waiting for
                                // the countdown.
                                reportButtonLayout.Click += (sender, e) =>
                                {
                                    DefaultAction();
                                    TimeClosed();
                                };
                            }
                        }

                    }
                }
            }

            // Sets the headline for the type. A type without a case keeps the text from the
            // layout.
            using (TextView reportTypeTextView = view.FindViewById<TextView>(Resource.Id.reportType))
            {
                switch (reportType)
                {
                    case ReportButtonType.Camera:
                        reportTypeTextView.SetText(Resource.String.RTF);
                        break;
                    case ReportButtonType.Police:
                        reportTypeTextView.SetText(Resource.String.RTC);
                        break;
                    case ReportButtonType.ESPEED:
                        reportTypeTextView.SetText(Resource.String.RTM);
                        break;
                    case ReportButtonType.Traffic:
                        reportTypeTextView.SetText(Resource.String.RTP);
                        break;
                    case ReportButtonType.LASER:
                        reportTypeTextView.SetText(Resource.String.RTL);
                        break;
                    case ReportButtonType.SAFEZONE:
                        reportTypeTextView.SetText(Resource.String.RTS);
                        break;
                    default:
                        break;
                }
            }

            //make it so that when the background is clicked, it closes the view as well
            dismissLayout = view.FindViewById<LinearLayout>(Resource.Id.dismisslayout);
            if (dismissLayout != null)
            {
                dismissLayout.Click += (sender, e) =>
                {
                    TimeClosed();
                };
            }

            return view;
        }

        /// <summary>
        /// Dims the side not chosen to 0.5 alpha and shows the chosen side at full opacity. When
        /// defaultSpeedcamSide is true the right info and arrow are at 1 and the left ones at 0.5;
        /// when it is false this is reversed.
        /// </summary>
        private void SetSelected(View V)
        {
            using (TextView leftInfo = V.FindViewById<TextView>(Resource.Id.leftInfo))
            {
                using (ImageView leftArrow = V.FindViewById<ImageView>(Resource.Id.leftArrow))
                {
                    using (TextView rightInfo = V.FindViewById<TextView>(Resource.Id.rightInfo))
                    {
                        using (ImageView rightArrow = V.FindViewById<ImageView>(Resource.Id.rightArrow))
                        {
                            rightInfo.Alpha = !defaultSpeedcamSide ? 0.5f : 1f;
                            rightArrow.Alpha = defaultSpeedcamSide ? 1f : 0.5f;
                            leftInfo.Alpha = defaultSpeedcamSide ? 0.5f : 1f;
                            leftArrow.Alpha = defaultSpeedcamSide ? 0.5f : 1f;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Only raises OnClose. Pending ticks or auto-close callbacks stay posted until OnPause
        /// removes them.
        /// </summary>
        private void TimeClosed()
        {
            if (OnClose != null)
            {
                OnClose();
            }
        }

        /// <summary>
        /// Runs on the UI thread through CountTimer. Trace: count 5 shows "5" with its drawable,
        /// posts a tick 1000 ms ahead and becomes 4. Counts 4 to 1 follow the same way. The tick
        /// that finds 0 files the report and closes about five seconds after 5 first appeared, and
        /// it posts no further tick.
        /// </summary>
        private void CountText()
        {
            using (ImageView countdownBackground = View.FindViewById<ImageView>(Resource.Id.reportTimerBackground))
            {
                using (TextView countdownNumberTextView = View.FindViewById<TextView>(Resource.Id.countdownNumber))
                {
                    if (countdownNumber > 0)
                    {
                        if (numbersDictionary.ContainsKey(countdownNumber))
                        {
                            countdownBackground.SetImageResource(numbersDictionary[countdownNumber]);
                        }
                        countdownNumberTextView.Text = countdownNumber.ToString();
                        handler.PostDelayed(CountTimer, 1000);
                        countdownNumber -= 1;
                    }
                    else
                    {
                        DefaultAction();
                        TimeClosed();
                    }
                }
            }
        }
    }
}
