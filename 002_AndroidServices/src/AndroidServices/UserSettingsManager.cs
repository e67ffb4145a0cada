/*
 * Persists app settings in the context's default Android shared preferences, with one key per
 * property. Each getter reads its key and returns a fixed default when the key is missing. Each
 * setter goes through a SaveItem overload that opens an editor, writes one value and calls Apply.
 * Booleans and string sets use the native preference types, while numbers, enums and dates are
 * stored as text and parsed on every read, so malformed text makes those getters throw. Several
 * properties have only a getter, so this class never writes those keys.
 */
using Android.Content;
using Android.Preferences;
using Contracts;
using Model;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace AndroidServices
{
	public class UserSettingsManager : IUserSettingsManager, IOverlaySettings
	{
		ContextWrapper context;
		/// <summary>
		/// The single preferences store read and written by every property below.
		/// </summary>
		ISharedPreferences sharedPref;

		/// <summary>
		/// Resolves the default preferences for the given context once; all later reads use that
		/// instance.
		/// </summary>
		public UserSettingsManager(ContextWrapper context)
		{
			this.context = context;
			sharedPref = PreferenceManager.GetDefaultSharedPreferences(context);
		}

		/// <summary>
		/// Each write opens its own editor and applies it at once, so setting several properties
		/// makes several separate Apply calls. Apply updates the in-memory values immediately, so a
		/// following getter sees the new value even before the disk write completes.
		/// </summary>
		void SaveItem(string key, string value)
		{
			ISharedPreferencesEditor editor = sharedPref.Edit();
			editor.PutString(key, value);
			editor.Apply();
		}

		/// <summary>
		/// Stores a true boolean, which the boolean getters read back with GetBoolean.
		/// </summary>
		void SaveItem(string key, bool value)
		{
			ISharedPreferencesEditor editor = sharedPref.Edit();
			editor.PutBoolean(key, value);
			editor.Apply();
		}

		/// <summary>
		/// Replaces the whole set stored under the key; there is no call here that adds or removes
		/// a single element.
		/// </summary>
		private void SaveItem(string key, ICollection<string> value)
		{
			ISharedPreferencesEditor editor = sharedPref.Edit();
			editor.PutStringSet(key, value);
			editor.Apply();
		}

		/// <summary>
		/// Tries the invariant culture first and then falls back to the current culture. For
		/// example, "12.5" parses on the first try. "1,5" fails the invariant parse, because
		/// NumberStyles.Float allows no group separators, and under a culture with a comma decimal
		/// separator the fallback yields 1.5. Text that fails both parses makes float.Parse throw.
		/// </summary>
		private static float ParseStoredFloat(string text)
		{
			float result;
			if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return result;
			return float.Parse(text);
		}

		/// <summary>
		/// The trial flags read false until a setter has stored them.
		/// </summary>
		public bool TrialExtendExpirationShowed
		{
			get 
			{ 
				return sharedPref.GetBoolean("usersettings_TrialExtendExpirationShowed", false); 
			}
			set 
			{ 
				SaveItem ("usersettings_TrialExtendExpirationShowed", value);
			}
		}

		public bool TrialFinalExpirationShowed
		{
			get 
			{ 
				return sharedPref.GetBoolean("usersettings_TrialFinalExpirationShowed", false); 
			}
			set 
			{ 
				SaveItem ("usersettings_TrialFinalExpirationShowed", value);
			}
		}

        /// <summary>
        /// Has a setter only; nothing in this class reads the key back.
        /// </summary>
        public bool TutorialComplete
		{
			set 
			{ 
                SaveItem ("usersettings_TutorialComplete", value);
			}
		}

		/// <summary>
		/// Both overlay switches are off until explicitly saved.
		/// </summary>
		public bool OverlayEnabledForGoogleMaps
		{
			get 
			{ 
				return sharedPref.GetBoolean("usersettings_overlay_enabledForGoogleMaps", false); 
			}
			set 
			{ 
				SaveItem ("usersettings_overlay_enabledForGoogleMaps", value);
			}
		}

		public bool OverlayEnabledForOtherApps
		{
			get 
			{ 
				return sharedPref.GetBoolean("usersettings_overlay_enabledForOtherApps", false); 
			}
			set 
			{ 
				SaveItem ("usersettings_overlay_enabledForOtherApps", value);
			}
		}

		/// <summary>
		/// Read-only here and true when the key is missing; the same holds for the warnings flag
		/// below.
		/// </summary>
		public bool OverlayShowSpeed
		{
			get 
			{ 
				return sharedPref.GetBoolean("usersettings_overlay_speedEnabled", true); 
			}
		}

		public bool OverlayShowSpeedlimits
		{
			get 
			{ 
				return sharedPref.GetBoolean("usersettings_overlay_speedlimitsEnabled", true); 
			}
			set 
			{ 
				SaveItem ("usersettings_overlay_speedlimitsEnabled", value);
			}
		}

		public bool OverlayShowWarnings
		{
			get 
			{ 
				return sharedPref.GetBoolean("usersettings_overlay_warningsEnabled", true); 
			}
		}

		/// <summary>
		/// Returns the stored text unchanged, with "M" when the key is missing; no check limits it
		/// to particular values.
		/// </summary>
		public string OverlaySize
		{
			get 
			{
				return sharedPref.GetString("usersettings_overlay_size", "M"); 
			}
		}

		public float OverlaySpeedLayoutX
		{
			get 
			{ 
				// Written and parsed with the invariant culture, so a value saved under one culture
				// still parses under another with a different decimal separator.
				return ParseStoredFloat(sharedPref.GetString("usersettings_OverlaySpeedLayoutX", "0")); 
			}
			set 
			{ 
				SaveItem ("usersettings_OverlaySpeedLayoutX", value.ToString (CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Y positions default to "-1" while X positions default to "0", so a fresh install reads
		/// (0, -1) for each overlay.
		/// </summary>
		public float OverlaySpeedLayoutY
		{
			get 
			{ 
				return ParseStoredFloat(sharedPref.GetString("usersettings_OverlaySpeedLayoutY", "-1")); 
			}
			set 
			{ 
				SaveItem ("usersettings_OverlaySpeedLayoutY", value.ToString (CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Same invariant storage and fallback parsing as the speed overlay position.
		/// </summary>
		public float OverlaySpeedLimitLayoutX
		{
			get 
			{ 
				return ParseStoredFloat(sharedPref.GetString("usersettings_OverlaySpeedLimitLayoutX", "0")); 
			}
			set 
			{ 
				SaveItem ("usersettings_OverlaySpeedLimitLayoutX", value.ToString (CultureInfo.InvariantCulture));
			}
		}

		public float OverlaySpeedLimitLayoutY
		{
			get 
			{ 
				return ParseStoredFloat(sharedPref.GetString("usersettings_OverlaySpeedLimitLayoutY", "-1")); 
			}
			set 
			{ 
				SaveItem ("usersettings_OverlaySpeedLimitLayoutY", value.ToString (CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Same storage and parsing as the other overlay positions.
		/// </summary>
		public float OverlayReportLayoutX
		{
			get 
			{ 
				return ParseStoredFloat(sharedPref.GetString("usersettings_OverlayReportLayoutX", "0")); 
			}
			set 
			{ 
				SaveItem ("usersettings_OverlayReportLayoutX", value.ToString (CultureInfo.InvariantCulture));
			}
		}

		public float OverlayReportLayoutY
		{
			get 
			{ 
				return ParseStoredFloat(sharedPref.GetString("usersettings_OverlayReportLayoutY", "-1")); 
			}
			set 
			{ 
				SaveItem ("usersettings_OverlayReportLayoutY", value.ToString (CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Reads true until some caller stores false.
		/// </summary>
		public bool FirstLaunch
		{
			get 
			{ 
				return sharedPref.GetBoolean("usersettings_firstlaunch", true); 
			}
			set 
			{ 
				SaveItem ("usersettings_firstlaunch", value);
			}
		}

		public string Language
		{
			get 
			{ 
				return sharedPref.GetString("usersettings_language", "en");
			}
			set 
			{ 
				SaveItem ("usersettings_language", value);
			}
		}

		/// <summary>
		/// Parses the stored text as an int and casts it, so any integer is accepted even if no
		/// enum member has that value; non-numeric text throws.
		/// </summary>
		public UnitSystem UnitSystem
		{
			get 
			{ 
				return (UnitSystem)int.Parse(sharedPref.GetString("usersettings_unitsystem", "0"));
			}
		}

		/// <summary>
		/// Derives the newer setting from the older value when the newer key is missing. For
		/// example, a stored alert value of "20" writes "1" and a value of "0" writes "0". Because
		/// Apply updates memory immediately, the read that follows already sees the migrated text.
		/// </summary>
		public SpeedAlertState SpeedAlertState
		{
			get 
			{ 
				//convert to new settings if old one are present
				if(!sharedPref.Contains("usersettings_speedalerttype"))
					SaveItem("usersettings_speedalerttype",  (SpeedAlertValue==0?0:1).ToString());
				
				return (SpeedAlertState)Int32.Parse(sharedPref.GetString("usersettings_speedalerttype", "0")); 
			}
			set
			{
				SaveItem("usersettings_speedalerttype", ((int)value).ToString());	
			}
		}

		/// <summary>
		/// The integer settings are stored as current-culture text via ToString and read back with
		/// int.Parse, which throws on empty or non-numeric text.
		/// </summary>
		public int SpeedAlertValue
		{
			get 
			{ 
				return int.Parse(sharedPref.GetString("usersettings_speedalert", "0"));
			}
			set
			{
				SaveItem("usersettings_speedalert", value.ToString());	
			}
		}

        /// <summary>
        /// Reads 0 when the key is missing, like the percent setting below.
        /// </summary>
        public int SpeedLimitValue
		{
			get 
			{ 
                return int.Parse(sharedPref.GetString("usersettings_speedlimitvalue", "0"));
			}
			set
			{
                SaveItem("usersettings_speedlimitvalue", value.ToString());	
			}
		}

        public int SpeedLimitPercent
		{
			get 
			{ 
                return int.Parse(sharedPref.GetString("usersettings_speedlimitpercent", "0"));
			}
			set
			{
                SaveItem("usersettings_speedlimitpercent", value.ToString());	
			}
		}

        /// <summary>
        /// This group of sound, warning, full-screen, auto-start and traffic flags is read-only
        /// here, each with its own default when missing.
        /// </summary>
        public bool SoundsEnabled
        {
            get 
            {
                return sharedPref.GetBoolean("usersettings_sound", true);
            }
        }

        public bool ForcePhoneSpeaker
        {
            get 
            {
                return sharedPref.GetBoolean("usersettings_sound_forcePhoneSpeaker", false);
            }
        }

        public bool WarningsEnabled
		{
			get 
			{ 
				return sharedPref.GetBoolean("usersettings_warnings", true); 
			}
		}

        /// <summary>
        /// Reads true, so background mode is on until false is saved.
        /// </summary>
        public bool BackgroundEnabled
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_backgroundmode", true);
            }
            set
            {
                SaveItem("usersettings_backgroundmode", value);
            }
        }


		/// <summary>
		/// Reads true until a caller stores false.
		/// </summary>
		public bool AppRatingCheck
		{
			get 
			{ 
                return sharedPref.GetBoolean("AppRating_Check", true);
			}
			set
			{
				SaveItem("AppRating_Check", value);	
			}
		}

		/// <summary>
		/// Returns an empty string when no version has been stored.
		/// </summary>
		public string AppRatingVersion 
		{
			get 
			{ 
				return sharedPref.GetString("AppRating_Version", "");
			}
			set
			{
				SaveItem("AppRating_Version", value);	
			}
		}

        public DateTime AppRatingCheckLaunchTime
        {
            get 
            { 
				// A missing key gives DateTime.MinValue; once set, the text is written in round-trip
				// form and parsed back without regard to the current culture.
				if (!sharedPref.Contains("AppRating_CheckLaunchTime"))
					return default(DateTime);
				// The empty default is never used, because a missing key has already returned
				// above.
				string stored = sharedPref.GetString("AppRating_CheckLaunchTime", "");
				DateTime launchTime;
				if (DateTime.TryParseExact(stored, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out launchTime))
					return launchTime;
				// Falls back to a current-culture parse for text not in round-trip form; text that
				// fails both parses throws.
				return DateTime.Parse(stored);
            }
            set
            {
                SaveItem("AppRating_CheckLaunchTime", value.ToString("o", CultureInfo.InvariantCulture));
            }
        }

		public bool AppRatingSpeedCamera
		{
			get 
			{ 
				return sharedPref.GetBoolean("AppRating_SpeedCamera", false);
			}
			set
			{
				SaveItem("AppRating_SpeedCamera", value);	
			}
		}

		public bool AppRatingSpeedAlert
		{
			get 
			{ 
				return sharedPref.GetBoolean("AppRating_SpeedAlert", false);
			}
			set
			{
				SaveItem("AppRating_SpeedAlert", value);	
			}
		}

		/// <summary>
		/// Stored as text; incrementing the count means reading it, adding one and assigning the
		/// result.
		/// </summary>
		public int AppRatingReportCount
		{
			get 
			{ 
				return int.Parse(sharedPref.GetString("AppRating_ReportCount", "0"));
			}
			set
			{
				SaveItem("AppRating_ReportCount", value.ToString());	
			}
		}

		public double AppRatingTripDistance
		{
			get 
			{ 
				// Written and parsed with the invariant culture, as the overlay positions are.
				string stored = sharedPref.GetString("AppRating_Distance", "0");
				double distance;
				if (double.TryParse(stored, NumberStyles.Float, CultureInfo.InvariantCulture, out distance))
					return distance;
				// Falls back to current-culture parsing; text that fails both parses throws.
				return double.Parse(stored);
			}
			set
			{
				SaveItem("AppRating_Distance", value.ToString(CultureInfo.InvariantCulture));	
			}
		}


		/// <summary>
		/// Stored and returned as one opaque string with no parsing; missing means an empty string.
		/// </summary>
		public string PersonalSpeedcamsData
		{
			get 
			{
				return sharedPref.GetString("PersonalSpeedcamsData", "");
			}
			set
			{
				SaveItem("PersonalSpeedcamsData", value);	
			}
		}

		public string Email
		{
			get
			{
				return sharedPref.GetString("usersettings_email", "");
			}
			set
			{
                SaveItem("usersettings_email", value);
			}
		}

        public bool EmailSent
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_emailSent", false);
            }
            set
            {
                SaveItem("usersettings_emailSent", value);
            }
        }

		/// <summary>
		/// Stored as the byte value in text, e.g. a mode with value 2 is saved as "2". Stored text
		/// above 255 makes byte.Parse throw.
		/// </summary>
		public SpeedcamsMode SpeedcamsMode
		{
			get
			{
				return (SpeedcamsMode)byte.Parse(sharedPref.GetString("usersettings_speedcamsMode", "0"));
			}
			set
			{
				SaveItem("usersettings_speedcamsMode", ((byte)value).ToString());
			}
		}

        public bool FullScreen
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_fullScreen", true);
            }
        }

        public bool AutoStart
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_autoStart", false);
            }
        }

        public bool HelpImproveTraffic
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_helpImproveTraffic", true);
            }
        }
            
        /// <summary>
        /// The engine and language strings read "Default" when missing, while the language name
        /// reads empty.
        /// </summary>
        public bool TtsEnabled
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_tts", false);
            }
			set
			{
				SaveItem("usersettings_tts", value);
			}
        }

        public string TtsEngine
        {
            get
            {
                return sharedPref.GetString("usersettings_ttsengine", "Default");
            }
            set
            {
                SaveItem("usersettings_ttsengine", value);
            }
        }

        public string TtsLanguage
        {
            get
            {
                return sharedPref.GetString("usersettings_ttslanguage", "Default");
            }
            set
            {
                SaveItem("usersettings_ttslanguage", value);
            }
        }

        public string TtsLanguageName
        {
            get
            {
                return sharedPref.GetString("usersettings_ttslanguage_name", "");
            }
            set
            {
                SaveItem("usersettings_ttslanguage_name", value);
            }
        }

        /// <summary>
        /// Kept as a single string; any structure inside it is up to the callers.
        /// </summary>
        public string VisitedPromos
		{
			get 
			{ 
                return sharedPref.GetString("VisitedPromos", string.Empty);

			}
			set
			{
				SaveItem("VisitedPromos", value);	
			}
		}
        public string BlackBox_SnapshotResolution
        {
            get
            {
                return sharedPref.GetString("usersettings_blackbox_snapshotResolution", "");
            }
            set
            {
                SaveItem("usersettings_blackbox_snapshotResolution", value);
            }
        }

		/// <summary>
		/// Read-only here and 5 when missing.
		/// </summary>
		public int BlackBox_LoopDuration
		{
			get
			{
				return int.Parse(sharedPref.GetString("usersettings_blackbox_loopDuration", "5"));
			}
		}

        public int BlackBox_VideoQuality
        {
            get
            {
                // The default is 4 converted to text, so a missing key reads as 4.
                return int.Parse(sharedPref.GetString("usersettings_blackbox_videoQuality", 4.ToString()));
            }
            set
            {
                SaveItem("usersettings_blackbox_videoQuality", value.ToString());
            }
        }

        public bool BlackBox_AutoStart
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_blackbox_autoStart", false);
            }
        }

        public bool BlackBox_AutoSave
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_blackbox_autoSave", true);
            }
        }

        /// <summary>
        /// Reads 3 when no page has been saved.
        /// </summary>
        public int Dashboard_LastPage
        {
            get
            {
                return int.Parse(sharedPref.GetString("Dashboard_LastPage", "3"));
            }
            set
            {
                SaveItem("Dashboard_LastPage", value.ToString());
            }
        }

        public bool BlackBox_UseCustomFolder
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_blackbox_useCustomFolder", false);
            }
            set
            {
                SaveItem("usersettings_blackbox_useCustomFolder", value);
            }
        }

        public string BlackBox_CustomFolder
        {
            get
            {
                return sharedPref.GetString("usersettings_blackbox_customFolder", "");
            }
            set
            {
                SaveItem("usersettings_blackbox_customFolder", value);
            }
        }

        public bool BlackBox_RecordAudio
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_blackbox_recordAudio", true);
            }
        }


        public bool BlackBox_MuteSounds
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_blackbox_muteSounds", false);
            }
            set
            {
                SaveItem("usersettings_blackbox_muteSounds", value);
            }
        }

        public float Dashboard_MapZoom
        {
            get
            {
                // Unlike the overlay positions, this parses only with the invariant culture and
                // has no fallback, so text such as "1,5" throws.
                return float.Parse(sharedPref.GetString("Dashboard_MapZoom2", "0"), System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                SaveItem("Dashboard_MapZoom2", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }


        public bool Dashboard_Map3D
        {
            get
            {
                return sharedPref.GetBoolean("Dashboard_Map3D", false);
            }
            set
            {
                SaveItem("Dashboard_Map3D", value);
            }
        }

        /// <summary>
        /// A missing key returns a new empty collection. Callers change the stored places by
        /// assigning a whole new collection, which SaveItem then writes as a set.
        /// </summary>
        public ICollection<string> Places
        {
            get
            {
                return sharedPref.GetStringSet("PlacesSet", new System.Collections.ObjectModel.Collection<string>());
            }
            set
            {
                SaveItem("PlacesSet", value);
            }
        }

        public string GeometrySyncData
        {
            get
            {
                return sharedPref.GetString("usersettings_GeometrySyncData", "");
            }
            set
            {
                SaveItem("usersettings_GeometrySyncData", value);
            }
        }

        public bool PushRegistrationSent
        {
            get
            {
                return sharedPref.GetBoolean("PushRegistrationSent", false);
            }
            set
            {
                SaveItem("PushRegistrationSent", value);
            }
        }

        public bool HomeToWorkAlertEnabed
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_HomeToWorkAlertEnabled", false);
            }
            set
            {
                SaveItem("usersettings_HomeToWorkAlertEnabled", value);
            }
        }

        /// <summary>
        /// Stored as text and parsed with int.Parse; a missing key reads 480, and the work-to-home
        /// time below reads 960.
        /// </summary>
        public int HomeToWorkAlertTime
        {
            get
            {
                return int.Parse(sharedPref.GetString("usersettings_HomeToWorkAlertTime", "480"));
            }
            set
            {
                SaveItem("usersettings_HomeToWorkAlertTime", value.ToString());
            }
        }

        public bool WorkToHomeAlertEnabed
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_WorkToHomeAlertEnabled", false);
            }
            set
            {
                SaveItem("usersettings_WorkToHomeAlertEnabled", value);
            }
        }

        public int WorkToHomeAlertTime
        {
            get
            {
                return int.Parse(sharedPref.GetString("usersettings_WorkToHomeAlertTime", "960"));
            }
            set
            {
                SaveItem("usersettings_WorkToHomeAlertTime", value.ToString());
            }
        }

        /// <summary>
        /// Read-only here and false when missing.
        /// </summary>
        public bool WeekendAlert 
        {
            get
            {
                return sharedPref.GetBoolean("usersettings_dailyAlert_alertOnWeekend", false);
            }
        }

        public bool RouteAlertsDataSent
        {
            get
            {
                return sharedPref.GetBoolean("RouteAlertsDataSent", false);
            }
            set
            {
                SaveItem("RouteAlertsDataSent", value);
            }
        }

		/// <summary>
		/// Returns the built-in default string until a value has been saved; the text is passed
		/// through unchanged.
		/// </summary>
		public string OfflineSpeedcamsVersionETag
        {
			get
            {
				return sharedPref.GetString("OfflineSpeedcamsVersionETag", "0x8D2DAC9316D9118");
            }
			set
            {
				SaveItem("OfflineSpeedcamsVersionETag", value);
            }
		}
	}
}
