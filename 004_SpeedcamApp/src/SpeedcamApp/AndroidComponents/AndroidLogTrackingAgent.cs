/*
 * Meets the event tracking contract by writing each event to the Android log. Each method makes
 * one Info-level Log call, and the Exception method picks one of two calls. Each message joins one
 * or more K(...) strings with the event's arguments through string concatenation. As a result,
 * enum values appear by name, booleans as True or False, and numbers in their default text form.
 * No state is kept between calls, so StartSession, KeepSessionAlive and EndSession only write a
 * line and need no particular order.
 */
namespace SpeedcamApp.AndroidComponents
{
	using System;
	using Android.Util;
	using Model;
	using Model.EventTracking;
	using static A.XF;

	public class AndroidLogTrackingAgent : Contracts.IEventTrackingAgent
	{
		/// <summary>
		/// nameof yields the simple class name "EventTrackingService", so logcat shows these lines
		/// under that tag even though this class writes them.
		/// </summary>
		private const string Tag = nameof(CommonServices.EventTracking.EventTrackingService);

		public void StartSession(object context)
		{
			Log.Info(Tag, K(14738));
		}

		public void EndSession(object context)
		{
			Log.Info(Tag, K(14781));
		}

		public void KeepSessionAlive()
		{
			Log.Info(Tag, K(14820));
		}

		public void LogStartupTime(long miliseconds)
		{
			// The millisecond count is appended as a bare integer; for example, 1250 is appended
			// as the text 1250 after the K(14857) text.
			Log.Info(Tag, K(14857) + miliseconds);
		}

		public void SetScreen(AppScreen screenName)
		{
			Log.Info(Tag, K(14900) + screenName);
		}

		public void LockedFeatureClicked(AppScreen screen, PremiumFeature feature)
		{
			// The result is the K(14933) text, the screen name, the K(15012) text and the feature
			// name, in that order.
			Log.Info(Tag, K(14933) + screen + K(15012) + feature);
		}

		public void TutorialFinished(bool emailProvided)
		{
			Log.Info(Tag, K(15035) + emailProvided);
		}

		public void SpeedcamWarningShow(SpeedcamTypeEnum speedcamType, SpeedcamOrigin speedcamOrigin)
		{
			// K(12654) separates the two enum names here, and it plays the same role in
			// PremiumProductPurchased.
			Log.Info(Tag, K(15104) + speedcamType + K(12654) + speedcamOrigin);
		}

		public void SpeedcamWarningUserAction(SpeedcamWarningUserAction action)
		{
			Log.Info(Tag, K(15165) + action);
		}

		public void Report(SpeedcamTypeEnum reportType)
		{
		    Log.Info(Tag, K(15238) + reportType);
		}

		public void ExitFromApp()
		{
			Log.Info(Tag, K(15273));
		}

		public void ExitFromTaskManager()
		{
			Log.Info(Tag, K(15314));
		}

		public void SoundSettingsChanged(bool soundsEnabled)
		{
			Log.Info(Tag, K(15371) + soundsEnabled);
		}

		public void ManualSpeedalertChanged(string speedalertValue)
		{
			Log.Info(Tag, K(15434) + speedalertValue);
		}

		public void UnitsystemChanged(UnitSystem newUnitSystem)
		{
		    Log.Info(Tag, K(15503) + newUnitSystem);
		}

		public void WarningSettingsChanged(bool warningEnabled)
		{
			Log.Info(Tag, K(15558) + warningEnabled);
		}

		public void BackgroundModeSettingsChanged(bool backgroundEnabled)
		{
			Log.Info(Tag, K(15623) + backgroundEnabled);
		}

		public void SnapshotResolutionChanged(string resolution)
		{
			Log.Info(Tag, K(15694) + resolution);
        }

		public void BlackboxLoopDurationChanged(string duration)
		{
			Log.Info(Tag, K(15765) + duration);
        }

		public void BlackboxRecordingStarted()
		{
		    Log.Info(Tag, K(15840));
		}

		public void BlackboxRecordingStopped()
		{
			Log.Info(Tag, K(15907));
        }

		public void BlackboxRecordingSaved()
		{
			Log.Info(Tag, K(15974));
        }

		public void BlackboxSnapshotSaved()
		{
			Log.Info(Tag, K(16037));
        }

		public void BlackboxSnapshotNotSupported()
		{
			Log.Info(Tag, K(16098));
        }

		public void BlackboxCameraError()
		{
		    Log.Info(Tag, K(16173));
		}

		public void MapInitialized(string zoom, string mode)
		{
		    // Mode is written before zoom, which is the reverse of the parameter order, so anyone
		    // reading these lines must expect mode first.
		    Log.Info(Tag, K(16230) + mode + K(16281) + zoom);
		}

		public void SpeedlimitUnavailable(string reason)
		{
			Log.Info(Tag, K(16294) + reason);
        }

		public void TriplogExported(int triplogsCount)
		{
			Log.Info(Tag, K(16359) + triplogsCount);
		}

		public void MenuOpened()
		{
			Log.Info(Tag, K(16410));
        }

		public void MenuItemClicked(MainMenuItem action)
		{
			Log.Info(Tag, K(16449) + action);
        }

		public void PremiumProductSelected(PremiumProductType productType)
		{
			Log.Info(Tag, K(16502) + productType);
		}

		public void PremiumProductPurchased(string productId, double priceAmount, string priceCurrency)
		{
			// The three values are joined by two separators; priceAmount uses double's default
			// ToString, so the decimal mark follows the device's current culture.
			Log.Info(Tag, K(16569) + productId + K(12654) + priceAmount + K(5635) + priceCurrency);
        }

		public void PremiumProductPurchaseCancelledByUser(string productId)
		{
			Log.Info(Tag, K(16636));
        }

		public void PremiumProductPurchaseFailed(string productId)
		{
		    Log.Info(Tag, K(16729));
		}

		public void OverlayUnderlayingAppChanged(string topActivity)
		{
		    Log.Info(Tag, K(16804) + topActivity);
		}

		public void Exception(Exception ex, string message)
		{
		    // When an exception is given, its full ToString (type, message and stack trace) is
		    // logged and message is ignored; message is used only when ex is null.
		    if (ex != null)
			    Log.Info(Tag, K(16883) + ex.ToString());
		    else
		        Log.Info(Tag, K(16883) + message);
		}

		public void TrialExtend(bool emailProvided)
		{
            Log.Info(Tag, K(16924) + emailProvided);
		}

		public void TrialGoPremium()
		{
		    Log.Info(Tag, K(16985));
		}

		public void DailyAlertSet(string alertName)
		{
            Log.Info(Tag, K(17034) + alertName);
        }

		public void DailyAlertRemoved(string alertName)
		{
			Log.Info(Tag, K(17081) + alertName);
        }

		public void DailyAlertNotificationShown()
		{
		    Log.Info(Tag, K(17136));
		}

		public void DailyAlertNotificationOpened()
		{
		    Log.Info(Tag, K(17209));
		}

		public void OfflineSpeedcamsDatabaseUpdated()
		{
            Log.Info(Tag, K(17284));
        }

		public void HelpQuestionClicked(string questionId)
		{
			Log.Info(Tag, K(17365) + questionId);
        }
	}
}
