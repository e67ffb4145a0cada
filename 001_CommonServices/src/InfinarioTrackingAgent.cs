/*
 * Turns app events reported through IEventTrackingAgent into tracking requests. Most sending
 * methods build a string-to-string property dictionary, pick an event name from Strings and pass
 * both to InfinarioApiHttpClient.SendEvent through SendEventToInfinario. The session methods call
 * the client directly with no properties. Sending never waits for the HTTP call, so these methods
 * return at once and do not learn whether the request succeeded. Several interface members have
 * empty bodies, so those events are accepted and dropped. Screen and menu values are mapped case
 * by case to fixed names, and purchase methods reduce a store product ID to a PremiumProductType
 * first.
 */
using System;
using System.Collections.Generic;
using Contracts;
using Model;
using Model.EventTracking;
using PremiumProductType = Model.EventTracking.PremiumProductType;

namespace CommonServices
{
	public class InfinarioTrackingAgent : IEventTrackingAgent
	{
		#region Fields
		private IDeviceInfoService deviceInfoService;
		/// <summary>
		/// Created once in the constructor from the same device-info service, so every event from
		/// this agent carries that device's ID.
		/// </summary>
		private InfinarioApiHttpClient client;

		#endregion

		#region Constructor

		public InfinarioTrackingAgent(IDeviceInfoService deviceInfoService)
		{
		    this.deviceInfoService = deviceInfoService;
			this.client = new InfinarioApiHttpClient(deviceInfoService);
		}
		#endregion

		#region Public methods

		#region App specific events

		/// <summary>
		/// The returned task is held in a local and never awaited. The caller continues before the
		/// POST finishes, and the bool result from SendEvent is never read.
		/// </summary>
		private void SendEventToInfinario(string eventname, IDictionary<string ,string> parameters)
		{
		    var task = client.SendEvent(eventname, parameters);
		}
        #endregion





        public void StartSession(object context)
		{
            // With null properties, SendEvent's serializer settings leave the properties key out.
            // The context argument is not used.
            var task = this.client.SendEvent(Strings.EVENT_START_SESSION, null);
		}

		public void EndSession(object context)
		{
		    var task = this.client.SendEvent(Strings.EVENT_END_SESSION, null);
		}

		/// <summary>
		/// Empty body, so no keep-alive event is sent.
		/// </summary>
		public void KeepSessionAlive()
		{
		}

