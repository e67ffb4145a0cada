/*
 * Reports the app's tracking calls to Google Analytics through one Tracker created in the
 * constructor. Most IEventTrackingAgent methods turn into an event hit built by TrackEvent, with
 * an action name, a category and an optional label. Screen views, timings, exceptions and
 * purchases use their own hit builders. Every hit passes through Track, which records the time of
 * the last hit so that KeepSessionAlive can send a non-interaction event once 20 minutes pass with
 * no hits.
 */
using System;
using Contracts;
using System.Collections.Generic;
using Android.Gms.Analytics;
using Android.Content;
using Android.App;
using static Android.Gms.Analytics.HitBuilders;
using Android.Gms.Analytics.Ecommerce;
using CommonServices;
using Model;
using Model.EventTracking;
using Java.Lang;
using System.Reflection.Emit;
using Utils;
using System.Collections;
using Exception = System.Exception;
using EventBuilder = Android.Gms.Analytics.HitBuilders.EventBuilder;

namespace SpeedcamApp.AndroidComponents
{
	public class GaTrackingAgent : IEventTrackingAgent
	{
		/// <summary>
		/// Default categories for most events. Some methods pass other categories instead, such as
		/// StoreActions or strings from XF.K.
		/// </summary>
		private const string CategoryEvent = "UserAction";
		private const string CategoryExternal = "ExternalEvent";
		private Tracker _tracker;
		private bool _premium;
		/// <summary>
		/// Starts at DateTime.MinValue, so the first KeepSessionAlive call always sends a hit.
		/// </summary>
		private DateTime _lastHit;

		/// <summary>
		/// Automatic activity tracking is turned off, so screens are reported only through
		/// SetScreen and StartSession. The tracker itself reports uncaught exceptions and collects
		/// the advertising id.
		/// </summary>
		public GaTrackingAgent(Context context, string trackingId, bool premium)
		{
			_premium = premium;
			_lastHit = DateTime.MinValue;

			var gAInstance = GoogleAnalytics.GetInstance(context);
			_tracker = gAInstance.NewTracker(trackingId);
			_tracker.EnableAutoActivityTracking(false);
			_tracker.EnableExceptionReporting(true);
			_tracker.EnableAdvertisingIdCollection(true);
		}

		/// <summary>
		/// Every hit goes through here. The timestamp set here is what KeepSessionAlive measures
		/// idle time against.
		/// </summary>
		private void Track(IDictionary<string, string> mapTrackDictionary)
		{
			_lastHit = DateTime.UtcNow;
			_tracker.Send(mapTrackDictionary);
		}

		/// <summary>
		/// A null or empty category is replaced with a string from XF.K. An empty label is left
		/// unset rather than sent blank.
		/// </summary>
		private void TrackEvent(string actionName, string category = null, string label = null)
		{
			if(string.IsNullOrEmpty(category))
			{
				category = A.XF.K(6823);
			}
			var builder = new EventBuilder(category, actionName);
			if(!string.IsNullOrEmpty(label))
			{
				builder.SetLabel(label);
			}
			Track(builder.Build());
		}

		#region IEventTrackingAgent implementation

		/// <summary>
		/// Sends a screen-view hit flagged as starting a new session. The context argument is not
		/// used.
		/// </summary>
		public void StartSession(object context)
		{
			var screenViewBuilder = new ScreenViewBuilder();
			screenViewBuilder.SetNewSession();
			Track(screenViewBuilder.Build());
		}

		/// <summary>
		/// Sends nothing.
		/// </summary>
		public void EndSession(object context)
		{
		}

		/// <summary>
		/// If the last hit was 15 minutes ago, nothing is sent. After 21 minutes a KeepAlive event
		/// goes out, marked non-interaction so Analytics does not count it as user engagement.
		/// Because it goes through Track, it also restarts the 20-minute window.
		/// </summary>
		public void KeepSessionAlive()
		{
			if (_lastHit.AddMinutes(20) < DateTime.UtcNow)
			{
				var timing = new EventBuilder();
				timing.SetCategory(A.XF.K(6823));
				timing.SetAction("KeepAlive");
				timing.SetNonInteraction(true);
				Track(timing.Build());
			}
		}

		/// <summary>
		/// Sent as a timing hit with fixed category and variable names. The value is in
		/// milliseconds.
		/// </summary>
		public void LogStartupTime(long miliseconds)
		{
			var timing = new TimingBuilder("Startup", "Splashscreen", miliseconds);
			Track(timing.Build());
		}

