using System;
using Model;
using Model.EventTracking;
using PremiumProductType = Model.EventTracking.PremiumProductType;

namespace Contracts
{
	/// <summary>
	/// Receives the app's tracking events and hands them to one analytics service.
	/// </summary>
	public interface IEventTrackingAgent
	{
		void StartSession(object context);
		void EndSession(object context);
		void KeepSessionAlive();
		void SetScreen(AppScreen screenName);
		void LogStartupTime(long miliseconds);
		void LockedFeatureClicked(AppScreen screen, PremiumFeature type);
		void TutorialFinished(bool emailProvided);
		void SpeedcamWarningShow(SpeedcamTypeEnum speedcamType, SpeedcamOrigin speedcamOrigin);
		void SpeedcamWarningUserAction(SpeedcamWarningUserAction action);
		void Report(SpeedcamTypeEnum reportType);
		void ExitFromApp();
		void ExitFromTaskManager();
		void SoundSettingsChanged(bool soundsEnabled);
		void ManualSpeedalertChanged(string speedalertValue);
		void UnitsystemChanged(UnitSystem newUnitSystem);
		void WarningSettingsChanged(bool warningEnabled);
		void BackgroundModeSettingsChanged(bool backgroundEnabled);
		void SnapshotResolutionChanged(string resolution);
		void BlackboxLoopDurationChanged(string duration);
		void BlackboxRecordingStarted();
		void BlackboxRecordingStopped();
		void BlackboxRecordingSaved();
		void BlackboxSnapshotSaved();
		void BlackboxSnapshotNotSupported();
		void BlackboxCameraError();
		void MapInitialized(string zoom, string mode);
		void SpeedlimitUnavailable(string reason);
		void TriplogExported(int triplogsCount);
		void MenuOpened();
		void MenuItemClicked(MainMenuItem action);
		void PremiumProductSelected(PremiumProductType productType);
		void PremiumProductPurchased(string productId, double priceAmount, string priceCurrency);
		void PremiumProductPurchaseCancelledByUser(string productId);
		void PremiumProductPurchaseFailed(string productId);
		void OverlayUnderlayingAppChanged(string topActivity);
		void Exception(Exception ex, string message);
		void TrialExtend(bool emailProvided);
		void TrialGoPremium();
		void DailyAlertSet(string alertName);
		void DailyAlertRemoved(string alertName);
		void DailyAlertNotificationShown();
		void DailyAlertNotificationOpened();
		void OfflineSpeedcamsDatabaseUpdated();
		void HelpQuestionClicked(string questionId);
	}
}