		public void SetScreen(AppScreen screenName)
		{
			// Each listed screen sends one event. Full screens use EVENT_NAV_TO with the screen
			// under NAV_TO_SCREEN_KEY, and sliding panels use EVENT_NAV_TO_PANEL with the name
			// under SCREEN_NAME. A screen that reaches default sends nothing.
			switch (screenName)
			{
				case AppScreen.Splash:
					{
						var parameters = new Dictionary<string, string>();
                        // Splash is the only case that sends EVENT_APP_START, and it uses the
                        // NAV_TO_KEY key with an empty value rather than a screen name.
                        parameters.Add(Strings.NAV_TO_KEY, string.Empty);
						SendEventToInfinario(Strings.EVENT_APP_START,parameters);
					}
					break;
				case AppScreen.MainActivity:
					{
					    var parameters = new Dictionary<string, string>();
                        parameters.Add(Strings.NAV_TO_SCREEN_KEY, Strings.MAIN);
					    SendEventToInfinario(Strings.EVENT_NAV_TO, parameters);
					}
					break;
				case AppScreen.Settings:
					{
                    var parameters = new Dictionary<string, string>();
					    parameters.Add(Strings.NAV_TO_SCREEN_KEY, Strings.SETTINGS_ACTIVITY);
                        this.SendEventToInfinario(Strings.EVENT_NAV_TO,parameters);
					}
					break;
				case AppScreen.ReportingActivity:
                    // Unbraced case sections declare their locals in the switch block's shared
                    // scope, which is why these names are numbered. A new unbraced case needs a
                    // fresh name, because reusing parameters there would clash with the locals in
                    // the braced cases.
                    var parameters1 = new Dictionary<string, string>();
					parameters1.Add(Strings.NAV_TO_SCREEN_KEY, Strings.REPORTING);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO,parameters1);
					break;
				case AppScreen.ReportingSlidingPanel:
                    var parameters2 = new Dictionary<string, string>();
					parameters2.Add(Strings.SCREEN_NAME, Strings.REPORTING_SLIDING_PANEL);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO_PANEL,parameters2);
					    break;
                case AppScreen.PremiumUpsellActivity:
                    var parameters3 = new Dictionary<string, string>();
					parameters3.Add(Strings.NAV_TO_SCREEN_KEY, Strings.PREMIUM_UPSELL);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO, parameters3);
					break;
                case AppScreen.AutoActivationActivity:
                    var parameters4 = new Dictionary<string, string>();
					parameters4.Add(Strings.NAV_TO_SCREEN_KEY, Strings.AUTO_ACTIVATION_ACTIVITY);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO, parameters4);
					break;
                case AppScreen.DrivingModePanel:
                    var parameters5 = new Dictionary<string, string>();
					parameters5.Add(Strings.SCREEN_NAME, Strings.DRIVING_MODE_PANEL);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO_PANEL, parameters5);
					break;
                case AppScreen.SearchCitySlidingpanel:
                    var parameters6 = new Dictionary<string, string>();
					parameters6.Add(Strings.SCREEN_NAME, Strings.SEARCH_CITY_SLIDINGPANEL);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO_PANEL, parameters6);
					break;
                case AppScreen.ReportingInActivity:
                    var parameters7 = new Dictionary<string, string>();
					parameters7.Add(Strings.NAV_TO_SCREEN_KEY, Strings.REPORTING_IN_ACTIVITY);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO, parameters7);
					break;
                case AppScreen.HtmlPromo:
                    var parameters8 = new Dictionary<string, string>();
					parameters8.Add(Strings.NAV_TO_SCREEN_KEY, Strings.APP_GET_PREMIUM_PROMO);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO, parameters8);
					break;
                case AppScreen.TutorialWelcome:
                    var parameters9 = new Dictionary<string, string>();
					parameters9.Add(Strings.NAV_TO_SCREEN_KEY, Strings.TUTORIAL_FLOW_ACTIVITY);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO, parameters9);
					break;
                case AppScreen.AlertActivity:
                    var parameters10 = new Dictionary<string, string>();
					parameters10.Add(Strings.NAV_TO_SCREEN_KEY, Strings.ALERT_ACTIVITY);
                    this.SendEventToInfinario(Strings.EVENT_NAV_TO, parameters10);
					break;
				case AppScreen.FavouriteSettingsSlidingpanel:
				{
				    var parameters = new Dictionary<string, string>();
				    parameters.Add(Strings.SCREEN_NAME, Strings.FAV_SETTINGS);
				    this.SendEventToInfinario(Strings.EVENT_NAV_TO_PANEL, parameters);
				}
					break;
                    case AppScreen.WaitingActivationScreen:
                        var parameters11 = new Dictionary<string, string>();
                        parameters11.Add(Strings.NAV_TO_SCREEN_KEY, Strings.WAITING_ACTIVATION);
                        this.SendEventToInfinario(Strings.EVENT_NAV_TO, parameters11);
                        break;
                    case AppScreen.SettingsSlidingpanel:
                        var parameters12 = new Dictionary<string, string>();
                        // Sends the same SETTINGS_ACTIVITY value as the Settings case. The two are
                        // told apart only by EVENT_NAV_TO_PANEL versus EVENT_NAV_TO and by
                        // SCREEN_NAME versus NAV_TO_SCREEN_KEY.
                        parameters12.Add(Strings.SCREEN_NAME, Strings.SETTINGS_ACTIVITY);
                        this.SendEventToInfinario(Strings.EVENT_NAV_TO_PANEL, parameters12);
                        break;
                    case AppScreen.MenuSlidingpanel:
                        var parameters13 = new Dictionary<string, string>();
                        parameters13.Add(Strings.SCREEN_NAME, Strings.MENU_SLIDINGPANEL);
                        this.SendEventToInfinario(Strings.EVENT_NAV_TO_PANEL, parameters13);
                        break;
                    case AppScreen.Help:
                        var parameters14 = new Dictionary<string, string>();
                        parameters14.Add(Strings.NAV_TO_SCREEN_KEY, Strings.HELP);
                        this.SendEventToInfinario(Strings.EVENT_NAV_TO, parameters14);
                        break;
                    default:
					break;
			}
		}


        /// <summary>
        /// Startup time is not reported.
        /// </summary>
        public void LogStartupTime(long miliseconds)
		{
		}


        #region Premium promo

        public void LockedFeatureClicked(AppScreen screen, PremiumFeature type)
		{
		    var eventname = Strings.EVENT_FEATURE_CLICKED;
		    var parameters = new Dictionary<string, string>();
            // Enum ToString sends the member name, so AppScreen.Settings becomes "Settings".
            // SetScreen instead sends mapped Strings values.
            parameters.Add(Strings.SCREEN_NAME,screen.ToString());
		    parameters.Add(Strings.FEATURE_NAME, type.ToString());
		    this.SendEventToInfinario(eventname, parameters);
		}

		#endregion

		#region Premium tutorial

		public void TutorialFinished(bool emailProvided)
        {
            var eventname = Strings.NAV_TO_TUTORIAL_FINISHED;
            var parameters = new Dictionary<string, string>();
            // bool.ToString yields the capitalized "True" or "False".
            parameters.Add(Strings.LAST_REGISTRATION_EMAIL_PROVIDED, emailProvided.ToString());
            this.SendEventToInfinario(eventname, parameters);
		}
		#endregion

		#region Premium speedcam warning

		/// <summary>
		/// Speedcam warning and reporting calls in this region are accepted but send nothing.
		/// </summary>
		public void SpeedcamWarningShow(SpeedcamTypeEnum speedcamType, SpeedcamOrigin speedcamOrigin)
		{
		}


		public void SpeedcamWarningUserAction(SpeedcamWarningUserAction action)
		{
		}

        public void Report(SpeedcamTypeEnum reportType)
		{
		}
		#endregion

		#region MainMenu

        /// <summary>
        /// Both exit methods send APP_EXIT and differ only in the APP_EXIT_METHOD value, which is
        /// tracker here and task manager below.
        /// </summary>
        public void ExitFromApp()
		{
			var eventname = Strings.APP_EXIT;
		    var parameters = new Dictionary<string, string>
		    {
		        {Strings.APP_EXIT_METHOD, Strings.APP_EXIT_METHOD_TRACKER}
		    };
			this.SendEventToInfinario(eventname, parameters);
		}

        public void ExitFromTaskManager()
		{
			var eventname = Strings.APP_EXIT;
            var parameters = new Dictionary<string, string>();
            parameters.Add(Strings.APP_EXIT_METHOD, Strings.APP_EXIT_METHOD_TASK_MANAGER);
			this.SendEventToInfinario(eventname, parameters);
		}
		#endregion

		#region Settings
		/// <summary>
		/// Every settings-change method in this region has an empty body, so settings changes
		/// produce no events.
		/// </summary>
		public void SoundSettingsChanged(bool soundsEnabled)
		{
		}


		public void ManualSpeedalertChanged(string speedalertValue)
		{
		}


		public void UnitsystemChanged(UnitSystem newUnitSystem)
		{
		}


		public void WarningSettingsChanged(bool warningEnabled)
		{
		}


		public void BackgroundModeSettingsChanged(bool backgroundEnabled)
		{
		}

		public void SnapshotResolutionChanged(string resolution)
		{
		}

		public void BlackboxLoopDurationChanged(string duration)
		{
		}
        #endregion


        #region Blackbox
        /// <summary>
        /// All blackbox events share the EVENT_NAV_BB name. They are told apart only by which
        /// single key is present, and that key's value is always an empty string.
        /// </summary>
        public void BlackboxRecordingStarted()
        {
            var eventname = Strings.EVENT_NAV_BB;
            var parameters = new Dictionary<string, string>();
            parameters.Add(Strings.EVENT_NAV_BB_RECORDING_STARTED, string.Empty);
            SendEventToInfinario(eventname, parameters);
        }

        public void BlackboxRecordingStopped()
        {
            var eventname = Strings.EVENT_NAV_BB;
            var parameters = new Dictionary<string, string>();

            parameters.Add(Strings.EVENT_NAV_BB_RECORDING_STOPPED, string.Empty);
            SendEventToInfinario(eventname, parameters);
        }

        public void BlackboxRecordingSaved()
        {
            var eventname = Strings.EVENT_NAV_BB;
            var parameters = new Dictionary<string, string>();

            parameters.Add(Strings.EVENT_NAV_BB_RECORDING_SAVED, string.Empty);
            SendEventToInfinario(eventname, parameters);
        }

        public void BlackboxSnapshotSaved()
        {
            var eventname = Strings.EVENT_NAV_BB;
            var parameters = new Dictionary<string, string>();

            parameters.Add(Strings.EVENT_NAV_BB_SNAPSHOT_SAVED, string.Empty);
            SendEventToInfinario(eventname, parameters);
        }

        public void BlackboxSnapshotNotSupported()
        {
            var eventname = Strings.EVENT_NAV_BB;
            var parameters = new Dictionary<string, string>();

            parameters.Add(Strings.EVENT_NAV_BB_SNAPSHOT_FAILED, string.Empty);
            SendEventToInfinario(eventname, parameters);
        }

        /// <summary>
        /// Camera errors send no event.
        /// </summary>
        public void BlackboxCameraError()
        {
            
        }

        #endregion

        #region Map
        /// <summary>
        /// Map, speed-limit and triplog calls below are accepted but send nothing.
        /// </summary>
        public void MapInitialized(string zoom, string mode)
		{
		}
		#endregion


		#region Speedlimit 

		public void SpeedlimitUnavailable(string reason)
		{
		}

		#endregion

		#region Triplog
		public void TriplogExported(int triplogsCount)
		{
		}
		#endregion


		#region Menu
		public void MenuOpened ()
		{
		    // Opening the menu and clicking any listed item both send EVENT_OPEN_MENU. An analysis
		    // can tell them apart only by the MENU_OPENER value, here MENU_OPENER_BURGER.
		    var eventname = Strings.EVENT_OPEN_MENU;
		    var parameters = new Dictionary<string, string>();
		    parameters.Add(Strings.MENU_OPENER, Strings.MENU_OPENER_BURGER);
		    this.SendEventToInfinario(eventname, parameters);
		}

		public void MenuItemClicked(MainMenuItem action)
		{
            // Items without a case send nothing. Reporting and Help send the REPORTING and HELP
            // values that also serve as screen names and, for HELP, as an event name.
            switch (action)
            {
                case MainMenuItem.Recordings:
                    {
                        var eventname = Strings.EVENT_OPEN_MENU;
                        var parameters = new Dictionary<string, string>();
                        parameters.Add(Strings.MENU_OPENER, Strings.MENU_OPENER_BLACKBOX);
                        this.SendEventToInfinario(eventname, parameters);
                        break;
                    }
                case MainMenuItem.Reporting:
                {
                     var eventname = Strings.EVENT_OPEN_MENU;
                     var parameters = new Dictionary<string, string>();
                     parameters.Add(Strings.MENU_OPENER, Strings.REPORTING);
                     this.SendEventToInfinario(eventname, parameters);
                }
                break;
                case MainMenuItem.Settings:
                    {
                        var eventname = Strings.EVENT_OPEN_MENU;
                        var parameters = new Dictionary<string, string>();
                        parameters.Add(Strings.MENU_OPENER, Strings.EVENT_MENU_SETTINGS);
                        this.SendEventToInfinario(eventname, parameters);
                        break;
                    }
                case MainMenuItem.About:
                        {
                        var eventname = Strings.EVENT_OPEN_MENU;
                        var parameters = new Dictionary<string, string>();
                        parameters.Add(Strings.MENU_OPENER, Strings.EVENT_MENU_ABOUT);
                        this.SendEventToInfinario(eventname, parameters);
                        break;
                    }
                case MainMenuItem.Exit:
                    {
                        var eventname = Strings.EVENT_OPEN_MENU;
                        var parameters = new Dictionary<string, string>();
                        parameters.Add(Strings.MENU_OPENER, Strings.EVENT_MENU_EXIT);
                        this.SendEventToInfinario(eventname, parameters);
                        break;
                    }
                case MainMenuItem.Help:
                    {
                        var eventname = Strings.EVENT_OPEN_MENU;
                        var parameters = new Dictionary<string, string>();
                        parameters.Add(Strings.MENU_OPENER, Strings.HELP);
                        this.SendEventToInfinario(eventname, parameters);
                        break;
                    }
            }
		}


		#endregion
        /// <summary>
        /// The enum value is sent by member name, so PremiumProductType.Month is sent as "Month".
        /// </summary>
        public void PremiumProductSelected(PremiumProductType productType)
		{
			var eventName = Strings.EVENT_PRODUCT_PURCHASE;
            var parameters = new Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException on a repeated key, so the three key
            // constants used by the purchase methods must keep distinct values.
            parameters.Add(Strings.PREMIUM_PRODUCT_PURCHASE_ACTION,
                Strings.PREMIUM_PRODUCT_PURCHASE_ACTION_SELECTED);
            parameters.Add(Strings.PREMIUM_PRODUCT_PURCHASE_NAME, productType.ToString());
            parameters.Add(Strings.PREMIUM_PRODUCT_NAME, Strings.EVENT_PRODUCT_PURCHASE_GOOGLE);
			this.SendEventToInfinario(eventName,parameters);
		}

        /// <summary>
        /// The 1-year, 2-year and 5-year subscriptions all map to Year, and any unknown
        /// ID, including null, maps to PremiumCity.
        /// </summary>
        private PremiumProductType ConvertStringToPremiumProductType(string productId)
        {
            // Case labels need compile-time constants, so these Strings members are const. A
            // string switch compares exact ordinal values, so an ID that differs only in letter
            // case falls to default.
            switch (productId)
            {
                case Strings.PREMIUM_SUBSCRIPTION_TIME_1_MONTH:
                    return PremiumProductType.Month;
                case Strings.PREMIUM_SUBSCRIPTION_TIME_1_YEAR:
                case Strings.PREMIUM_SUBSCRIPTION_TIME_2_YEARS:
                case Strings.PREMIUM_SUBSCRIPTION_TIME_5_YEARS:
                    return PremiumProductType.Year;
                case Strings.PREMIUM_PACK_COUNTRY:
                    return PremiumProductType.PremiumCountry;
                default:
                    return PremiumProductType.PremiumCity;
            }
        }
		public void PremiumProductPurchased(string productId, double priceAmount, string priceCurrency)
		{
			var eventName = Strings.EVENT_PRODUCT_PURCHASE;
            var parameters = new Dictionary<string, string>();
            parameters.Add(Strings.PREMIUM_PRODUCT_PURCHASE_ACTION,
                Strings.PREMIUM_PRODUCT_PURCHASE_ACTION_PURCHASED);
            // Traced example: an ID equal to PREMIUM_SUBSCRIPTION_TIME_2_YEARS is sent as "Year",
            // and an unrecognized ID is sent as "PremiumCity". priceAmount and priceCurrency are
            // not included.
            parameters.Add(Strings.PREMIUM_PRODUCT_PURCHASE_NAME, ConvertStringToPremiumProductType(productId).ToString());
            parameters.Add(Strings.PREMIUM_PRODUCT_NAME, Strings.EVENT_PRODUCT_PURCHASE_IN_APP_BILLING);

			this.SendEventToInfinario(eventName,parameters);
		}

		public void PremiumProductPurchaseCancelledByUser(string productId)
		{
		    var eventname = Strings.EVENT_PRODUCT_PURCHASE;
            var parameters = new Dictionary<string, string>();
            // Records the cancel action, with the product ID reduced through the same mapping as a
            // completed purchase.
            parameters.Add(Strings.PREMIUM_PRODUCT_PURCHASE_ACTION, Strings.PREMIUM_PRODUCT_PURCHASE_ACTION_CANCEL);
            parameters.Add(Strings.PREMIUM_PRODUCT_PURCHASE_NAME, ConvertStringToPremiumProductType(productId).ToString());
            parameters.Add(Strings.PREMIUM_PRODUCT_NAME, Strings.EVENT_PRODUCT_PURCHASE_GOOGLE);
			this.SendEventToInfinario(eventname, parameters);
		}

		public void PremiumProductPurchaseFailed(string productId)
        {
            var eventname = Strings.EVENT_PRODUCT_PURCHASE;
            var parameters = new Dictionary<string, string>();
            parameters.Add(Strings.PREMIUM_PRODUCT_PURCHASE_ACTION, Strings.PREMIUM_PRODUCT_PURCHASE_ACTION_CANCEL);
            parameters.Add(Strings.PREMIUM_PRODUCT_PURCHASE_NAME, ConvertStringToPremiumProductType(productId).ToString());
            parameters.Add(Strings.PREMIUM_PRODUCT_NAME, Strings.EVENT_PRODUCT_PURCHASE_IN_APP_BILLING);
            this.SendEventToInfinario(eventname, parameters);
        }


		public void OverlayUnderlayingAppChanged(string topActivity)
		{
		}

		/// <summary>
		/// Exceptions and overlay changes are not reported by this agent.
		/// </summary>
		public void Exception(Exception ex, string message)
		{
		}

        #region Premium trial 14
        public void TrialExtend(bool emailProvided)
		{
            // Trial extension and go-premium share NAV_TO_PREMIUM_TRIAL_EXTENSION and are
            // distinguished by which empty-valued key is present. Only the extension also records
            // whether an email was given.
            var eventName = Strings.NAV_TO_PREMIUM_TRIAL_EXTENSION;
            var parameters = new Dictionary<string, string>();
		    parameters.Add(Strings.EXTENSION_EXTEND, string.Empty);
            parameters.Add(Strings.LAST_REGISTRATION_EMAIL_PROVIDED, emailProvided.ToString());
		    this.SendEventToInfinario(eventName, parameters);
		}

		public void TrialGoPremium()
		{
            var eventName = Strings.NAV_TO_PREMIUM_TRIAL_EXTENSION;
            var parameters = new Dictionary<string, string>();
		    parameters.Add(Strings.EXTENSION_PREMIUM, string.Empty);
		    this.SendEventToInfinario(eventName, parameters);
		}

		#endregion

		#region TutorialScreens
		/// <summary>
		/// Daily alert calls in this region send nothing.
		/// </summary>
		public void DailyAlertSet(string alertName)
		{
		}

		public void DailyAlertRemoved(string alertName)
		{
		}

		public void DailyAlertNotificationShown()
		{
		}

		public void DailyAlertNotificationOpened()
		{
		}
		#endregion

		public void OfflineSpeedcamsDatabaseUpdated()
		{
		}

        public void HelpQuestionClicked(string questionId)
		{
		    // The HELP value doubles as the event name here. The question ID is passed through
		    // unchanged as the value under EVENT_HELP_QUESTION_CLICKED_KEY.
		    var eventname = Strings.HELP;
            var parameters = new Dictionary<string, string>();
		    parameters.Add(Strings.EVENT_HELP_QUESTION_CLICKED_KEY, questionId);
            this.SendEventToInfinario(eventname, parameters);
		}

		#endregion
	}
}
