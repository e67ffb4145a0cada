/*
 * Handles GCM callbacks for daily route alerts. Registration sends the device ID and GCM
 * registration ID to the backend and records success in user settings. A message whose payload
 * starts with the route-alert tag stores the remainder as the route id in _id. If RouteInfoService
 * is not running yet, the service starts it and waits for the app-services-started broadcast.
 * DisplayNotification then runs on a background task. It reads the saved places from
 * PlaceDataProvider, asks RouteInfoService for a route between home and work, and posts a
 * notification that opens SplashActivity with the route JSON.
 */
#region

using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Gcm.Client;
using AndroidServices;
using CommonServices;
using System.Collections.Generic;
using Android.Runtime;
using System.Linq;
using SpeedcamApp.Widget;
using SpeedcamApp.Activities;

#endregion

namespace SpeedcamApp.AndroidComponents
{
	[Service]
	public class DailyAlertsGcmService : GcmServiceBase
	{
		#region Constructors

		public DailyAlertsGcmService ()
			: base (DailyAlertsGcmBroadcastReceiver.SENDER_IDS)
		{
		}

		#endregion

	    /// <summary>
	    /// Prefix that marks a route-alert payload. The text after it becomes _id and is compared
	    /// with HomeToWorkId or WorkToHomeId. For example, the tag followed by "HomeToWork" gives
	    /// "HomeToWork".
	    /// </summary>
	    private const string TheMessageTag = "Cyradex.DailyAlerts.RouteAlert.";

        public const string HomeToWorkId = "HomeToWork";
        public const string WorkToHomeId = "WorkToHome";

        private AppServicesStartedReceiver _receiver;

		#region GcmServiceBase overrides

		/// <summary>
		/// The method is async void, so the framework does not wait for it. Any exception from the
		/// HTTP call is caught below and logged, never rethrown. PushRegistrationSent is set only
		/// when SendPushRegistration returns true, so a false result leaves the flag unchanged.
		/// </summary>
		protected override async void OnRegistered (Context context, string registrationId)
		{
			// Register with our backend server.
		    LogHelper.Debug(A.XF.K(22848) + registrationId);
				try {
                    var gcmInfo = new GoogleAnalyticsDeviceInfoPublisherAndroid(this);
                    var userSettingsManager = new UserSettingsManager(this);
                    var apiClient = new SpeedometerApiHttpClient(gcmInfo.DeviceUserAgent, false);
                    if (await apiClient.SendPushRegistration(gcmInfo.DeviceID, registrationId))
                    {
                        userSettingsManager.PushRegistrationSent = true;
                    }
                }
				catch (Exception exc) {
                    if (MainService.Instance.LoggingService != null)
                    {
                        MainService.Instance.LoggingService.Error(A.XF.K(22881), exc);
                    }
                }
		}

		/// <summary>
		/// Unregistration is reported through the error log only, and only when the logging service
		/// exists.
		/// </summary>
		protected override void OnUnRegistered (Context context, string registrationId)
		{
            LogHelper.Debug(A.XF.K(3430) + registrationId);
            if (MainService.Instance.LoggingService != null)
            {
                MainService.Instance.LoggingService.Error(A.XF.K(3467), null);
            }
        }

		/// <summary>
		/// Payloads that are missing or lack the tag are ignored. Recognized payloads overwrite _id
		/// before any notification work starts.
		/// </summary>
		protected override void OnMessage (Context context, Intent intent)
		{
		    if (intent != null)
		    {
                if (intent.Extras != null)
                {
                    if (intent.HasExtra(A.XF.K(3502)))
                    {
                        var message = intent.GetStringExtra(A.XF.K(3502));
                        if (message.StartsWith(TheMessageTag))
                        {
                            _id = message.Substring(TheMessageTag.Length);
                            if (RouteInfoService.Instance == null)
                            {
                                // The receiver is registered before StartService, so the broadcast
                                // that RouteInfoService's startup sends cannot arrive before
                                // anyone listens.
                                _receiver = new AppServicesStartedReceiver();
                                _receiver.AppServicesStarted += () =>
                                {
                                    try
                                    {
                                        // The handler unregisters itself and clears the field in a
                                        // finally block, so _receiver is null even if
                                        // unregistering throws. After that the notification
                                        // continues.
                                        this.UnregisterReceiver(_receiver);
                                    }
                                    finally
                                    {
                                        _receiver = null;
                                    }
                                    ContinueDisplayingNotification();
                                };
                                var intentFilter = new IntentFilter(MainService.TheAppServicesStartedAction);
                                this.RegisterReceiver(_receiver, intentFilter);
                                this.StartService(new Intent(Application.Context, typeof(RouteInfoService)));
                            }
                            else
                            {
                                ContinueDisplayingNotification();
                            }
                        }
                    }
                }
            }
            return;
		}

