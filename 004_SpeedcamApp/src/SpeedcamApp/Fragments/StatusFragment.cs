/*
 * Drives two text views in a status bar. status_message shows the service's latest status message
 * or a premium-expiry notice, and blackbox_status shows a short-lived message for blackbox events,
 * report results and rating results. Handlers on the service, the warning manager and the main
 * activity attach in OnResume and detach in OnPause. OnResume first recomputes premium state, then
 * replays the last status message so the bar is filled at once. The inRadarMode flag, set from
 * dashboard selections, hides both views while it is true. All view changes go through
 * RunOnUiThread, and a Handler on the main looper clears each blackbox message after five seconds.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using SpeedcamApp.AndroidComponents;
using Android.Graphics;
using Model;
using Contracts;
using AndroidServices;
using Xamarin.InAppBilling;
using SpeedcamApp.Activities;

namespace SpeedcamApp.Fragments
{
    public class StatusFragment : BaseFragment
    {
        /// <summary>
        /// Created in OnCreateView on the main looper. It schedules the five-second clear of
        /// blackbox_status, and OnPause and ChangeBlackBoxStatus remove that clear.
        /// </summary>
        private Handler handler;
        /// <summary>
        /// Read only by the None branch of OnStatusMessageChanged. SetPremiumStatus recomputes it
        /// on each resume and after each purchase.
        /// </summary>
        private PremiumExpiredEnum premiumExpired = PremiumExpiredEnum.None;
        /// <summary>
        /// Stays false until a dashboard selection arrives. While it is true, both status views are
        /// kept hidden.
        /// </summary>
        private bool inRadarMode;

        public StatusFragment()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            handler = new Handler(inflater.Context.MainLooper);

            var view = inflater.Inflate(Resource.Layout.fragment_status, container, false);
            // Gives the bar at least the action bar's height when the activity has an action bar.
            if (Activity.ActionBar != null)
            {
                view.SetMinimumHeight(Activity.ActionBar.Height);
            }
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Service and warning-manager handlers attach only if the service is ready at this
            // point.
            if (MainService.Ready)
            {
                MainService.Instance.OnStatusMessageChange += OnStatusMessageChanged;
                MainService.Instance.OnBlackboxStatusChange += OnBlackBoxStatusChanged;
                MainService.Instance.SpeedcamWarningManager.OnReportingComplete += OnReportingComplete;
                MainService.Instance.SpeedcamWarningManager.OnSpeedcamRateComplete += OnSpeedcamRateComplete;
            }

            var MainActivity = Activity as MainActivity;
            if (MainActivity != null)
            {
                MainActivity.OnDashboardSelected += OnDashboardSelected;
                MainActivity.InAppPurchaseManager.ProductPurchased += OnProductPurchased;
            }
            // Premium state is computed before the replay below, because the None branch of
            // OnStatusMessageChanged depends on it.
            SetPremiumStatus();
            OnStatusMessageChanged(MainService.Instance.LastStatusMessage);
        }

        /// <summary>
        /// Mirrors OnResume's subscriptions. It also hides the blackbox message now and removes any
        /// pending clear, so nothing fires against a paused fragment.
        /// </summary>
        public override void OnPause()
        {
            if (MainService.Ready)
            {
                MainService.Instance.OnStatusMessageChange -= OnStatusMessageChanged;
                MainService.Instance.OnBlackboxStatusChange -= OnBlackBoxStatusChanged;
                MainService.Instance.SpeedcamWarningManager.OnReportingComplete -= OnReportingComplete;
                MainService.Instance.SpeedcamWarningManager.OnSpeedcamRateComplete -= OnSpeedcamRateComplete;
            }

            var MainActivity = Activity as MainActivity;
            if (MainActivity != null)
            {
                MainActivity.OnDashboardSelected -= OnDashboardSelected;
                MainActivity.InAppPurchaseManager.ProductPurchased -= OnProductPurchased;
            }

            ClearBlackBoxStatus();
            handler.RemoveCallbacks(ClearBlackBoxStatus);
            base.OnPause();
        }

        /// <summary>
        /// Radar, Map and Dashcam set inRadarMode to false, and any other value sets it to true.
        /// The last status message is then re-applied under the new mode, and in that mode the
        /// blackbox message is hidden as well.
        /// </summary>
        private void OnDashboardSelected(DashboardEnum O)
        {
            switch (O)
            {
                case DashboardEnum.Radar:
                case DashboardEnum.Map:
                case DashboardEnum.Dashcam:
                    inRadarMode = false;
                    break;
                default:
                    inRadarMode = true;
                    break;
            }
            OnStatusMessageChanged(MainService.Instance.LastStatusMessage);
            if (inRadarMode)
            {
                ClearBlackBoxStatus();
            }
        }

        /// <summary>
        /// A null argument is treated as a plain None message, so the bar still reflects
        /// premium-expiry state when no service message exists yet.
        /// </summary>
        private void OnStatusMessageChanged(StatusMessageChangeEventArgs o)
        {
            // Returns before reaching the UI thread when the fragment has no view. Events arriving
            // before creation or after destruction are dropped.
            if (View == null)
                return;
            if (o == null)
                o = new StatusMessageChangeEventArgs { Type = StatusMessageType.None };

            Activity.RunOnUiThread(() =>
            {
                using (var statusMessageTextView = View.FindViewById<TextView>(Resource.Id.status_message))
                {

                    // A message type without a case below leaves the text view exactly as it was.
                    if (!inRadarMode)
                    {

                        // None shows nothing unless premium has expired, in which case a red
                        // expiry notice takes the bar. WarningDisabled and MockLocation are
                        // orange, GPSInaccurate is red. EXLICIT shows MessageLangKey as literal
                        // text instead of looking it up as a language key.
                        switch (o.Type)
                        {
                            case StatusMessageType.None:
                                if (premiumExpired == PremiumExpiredEnum.None)
                                {
                                    statusMessageTextView.Visibility = ViewStates.Gone;
                                    statusMessageTextView.SetBackgroundColor(Color.Blue);
                                }
                                else
                                {
                                    // When premiumExpired is neither None, Subscription nor Trial, the
                                    // text view keeps whatever text it had before and is shown in
                                    // red.
                                    if (premiumExpired == PremiumExpiredEnum.Subscription)
                                    {
                                        statusMessageTextView.Text = Resources.GetString(Resource.String.status_premium_expired_premium);
                                    }
                                    else if (premiumExpired == PremiumExpiredEnum.Trial)
                                    {
                                        statusMessageTextView.Text = Resources.GetString(Resource.String.status_premium_expired_amtm);
                                    }
                                    statusMessageTextView.SetBackgroundColor(Color.Red);
                                    statusMessageTextView.Visibility = ViewStates.Visible;
                                }
                                break;
                            case StatusMessageType.WarningDisabled:
                                statusMessageTextView.Visibility = ViewStates.Visible;
                                statusMessageTextView.Text = SpeedCamerasApp.Utilities.ResourceHelper.GetStringByName(Activity, o.MessageLangKey);
                                statusMessageTextView.SetBackgroundColor(Color.Orange);
                                break;
                            case StatusMessageType.GPSInaccurate:
                                statusMessageTextView.Visibility = ViewStates.Visible;
                                statusMessageTextView.Text = SpeedCamerasApp.Utilities.ResourceHelper.GetStringByName(Activity, o.MessageLangKey);
                                statusMessageTextView.SetBackgroundColor(Color.Red);
                                break;
                            case StatusMessageType.MockLocation:
                                statusMessageTextView.Visibility = ViewStates.Visible;
                                statusMessageTextView.Text = SpeedCamerasApp.Utilities.ResourceHelper.GetStringByName(Activity, o.MessageLangKey);
                                statusMessageTextView.SetBackgroundColor(Color.Orange);
                                break;
                            case StatusMessageType.EXLICIT:
                                statusMessageTextView.Visibility = ViewStates.Visible;
                                statusMessageTextView.Text = o.MessageLangKey;
                                statusMessageTextView.SetBackgroundColor(Color.Orange);
                                break;
                        }
                    }
                    else
                    {
                        // When inRadarMode is true the bar is hidden whatever the message type.
                        statusMessageTextView.Visibility = ViewStates.Gone;
                        statusMessageTextView.SetBackgroundColor(Color.Blue);
                    }
                }
            });
        }

        /// <summary>
        /// Hides the blackbox message. It is called directly and also posted with a delay by
        /// ChangeBlackBoxStatus.
        /// </summary>
        private void ClearBlackBoxStatus()
        {
            if (View == null)
                return;
            Activity.RunOnUiThread(() =>
            {
                using (var blackboxStatus = View.FindViewById<TextView>(Resource.Id.blackbox_status))
                {
                    blackboxStatus.Visibility = ViewStates.Gone;
                }
            });
        }

        /// <summary>
        /// Turns each known blackbox event into its string. Any other value returns without
        /// changing the view.
        /// </summary>
        private void OnBlackBoxStatusChanged(BlackboxMessage M)
        {
            switch (M)
            {
                case BlackboxMessage.RecordingStarted:
                    ChangeBlackBoxStatus(GetText(Resource.String.blackbox_recording_started));
                    break;
                case BlackboxMessage.RecordingStoped:
                    ChangeBlackBoxStatus(GetText(Resource.String.blackbox_recording_stopped));
                    break;
                case BlackboxMessage.RecordingError:
                    ChangeBlackBoxStatus(GetText(Resource.String.blackbox_recording_interrupted));
                    break;
                case BlackboxMessage.FullDisk:
                    ChangeBlackBoxStatus(GetText(Resource.String.blackbox_recording_running_out_of_storage_space));
                    break;
                case BlackboxMessage.BlackboxOff:
                    ChangeBlackBoxStatus(GetText(Resource.String.blackbox_turned_off));
                    break;
                case BlackboxMessage.BlackboxRecordingPausedGpsLost:
                    ChangeBlackBoxStatus(GetText(Resource.String.blackbox_recording_paused_gps_lost));
                    break;
                case BlackboxMessage.BlackboxRecordingResumedGpsFound:
                    ChangeBlackBoxStatus(GetText(Resource.String.blackbox_recording_resumed_gps_found));
                    break;
                default:
                    return;
            }
        }

        private void OnReportingComplete(ReportingResult result)
        {
            ChangeBlackBoxStatus(GetReportingResultMessage(result));
        }

        /// <summary>
        /// The success flag is ignored: true and false both show the thank-you text.
        /// </summary>
        private void OnSpeedcamRateComplete(bool success)
        {
            ChangeBlackBoxStatus(GetText(Resource.String.thank_you));
        }

        /// <summary>
        /// Several results share a string: Ok and AlreadyReported both give thank_you, and
        /// ReportedNear and ReportedFar both give speedcam_already_reported. An unmapped value is
        /// logged and gives an empty string, which ChangeBlackBoxStatus then ignores.
        /// </summary>
        private string GetReportingResultMessage(ReportingResult result)
        {
            switch (result)
            {
                case ReportingResult.Ok:
                    return Resources.GetString(Resource.String.thank_you);
                case ReportingResult.AddressInvalid:
                    return Resources.GetString(Resource.String.error_sending_speedcam);
                case ReportingResult.ReportedNear:
                    return Resources.GetString(Resource.String.speedcam_already_reported);
                case ReportingResult.ReportedFar:
                    return Resources.GetString(Resource.String.speedcam_already_reported);
                case ReportingResult.AlreadyReported:
                    return Resources.GetString(Resource.String.thank_you);
                case ReportingResult.AbortedGPSInaccurate:
                    return Resources.GetString(Resource.String.speedcam_cannot_be_reported_yet);
                case ReportingResult.AbortedNoInternet:
                    return Resources.GetString(Resource.String.no_internet_connection);
                case ReportingResult.AbortedGPSDisabled:
                    return Resources.GetString(Resource.String.range_camera_sent_for_validation);
                case ReportingResult.Unknown:
                    return Resources.GetString(Resource.String.no_range_enforcement);
                default:
                    MainService.Instance.LoggingService.Error("StatusFragment.GetReportingResultMessage: No Resource ID for ", null);
                    return string.Empty;
            }
        }

        /// <summary>
        /// The purchase details are not used. The premium state is recomputed and the last message
        /// re-applied, so an expiry notice in the bar reflects the new state.
        /// </summary>
        private void OnProductPurchased(int responseCode, Purchase purchase, string skuDetailsString, string receipt)
        {
            SetPremiumStatus();
            OnStatusMessageChanged(MainService.Instance.LastStatusMessage);
        }

        /// <summary>
        /// Reset to None first, so the activity being gone or a trial both count as not expired.
        /// Subscription expiry takes priority, and the trial is only checked when no purchase has
        /// expired. The
        /// .Result calls block the calling thread until billing answers.
        /// </summary>
        private void SetPremiumStatus()
        {
            premiumExpired = PremiumExpiredEnum.None;
            var MainActivity = Activity as MainActivity;
            if (MainActivity != null)
            {
                if (!MainActivity.OnTrial)
                {
                    if (MainActivity.InAppPurchaseManager.HasExpiredPurchaseAsync().Result)
                    {
                        premiumExpired = PremiumExpiredEnum.Subscription;
                    }
                    else
                    {
                        if (MainActivity.InAppPurchaseManager.IsTrialExpiredAsync().Result)
                        {
                            premiumExpired = PremiumExpiredEnum.Trial;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null or empty messages are dropped. Outside radar mode, any pending clear is removed
        /// before a new one is posted, so each message gets a full 5000 ms: a message at 0 s
        /// followed by another at 3 s is hidden at 8 s. In radar mode the view is only hidden.
        /// </summary>
        private void ChangeBlackBoxStatus(string message)
        {
            if (View == null || string.IsNullOrEmpty(message))
                return;
            Activity.RunOnUiThread(() =>
            {
                var blackboxStatus = View.FindViewById<TextView>(Resource.Id.blackbox_status);
                if (!inRadarMode)
                {
                    handler.RemoveCallbacks(ClearBlackBoxStatus);
                    blackboxStatus.Text = message;
                    blackboxStatus.Visibility = ViewStates.Visible;
                    handler.PostDelayed(ClearBlackBoxStatus, 5000);
                }
                else
                {
                    blackboxStatus.Visibility = ViewStates.Gone;
                }
            });
        }
    }
}
