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
		/// <summary>
		/// An agent may throw. EventTrackingService logs the exception and goes on with the other
		/// agents, so a failing agent does not stop an event from reaching the rest.
		/// </summary>
		void EndSession(object context);
		void SetScreen(AppScreen screenName);
		void LockedFeatureClicked(AppScreen screen, PremiumFeature type);
		void SpeedcamWarningShow(SpeedcamTypeEnum speedcamType, SpeedcamOrigin speedcamOrigin);
		void SpeedcamWarningUserAction(SpeedcamWarningUserAction action);
		void Report(SpeedcamTypeEnum reportType);
		void ExitFromApp();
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
		/// <summary>
		/// The number of triplogs in one export.
		/// </summary>
		void TriplogExported(int triplogsCount);
		void MenuOpened();
		void MenuItemClicked(MainMenuItem action);
		void PremiumProductSelected(PremiumProductType productType);
		/// <summary>
		/// priceAmount is in the currency named by priceCurrency.
		/// </summary>
		void PremiumProductPurchased(string productId, double priceAmount, string priceCurrency);
		void PremiumProductPurchaseCancelledByUser(string productId);
		void PremiumProductPurchaseFailed(string productId);
		/// <summary>
		/// emailProvided says whether the user gave an email when extending the trial.
		/// </summary>
		void TrialExtend(bool emailProvided);
		void TrialGoPremium();
		void DailyAlertNotificationShown();
		void DailyAlertNotificationOpened();
		void HelpQuestionClicked(string questionId);
	}
}