		/// <summary>
		/// The screen name stays set on the tracker, so later hits are attributed to this screen
		/// until the next call.
		/// </summary>
		public void SetScreen(AppScreen screenName)
		{
			_tracker.SetScreenName(screenName.ToString());
			Track(new ScreenViewBuilder().Build());
		}

		/// <summary>
		/// The label is the screen and the feature joined with " : ".
		/// </summary>
		public void LockedFeatureClicked(AppScreen screen, PremiumFeature type)
		{
			TrackEvent("LockedFeatureClicked", CategoryEvent, screen.ToString() + " : " + type.ToString());
		}

		public void TutorialFinished(bool emailProvided)
		{
			TrackEvent("TutorialFinished", CategoryEvent, emailProvided ? "EmailProvided" : "EmailNotProvided");
		}

		/// <summary>
		/// Only the camera type goes into the label. speedcamOrigin is not sent.
		/// </summary>
		public void SpeedcamWarningShow(SpeedcamTypeEnum speedcamType, SpeedcamOrigin speedcamOrigin)
		{
			TrackEvent("SpeedcamWarningShow", CategoryExternal, speedcamType.ToString());
		}

		public void SpeedcamWarningUserAction(SpeedcamWarningUserAction action)
		{
			TrackEvent("SpeedcamWarningUserAction", CategoryEvent, action.ToString());
		}

		public void Report(SpeedcamTypeEnum reportType)
		{
			TrackEvent("Report", CategoryEvent, reportType.ToString());
		}

		public void ExitFromApp()
		{
			TrackEvent("ExitFromApp", CategoryEvent);
		}

		public void ExitFromTaskManager()
		{
			TrackEvent("ExitFromTaskManager", CategoryEvent);
		}

		public void SoundSettingsChanged(bool soundsEnabled)
		{
			TrackEvent("SoundSettingsChanged", CategoryEvent, soundsEnabled ? "Checked" : "Unchecked");
		}

		public void ManualSpeedalertChanged(string speedalertValue)
		{
			TrackEvent("ManualSpeedalertChanged", CategoryEvent, speedalertValue);
		}

		public void UnitsystemChanged(UnitSystem newUnitSystem)
		{
			TrackEvent("UnitsystemChanged", CategoryEvent, newUnitSystem.ToString());
		}

		public void WarningSettingsChanged(bool warningEnabled)
		{
			TrackEvent("WarningSettingsChanged", CategoryEvent, warningEnabled ? "Checked" : "Unchecked");
		}

		public void BackgroundModeSettingsChanged(bool backgroundEnabled)
		{
			TrackEvent("BackgroundModeSettingsChanged", CategoryEvent, backgroundEnabled ? "Checked" : "Unchecked");
		}

		public void SnapshotResolutionChanged(string resolution)
		{
			TrackEvent("SnapshotResolutionChanged", CategoryEvent, resolution);
		}

		public void BlackboxLoopDurationChanged(string duration)
		{
			TrackEvent("BlackboxLoopDurationChanged", CategoryEvent, duration);
		}

		public void BlackboxRecordingStarted()
		{
			TrackEvent("BlackboxRecordingStarted", CategoryEvent);
		}

		public void BlackboxRecordingStopped()
		{
			TrackEvent("BlackboxRecordingStopped", CategoryEvent);
		}

		public void BlackboxRecordingSaved()
		{
			TrackEvent("BlackboxRecordingSaved", CategoryEvent);
		}

		public void BlackboxSnapshotSaved()
		{
			TrackEvent("BlackboxSnapshotSaved", CategoryEvent);
		}

		public void BlackboxSnapshotNotSupported()
		{
			TrackEvent("BlackboxSnapshotNotSupported", CategoryExternal);
		}

		public void BlackboxCameraError()
		{
			TrackEvent("BlackboxCameraError", CategoryExternal);
		}

		public void MapInitialized(string zoom, string mode)
		{
			// The label puts the mode first and then the zoom, e.g. mode and zoom "12" give mode +
			// "/Zoom: 12".
			TrackEvent("MapInitialized", CategoryEvent, mode + "/Zoom: " + zoom);
		}

		public void SpeedlimitUnavailable(string reason)
		{
			TrackEvent("SpeedlimitUnavailable", CategoryExternal, reason);
		}