        private void ContinueDisplayingNotification()
        {
            // The task is not awaited, so OnMessage returns at once. DisplayNotification reads _id
            // when it runs, so a newer message that arrives first changes which route is shown.
            var task = Task.Run(DisplayNotification);
        }

        protected override bool OnRecoverableError (Context context, string errorId)
		{
			return true;
		}

		protected override void OnError (Context context, string errorId)
		{
            if(MainService.Instance.LoggingService != null)
            {
                MainService.Instance.LoggingService.Error(A.XF.K(3578) + errorId, null);
            }
        }

		#endregion

        /// <summary>
        /// Shared between OnMessage, which writes it, and DisplayNotification, which reads it on
        /// another thread.
        /// </summary>
        private string _id;

        private async Task DisplayNotification()
        {
            if (string.IsNullOrWhiteSpace(_id))
            {
                return;
            }

            var places = new List<PlaceData>();
            var bundle = ContentResolver.Call(PlaceDataProvider.ContentUri, A.XF.K(6356), null, null);
            var placesJson = bundle.GetStringArrayList(A.XF.K(6375));
            foreach (var json in placesJson)
            {
                var place = PlaceData.CreateFromJson(json);
                if (place != null)
                {
                    places.Add(place);
                }
            }

            // Both a home and a work place are needed. First throws InvalidOperationException when
            // no place has the requested type, even if the list holds two or more entries.
            if (places.Count < 2)
            {
                return;
            }

            var homePlace = places.First(p => p.Type == PlaceType.Home);
            var workPlace = places.First(p => p.Type == PlaceType.Work);

            // This is checked again because RouteInfoService can still be missing here. In that
            // case nothing is shown.
            if (RouteInfoService.Instance != null)
            {
                string text = string.Empty;
                RouteInfo routeInfo = null;
                // The id chooses the argument order and the title. WorkToHome passes (home, work)
                // with the morning title. HomeToWork passes (work, home) with the evening title.
                // Any other id leaves routeInfo null.
                if (_id.Equals(WorkToHomeId))
                {
                    routeInfo = await RouteInfoService.Instance.ComputeRouteInfo(homePlace, workPlace);
                    text = Resources.GetText(Resource.String.NotificationMorningNewRouteTitle);
                }
                else if (_id.Equals(HomeToWorkId))
                {
                    routeInfo = await RouteInfoService.Instance.ComputeRouteInfo(workPlace, homePlace);
                    text = Resources.GetText(Resource.String.NotificationEveningNewRouteTitle);
                }

                if (routeInfo != null)
                {
                    var routeTime = RouteInfo.GetTravelTime(ApplicationContext.Resources, routeInfo.RouteTime);
                    // A different separator string follows the travel time depending on whether
                    // DelayTime is non-zero. After that come the delay text, a fixed separator and
                    // the warnings count.
                    routeTime += (routeInfo.DelayTime != 0 ? A.XF.K(5635) : A.XF.K(12654));
                    routeTime += RouteInfo.GetDelayTime(ApplicationContext.Resources, routeInfo.DelayTime);
                    routeTime += A.XF.K(12654);
                    routeTime += RouteInfo.GetWarningsCount(ApplicationContext.Resources, routeInfo.WarningsCount);

                    var builder = new Notification.Builder(this)
                  .SetDefaults(NotificationDefaults.All)
                  .SetOngoing(false)
                        .SetContentTitle(text)
							.SetStyle(new Notification.BigTextStyle().BigText(routeTime))
							.SetContentText(routeTime)
							.SetSmallIcon(Resource.Drawable.Icon)
                        .SetAutoCancel(true);

                    Intent intent = new Intent(ApplicationContext, typeof(SplashActivity));
                    intent.SetAction(BaseActivity.TheAction);
                    intent.PutExtra(A.XF.K(717), 0);
                    intent.PutExtra(BaseActivity.TheRouteInfoJson, routeInfo.ToJson());
                    // Request code 0 together with UpdateCurrent reuses one pending intent and
                    // replaces its extras. A tap therefore opens the latest route JSON.
                    var pendingIntent = PendingIntent.GetActivity(ApplicationContext, 0, intent, PendingIntentFlags.UpdateCurrent);

                    builder.SetContentIntent(pendingIntent);

                    var notificationManager = (NotificationManager)GetSystemService(A.XF.K(12459));
#pragma warning disable 618
                    var notification = ((int)Android.OS.Build.VERSION.SdkInt) >= 16 ? builder.Build() : builder.Notification;
#pragma warning restore 618
                    // A fixed notification id makes each new daily alert replace the previous one.
                    notificationManager.Notify(GE.NotificationIds.DailyRouteAlert, notification);
                    
                    if (MainService.Ready)
                    {
                        if (MainService.Instance.EventTrackingService != null)
                        {
                            MainService.Instance.EventTrackingService.DailyAlertNotificationShown();
                        }
                    }
                }
            }
        }
    }
}
