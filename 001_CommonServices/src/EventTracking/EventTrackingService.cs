using System;
using System.Collections.Generic;
using Contracts;
using Model;
using Model.EventTracking;
using PremiumProductType = Model.EventTracking.PremiumProductType;

namespace CommonServices.EventTracking
{
	/// <summary>
	/// Hands each tracking event to every agent the app has made. A failing agent is logged and
	/// does not keep the event from the others.
	/// </summary>
	public class EventTrackingService : IEventTrackingAgent
	{
		/// <summary>
		/// The list is kept, not copied, so whoever owns it decides which agents get later events.
		/// </summary>
		private readonly IList<IEventTrackingAgent> agents;
		private readonly ILoggingService loggingService;

		/// <summary>
		/// Both arguments must be non-null. A null list fails at the first event, outside any try.
		/// A null logging service fails only when an agent throws.
		/// </summary>
		public EventTrackingService(IList<IEventTrackingAgent> agents, ILoggingService loggingService)
		{
			this.agents = agents;
			this.loggingService = loggingService;
		}

		/// <summary>
		/// Calls the agents in list order, each in its own try. A throwing agent is logged and the
		/// loop goes on, so the exception never reaches the caller. Nothing is retried, so that
		/// agent loses the event.
		/// </summary>
		private void Send(Action<IEventTrackingAgent> trackingEvent)
		{
			// The enumeration is outside the try. If the list is a List<T>, an agent that changes
			// it during a call makes the next step throw out of Send to the caller.
			foreach (var agent in agents)
			{
				try
				{
					trackingEvent(agent);
				}
				catch (Exception ex)
				{
					// The log names only the agent's type, not the event or its arguments.
					loggingService.Error("Event tracking failed in " + agent.GetType().Name, ex);
				}
			}
		}

		/// <summary>
		/// Every public member forwards its arguments unchanged through Send, so each agent gets
		/// the event as the caller gave it.
		/// </summary>
		public void EndSession(object context)
		{
			Send(agent => agent.EndSession(context));
		}

		public void SetScreen(AppScreen screenName)
		{
			Send(agent => agent.SetScreen(screenName));
		}

		public void LockedFeatureClicked(AppScreen screen, PremiumFeature type)
		{
			Send(agent => agent.LockedFeatureClicked(screen, type));
		}

		public void SpeedcamWarningShow(SpeedcamTypeEnum speedcamType, SpeedcamOrigin speedcamOrigin)
		{
			Send(agent => agent.SpeedcamWarningShow(speedcamType, speedcamOrigin));
		}

		public void SpeedcamWarningUserAction(SpeedcamWarningUserAction action)
		{
			Send(agent => agent.SpeedcamWarningUserAction(action));
		}

		public void Report(SpeedcamTypeEnum reportType)
		{
			Send(agent => agent.Report(reportType));
		}

		public void ExitFromApp()
		{
			Send(agent => agent.ExitFromApp());
		}

		public void SoundSettingsChanged(bool soundsEnabled)
		{
			Send(agent => agent.SoundSettingsChanged(soundsEnabled));
		}

		public void ManualSpeedalertChanged(string speedalertValue)
		{
			Send(agent => agent.ManualSpeedalertChanged(speedalertValue));
		}

		public void UnitsystemChanged(UnitSystem newUnitSystem)
		{
			Send(agent => agent.UnitsystemChanged(newUnitSystem));
		}

		public void WarningSettingsChanged(bool warningEnabled)
		{
			Send(agent => agent.WarningSettingsChanged(warningEnabled));
		}

		public void BackgroundModeSettingsChanged(bool backgroundEnabled)
		{
			Send(agent => agent.BackgroundModeSettingsChanged(backgroundEnabled));
		}

		public void SnapshotResolutionChanged(string resolution)
		{
			Send(agent => agent.SnapshotResolutionChanged(resolution));
		}

		public void BlackboxLoopDurationChanged(string duration)
		{
			Send(agent => agent.BlackboxLoopDurationChanged(duration));
		}

		public void BlackboxRecordingStarted()
		{
			Send(agent => agent.BlackboxRecordingStarted());
		}

		public void BlackboxRecordingStopped()
		{
			Send(agent => agent.BlackboxRecordingStopped());
		}

		public void BlackboxRecordingSaved()
		{
			Send(agent => agent.BlackboxRecordingSaved());
		}

		public void BlackboxSnapshotSaved()
		{
			Send(agent => agent.BlackboxSnapshotSaved());
		}

		public void BlackboxSnapshotNotSupported()
		{
			Send(agent => agent.BlackboxSnapshotNotSupported());
		}

		public void BlackboxCameraError()
		{
			Send(agent => agent.BlackboxCameraError());
		}

		public void MapInitialized(string zoom, string mode)
		{
			Send(agent => agent.MapInitialized(zoom, mode));
		}

		public void TriplogExported(int triplogsCount)
		{
			Send(agent => agent.TriplogExported(triplogsCount));
		}

		public void MenuOpened()
		{
			Send(agent => agent.MenuOpened());
		}

		public void MenuItemClicked(MainMenuItem action)
		{
			Send(agent => agent.MenuItemClicked(action));
		}

		public void PremiumProductSelected(PremiumProductType productType)
		{
			Send(agent => agent.PremiumProductSelected(productType));
		}

		public void PremiumProductPurchased(string productId, double priceAmount, string priceCurrency)
		{
			Send(agent => agent.PremiumProductPurchased(productId, priceAmount, priceCurrency));
		}

		public void PremiumProductPurchaseCancelledByUser(string productId)
		{
			Send(agent => agent.PremiumProductPurchaseCancelledByUser(productId));
		}

		public void PremiumProductPurchaseFailed(string productId)
		{
			Send(agent => agent.PremiumProductPurchaseFailed(productId));
		}

		public void TrialExtend(bool emailProvided)
		{
			Send(agent => agent.TrialExtend(emailProvided));
		}

		public void TrialGoPremium()
		{
			Send(agent => agent.TrialGoPremium());
		}

		public void DailyAlertNotificationShown()
		{
			Send(agent => agent.DailyAlertNotificationShown());
		}

		public void DailyAlertNotificationOpened()
		{
			Send(agent => agent.DailyAlertNotificationOpened());
		}

		public void HelpQuestionClicked(string questionId)
		{
			Send(agent => agent.HelpQuestionClicked(questionId));
		}
	}
}