		public void TriplogExported(int triplogsCount)
		{
			TrackEvent("TriplogExported", CategoryEvent);
		}

		public void MenuOpened()
		{
			TrackEvent("MenuOpened", CategoryEvent);
		}

		public void MenuItemClicked(MainMenuItem item)
		{
			TrackEvent("MenuItemClicked", CategoryEvent, item.ToString());
		}

		public void PremiumProductSelected(PremiumProductType productType)
		{
			TrackEvent("PremiumProductSelected", "StoreActions", productType.ToString());
		}

		/// <summary>
		/// Currency is set on the tracker itself, so it also stays in place for later hits. The
		/// product id is compared with five ids from XF.K to choose a display name, and any other
		/// id is sent under the name "Error". A new GUID is used as the transaction id, so every
		/// call records a separate purchase.
		/// </summary>
		public void PremiumProductPurchased(string productId, double priceAmount, string priceCurrency)
		{
			_tracker.Set("&cu", priceCurrency);

			string productName = "Error";
			if (productId == A.XF.K(8383))
			{
				productName = A.XF.K(8530);
			}
			else if (productId == A.XF.K(8400))
			{
				productName = A.XF.K(8563);
			}
			else if (productId == A.XF.K(8447))
			{
				productName = A.XF.K(8636);
			}
			else if (productId == A.XF.K(8486))
			{
				productName = A.XF.K(8701);
			}
			else if (productId == A.XF.K(8515))
			{
				productName = A.XF.K(8756);
			}

			Product product = new Product()
				.SetName(productName)
				.SetId(productId)
				.SetQuantity(1)
				.SetPrice(priceAmount);

			var productAction = new ProductAction(ProductAction.ActionPurchase);
			productAction.SetTransactionId(Guid.NewGuid().ToString());

			var builder = new EventBuilder();
			builder.SetCategory("StoreActions");
			builder.SetAction("Purchase");
			builder.AddProduct(product);
			builder.SetProductAction(productAction);

			Track(builder.Build());

			LogHelper.Debug("PremiumProductPurchased event tracked in GA");
		}

		public void PremiumProductPurchaseCancelledByUser(string productId)
		{
			TrackEvent("PremiumProductPurchaseCancelledByUser", "StoreActions");
		}

		public void PremiumProductPurchaseFailed(string productId)
		{
			TrackEvent("PremiumProductPurchaseFailed", "StoreActions");
		}

		public void OverlayUnderlayingAppChanged(string topActivity)
		{
			TrackEvent("OverlayUnderlayingAppChanged", CategoryExternal, topActivity);
		}

		/// <summary>
		/// A null exception sends only the message. Otherwise the exception's full ToString output
		/// is appended after the message.
		/// </summary>
		public void Exception(System.Exception ex, string message)
		{
			var builder = new ExceptionBuilder();
			if (ex != null)
			{
				builder.SetDescription(message + " exception:" + ex.ToString()); ;
			}
			else
			{
				builder.SetDescription(message);
			}

			Track(builder.Build());
		}

		public void TrialExtend(bool emailProvided)
		{
			TrackEvent("TrialExtended", CategoryEvent, emailProvided ? "EmailProvided" : "EmailNotProvided");
		}

		public void TrialGoPremium()
		{
			TrackEvent("TrialUserPurchasedPremium", CategoryEvent);
		}

		/// <summary>
		/// The four daily-alert methods share one category string taken from XF.K.
		/// </summary>
		public void DailyAlertSet(string alertName)
		{
			TrackEvent("DailyAlertSet", A.XF.K(9148), alertName);
		}

		public void DailyAlertRemoved(string alertName)
		{
			TrackEvent("DailyAlertRemoved", A.XF.K(9148), alertName);
		}

		public void DailyAlertNotificationShown()
		{
			TrackEvent("DailyAlertNotificationShown", A.XF.K(9148));
		}

		public void DailyAlertNotificationOpened()
		{
			TrackEvent("DailyAlertNotificationOpened", A.XF.K(9148));
		}

		public void OfflineSpeedcamsDatabaseUpdated()
		{
			TrackEvent("OfflineSpeedcamsDatabaseUpdated", CategoryExternal);
		}

		public void HelpQuestionClicked(string questionId)
		{
			TrackEvent("HelpQuestionClicked", A.XF.K(9406), questionId);
		}

		#endregion

	}
}
