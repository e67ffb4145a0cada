using System.Collections.Generic;

namespace CommonServices
{
	/// <summary>
	/// Names and values of the tracked events, and the texts of the speed-limit messages. The
	/// names are constants so that they can label switch cases.
	/// </summary>
	public static class Strings
	{
		/// <summary>
		/// These values are the event and parameter names the analytics receive. Changing one
		/// renames it there, and older data no longer matches.
		/// </summary>
		public const string ALERT_ACTIVITY = "alert_activity";
		public const string APP_EXIT = "app_exit";
		/// <summary>
		/// A parameter key; the two constants after it are its values.
		/// </summary>
		public const string APP_EXIT_METHOD = "method";
		public const string APP_EXIT_METHOD_TASK_MANAGER = "task_manager";
		public const string APP_EXIT_METHOD_TRACKER = "menu";
		public const string APP_GET_PREMIUM_PROMO = "app_get_premium_promo";
		public const string AUTO_ACTIVATION_ACTIVITY = "auto_activation_activity";
		public const string DRIVING_MODE_PANEL = "driving_mode_panel";
		public const string EVENT_APP_START = "app_start";
		public const string EVENT_END_SESSION = "session_end";
		public const string EVENT_FEATURE_CLICKED = "feature_clicked";
		/// <summary>
		/// A parameter key, not an event name.
		/// </summary>
		public const string EVENT_HELP_QUESTION_CLICKED_KEY = "question";
		public const string EVENT_MENU_ABOUT = "about";
		public const string EVENT_MENU_EXIT = "exit";
		public const string EVENT_MENU_SETTINGS = "settings";
		/// <summary>
		/// The blackbox event names all begin with this value.
		/// </summary>
		public const string EVENT_NAV_BB = "event_nav_bb";
		public const string EVENT_NAV_BB_RECORDING_SAVED = "event_nav_bb_recording_saved";
		public const string EVENT_NAV_BB_RECORDING_STARTED = "event_nav_bb_recording_started";
		public const string EVENT_NAV_BB_RECORDING_STOPPED = "event_nav_bb_recording_stopped";
		public const string EVENT_NAV_BB_SNAPSHOT_FAILED = "event_nav_bb_snapshot_failed";
		public const string EVENT_NAV_BB_SNAPSHOT_SAVED = "event_nav_bb_snapshot_saved";
		/// <summary>
		/// EVENT_NAV_TO and NAV_TO_KEY share the value "nav_to", so they cannot both label cases of
		/// one switch.
		/// </summary>
		public const string EVENT_NAV_TO = "nav_to";
		public const string EVENT_NAV_TO_PANEL = "nav_to_panel";
		public const string EVENT_OPEN_MENU = "open_menu";
		public const string EVENT_PRODUCT_PURCHASE = "product_purchase";
		public const string EVENT_PRODUCT_PURCHASE_GOOGLE = "google_play";
		public const string EVENT_PRODUCT_PURCHASE_IN_APP_BILLING = "in_app_billing";
		public const string EVENT_START_SESSION = "session_start";
		public const string EXTENSION_EXTEND = "extension_extend";
		public const string EXTENSION_PREMIUM = "extension_premium";
		public const string FAV_SETTINGS = "fav_settings";
		public const string FEATURE_NAME = "feature_name";
		public const string HELP = "help";
		public const string LAST_REGISTRATION_EMAIL_PROVIDED = "email_provided";
		public const string MAIN = "main";
		public const string MENU_OPENER = "menu_opener";
		public const string MENU_OPENER_BLACKBOX = "blackbox";
		public const string MENU_OPENER_BURGER = "burger";
		public const string MENU_SLIDINGPANEL = "menu_slidingpanel";
		public const string NAV_TO_KEY = "nav_to";
		public const string NAV_TO_PREMIUM_TRIAL_EXTENSION = "nav_to_premium_trial_extension";
		public const string NAV_TO_SCREEN_KEY = "screen";
		public const string NAV_TO_TUTORIAL_FINISHED = "nav_to_tutorial_finished";
		public const string PREMIUM_PACK_COUNTRY = "premium_country";
		public const string PREMIUM_PRODUCT_NAME = "store";
		/// <summary>
		/// A parameter key; the three constants after it are its values.
		/// </summary>
		public const string PREMIUM_PRODUCT_PURCHASE_ACTION = "action";
		public const string PREMIUM_PRODUCT_PURCHASE_ACTION_CANCEL = "cancelled";
		public const string PREMIUM_PRODUCT_PURCHASE_ACTION_PURCHASED = "purchased";
		public const string PREMIUM_PRODUCT_PURCHASE_ACTION_SELECTED = "selected";
		public const string PREMIUM_PRODUCT_PURCHASE_NAME = "product";
		/// <summary>
		/// Names of the subscription lengths, as sent with a product.
		/// </summary>
		public const string PREMIUM_SUBSCRIPTION_TIME_1_MONTH = "premium_1_month";
		public const string PREMIUM_SUBSCRIPTION_TIME_1_YEAR = "premium_1_year";
		public const string PREMIUM_SUBSCRIPTION_TIME_2_YEARS = "premium_2_years";
		public const string PREMIUM_SUBSCRIPTION_TIME_5_YEARS = "premium_5_years";
		public const string PREMIUM_UPSELL = "premium_upsell";
		public const string REPORTING = "reporting";
		public const string REPORTING_IN_ACTIVITY = "reporting_in_activity";
		public const string REPORTING_SLIDING_PANEL = "reporting_sliding_panel";
		public const string SCREEN_NAME = "screen_name";
		public const string SEARCH_CITY_SLIDINGPANEL = "search_city_slidingpanel";
		public const string SETTINGS_ACTIVITY = "settings_activity";
		public const string TUTORIAL_FLOW_ACTIVITY = "tutorial_flow_activity";
		public const string WAITING_ACTIVATION = "waiting_activation";

		/// <summary>
		/// Keys are matched case-sensitively, the default for a Dictionary&lt;string, string&gt;.
		/// The "{0}, {1}" in a text are string.Format places; Get does not fill them, so the caller
		/// must.
		/// </summary>
		private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
		{
			{ "CalcSectionSelect_Empty", "No road section around {0}, {1}" },
			{ "CalcRoadSelect_Empty", "No road matches the position" },
			{ "CalcRoadSelect_Not_Found", "The road was not found" },
			{ "Speed_limit_Not_Found", "No speed limit for the road" },
			{ "Error_No_rds_files", "No road data" },
			{ "Error_Caching_Maps", "The road data could not be loaded" }
		};

		/// <summary>
		/// The text of a message key; an unknown key is returned as it is.
		/// </summary>
		public static string Get(string key)
		{
			string text;
			// An unknown key comes back unchanged, so a missing text shows its key instead of
			// failing. A null key throws ArgumentNullException from TryGetValue.
			return Texts.TryGetValue(key, out text) ? text : key;
		}
	}
}
