#pragma warning disable 1591

namespace SpeedcamApp {
	
	
	/// <summary>
	///  Helper class that wraps up all the Android resources.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
			global::AndroidServices.Resource.Drawable.alert_camtrafficlight = global::SpeedcamApp.Resource.Drawable.alert_camtrafficlight;
			global::AndroidServices.Resource.Drawable.alert_laser = global::SpeedcamApp.Resource.Drawable.alert_laser;
			global::AndroidServices.Resource.Drawable.alert_police = global::SpeedcamApp.Resource.Drawable.alert_police;
			global::AndroidServices.Resource.Drawable.alert_policecar = global::SpeedcamApp.Resource.Drawable.alert_policecar;
			global::AndroidServices.Resource.Drawable.alert_van = global::SpeedcamApp.Resource.Drawable.alert_van;
			global::AndroidServices.Resource.Drawable.alert_yellow_camera = global::SpeedcamApp.Resource.Drawable.alert_yellow_camera;
			global::AndroidServices.Resource.Drawable.button_down_collapsed = global::SpeedcamApp.Resource.Drawable.button_down_collapsed;
			global::AndroidServices.Resource.Drawable.button_up_expanded = global::SpeedcamApp.Resource.Drawable.button_up_expanded;
			global::AndroidServices.Resource.Drawable.drag_markers = global::SpeedcamApp.Resource.Drawable.drag_markers;
			global::AndroidServices.Resource.Drawable.icon = global::SpeedcamApp.Resource.Drawable.icon;
			global::AndroidServices.Resource.Drawable.speed_limit_eu = global::SpeedcamApp.Resource.Drawable.speed_limit_eu;
			global::AndroidServices.Resource.Drawable.speed_limit_lock_eu = global::SpeedcamApp.Resource.Drawable.speed_limit_lock_eu;
			global::AndroidServices.Resource.Drawable.speed_limit_lock_usa = global::SpeedcamApp.Resource.Drawable.speed_limit_lock_usa;
			global::AndroidServices.Resource.Drawable.speed_limit_usa = global::SpeedcamApp.Resource.Drawable.speed_limit_usa;
			global::AndroidServices.Resource.Drawable.speedalert_background = global::SpeedcamApp.Resource.Drawable.speedalert_background;
			global::AndroidServices.Resource.Drawable.speedalert_background_ex = global::SpeedcamApp.Resource.Drawable.speedalert_background_ex;
			global::AndroidServices.Resource.Id.ReportButton = global::SpeedcamApp.Resource.Id.ReportButton;
			global::AndroidServices.Resource.Id.SignSpeedLimit = global::SpeedcamApp.Resource.Id.SignSpeedLimit;
			global::AndroidServices.Resource.Id.SpeedOverlayBackground = global::SpeedcamApp.Resource.Id.SpeedOverlayBackground;
			global::AndroidServices.Resource.Id.ToggleButton = global::SpeedcamApp.Resource.Id.ToggleButton;
			global::AndroidServices.Resource.Id.imageWarningIcon = global::SpeedcamApp.Resource.Id.imageWarningIcon;
			global::AndroidServices.Resource.Id.itemViewVideoCheckBoxSelected = global::SpeedcamApp.Resource.Id.itemViewVideoCheckBoxSelected;
			global::AndroidServices.Resource.Id.itemViewVideoImageViewCloudState = global::SpeedcamApp.Resource.Id.itemViewVideoImageViewCloudState;
			global::AndroidServices.Resource.Id.itemViewVideoImageViewVideo = global::SpeedcamApp.Resource.Id.itemViewVideoImageViewVideo;
			global::AndroidServices.Resource.Id.itemViewVideoProgressBarVideoProcessing = global::SpeedcamApp.Resource.Id.itemViewVideoProgressBarVideoProcessing;
			global::AndroidServices.Resource.Id.itemViewVideoTextViewVideoDate = global::SpeedcamApp.Resource.Id.itemViewVideoTextViewVideoDate;
			global::AndroidServices.Resource.Id.itemViewVideoTextViewVideoInfo = global::SpeedcamApp.Resource.Id.itemViewVideoTextViewVideoInfo;
			global::AndroidServices.Resource.Id.itemViewVideoTextViewVideoName = global::SpeedcamApp.Resource.Id.itemViewVideoTextViewVideoName;
			global::AndroidServices.Resource.Id.textSpeed = global::SpeedcamApp.Resource.Id.textSpeed;
			global::AndroidServices.Resource.Id.textSpeedLimit = global::SpeedcamApp.Resource.Id.textSpeedLimit;
			global::AndroidServices.Resource.Id.textSpeedUnits = global::SpeedcamApp.Resource.Id.textSpeedUnits;
			global::AndroidServices.Resource.Id.textWarningDistance = global::SpeedcamApp.Resource.Id.textWarningDistance;
			global::AndroidServices.Resource.Id.textWarningStreet = global::SpeedcamApp.Resource.Id.textWarningStreet;
			global::AndroidServices.Resource.Layout.ReportButtonOverlay = global::SpeedcamApp.Resource.Layout.ReportButtonOverlay;
			global::AndroidServices.Resource.Layout.SpeedOverlay = global::SpeedcamApp.Resource.Layout.SpeedOverlay;
			global::AndroidServices.Resource.Layout.SpeedcamWarningOverlay = global::SpeedcamApp.Resource.Layout.SpeedcamWarningOverlay;
			global::AndroidServices.Resource.Layout.SpeedlimitOverlay = global::SpeedcamApp.Resource.Layout.SpeedlimitOverlay;
			global::AndroidServices.Resource.Layout.ToggleOverlay = global::SpeedcamApp.Resource.Layout.ToggleOverlay;
			global::AndroidServices.Resource.Layout.item_view_video = global::SpeedcamApp.Resource.Layout.item_view_video;
			global::AndroidServices.Resource.Mipmap.appicon = global::SpeedcamApp.Resource.Mipmap.appicon;
			global::AndroidServices.Resource.String.ApplicationName = global::SpeedcamApp.Resource.String.ApplicationName;
			global::AndroidServices.Resource.String.Hello = global::SpeedcamApp.Resource.String.Hello;
			global::AndroidServices.Resource.String.cancel = global::SpeedcamApp.Resource.String.cancel;
			global::AndroidServices.Resource.String.info = global::SpeedcamApp.Resource.String.info;
			global::AndroidServices.Resource.String.lock_file_locked = global::SpeedcamApp.Resource.String.lock_file_locked;
			global::AndroidServices.Resource.String.no = global::SpeedcamApp.Resource.String.no;
			global::AndroidServices.Resource.String.remove_video_question = global::SpeedcamApp.Resource.String.remove_video_question;
			global::AndroidServices.Resource.String.remove_videos_question = global::SpeedcamApp.Resource.String.remove_videos_question;
			global::AndroidServices.Resource.String.share_links_title = global::SpeedcamApp.Resource.String.share_links_title;
			global::AndroidServices.Resource.String.speedunit_kmh = global::SpeedcamApp.Resource.String.speedunit_kmh;
			global::AndroidServices.Resource.String.speedunit_mph = global::SpeedcamApp.Resource.String.speedunit_mph;
			global::AndroidServices.Resource.String.upload = global::SpeedcamApp.Resource.String.upload;
			global::AndroidServices.Resource.String.video_remove_lock_failed = global::SpeedcamApp.Resource.String.video_remove_lock_failed;
			global::AndroidServices.Resource.String.wifi_access_required = global::SpeedcamApp.Resource.String.wifi_access_required;
			global::AndroidServices.Resource.String.wifi_access_required_message = global::SpeedcamApp.Resource.String.wifi_access_required_message;
			global::AndroidServices.Resource.String.yes = global::SpeedcamApp.Resource.String.yes;
			global::EventHub.Resource.String.ApplicationName = global::SpeedcamApp.Resource.String.ApplicationName;
			global::EventHub.Resource.String.Hello = global::SpeedcamApp.Resource.String.Hello;
			global::Gcm.Client.Resource.String.library_name = global::SpeedcamApp.Resource.String.library_name;
			global::Xamarin.InAppBilling.Resource.String.library_name = global::SpeedcamApp.Resource.String.library_name;
		}

		public Resource()
		{
		}
		public partial class Animation
		{
			
			// aapt resource value: 0x7f040000
			public const int clockwise_rotation = 2130968576;
			
			// aapt resource value: 0x7f040003
			public const int refresh_warnings = 2130968579;
			
			// aapt resource value: 0x7f040001
			public const int slide_down = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int slide_up = 2130968578;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Animation() {
			}
		}
		
		public partial class Array
		{
			
			// aapt resource value: 0x7f0a001d
			public const int SpeedAlertModes = 2131361821;
			
			// aapt resource value: 0x7f0a0006
			public const int TTS_American_English = 2131361798;
			
			// aapt resource value: 0x7f0a0007
			public const int TTS_American_Spanish = 2131361799;
			
			// aapt resource value: 0x7f0a0008
			public const int TTS_Australian_English = 2131361800;
			
			// aapt resource value: 0x7f0a0009
			public const int TTS_British_English = 2131361801;
			
			// aapt resource value: 0x7f0a000a
			public const int TTS_Canadian_French = 2131361802;
			
			// aapt resource value: 0x7f0a000b
			public const int TTS_Czech = 2131361803;
			
			// aapt resource value: 0x7f0a000c
			public const int TTS_Dutch = 2131361804;
			
			// aapt resource value: 0x7f0a000d
			public const int TTS_Dutch_Belgian = 2131361805;
			
			// aapt resource value: 0x7f0a000e
			public const int TTS_Finnish = 2131361806;
			
			// aapt resource value: 0x7f0a000f
			public const int TTS_French = 2131361807;
			
			// aapt resource value: 0x7f0a0010
			public const int TTS_German = 2131361808;
			
			// aapt resource value: 0x7f0a0011
			public const int TTS_Italian = 2131361809;
			
			// aapt resource value: 0x7f0a0012
			public const int TTS_Mexican_Spanish = 2131361810;
			
			// aapt resource value: 0x7f0a0013
			public const int TTS_Polish = 2131361811;
			
			// aapt resource value: 0x7f0a0014
			public const int TTS_Portugues_de_Brasil = 2131361812;
			
			// aapt resource value: 0x7f0a0015
			public const int TTS_Portuguese = 2131361813;
			
			// aapt resource value: 0x7f0a0016
			public const int TTS_Russian = 2131361814;
			
			// aapt resource value: 0x7f0a0017
			public const int TTS_Slovak = 2131361815;
			
			// aapt resource value: 0x7f0a0018
			public const int TTS_Spanish = 2131361816;
			
			// aapt resource value: 0x7f0a0019
			public const int TTS_Turkish = 2131361817;
			
			// aapt resource value: 0x7f0a001a
			public const int TTS_infos = 2131361818;
			
			// aapt resource value: 0x7f0a001e
			public const int customer_service_answers = 2131361822;
			
			// aapt resource value: 0x7f0a001f
			public const int customer_service_questions = 2131361823;
			
			// aapt resource value: 0x7f0a001c
			public const int help_answers = 2131361820;
			
			// aapt resource value: 0x7f0a001b
			public const int help_questions = 2131361819;
			
			// aapt resource value: 0x7f0a0004
			public const int overlay_size_listentries = 2131361796;
			
			// aapt resource value: 0x7f0a0005
			public const int overlay_size_listvalues = 2131361797;
			
			// aapt resource value: 0x7f0a0000
			public const int pref_language_entries = 2131361792;
			
			// aapt resource value: 0x7f0a0001
			public const int pref_language_values = 2131361793;
			
			// aapt resource value: 0x7f0a0002
			public const int pref_speedalert_entries = 2131361794;
			
			// aapt resource value: 0x7f0a0003
			public const int pref_speedalert_values = 2131361795;
			
			// aapt resource value: 0x7f0a0020
			public const int supported_language_codes_array = 2131361824;
			
			// aapt resource value: 0x7f0a0021
			public const int voices = 2131361825;
			
			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Array() {
			}
		}
		
		public partial class Attribute
		{
			
			// aapt resource value: 0x7f010001
			public const int cameraBearing = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int cameraTargetLat = 2130771970;
			
			// aapt resource value: 0x7f010003
			public const int cameraTargetLng = 2130771971;
			
			// aapt resource value: 0x7f010004
			public const int cameraTilt = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int cameraZoom = 2130771973;
			
			// aapt resource value: 0x7f010015
			public const int centered = 2130771989;
			
			// aapt resource value: 0x7f010012
			public const int circleCrop = 2130771986;
			
			// aapt resource value: 0x7f010016
			public const int fillColor = 2130771990;
			
			// aapt resource value: 0x7f010013
			public const int fontName = 2130771987;
			
			// aapt resource value: 0x7f010011
			public const int imageAspectRatio = 2130771985;
			
			// aapt resource value: 0x7f010010
			public const int imageAspectRatioAdjust = 2130771984;
			
			// aapt resource value: 0x7f010006
			public const int liteMode = 2130771974;
			
			// aapt resource value: 0x7f010000
			public const int mapType = 2130771968;
			
			// aapt resource value: 0x7f010018
			public const int orientation = 2130771992;
			
			// aapt resource value: 0x7f010017
			public const int pageColor = 2130771991;
			
			// aapt resource value: 0x7f010019
			public const int radius = 2130771993;
			
			// aapt resource value: 0x7f01001a
			public const int snap = 2130771994;
			
			// aapt resource value: 0x7f01001b
			public const int strokeColor = 2130771995;
			
			// aapt resource value: 0x7f01001c
			public const int strokeWidth = 2130771996;
			
			// aapt resource value: 0x7f010007
			public const int uiCompass = 2130771975;
			
			// aapt resource value: 0x7f01000f
			public const int uiMapToolbar = 2130771983;
			
			// aapt resource value: 0x7f010008
			public const int uiRotateGestures = 2130771976;
			
			// aapt resource value: 0x7f010009
			public const int uiScrollGestures = 2130771977;
			
			// aapt resource value: 0x7f01000a
			public const int uiTiltGestures = 2130771978;
			
			// aapt resource value: 0x7f01000b
			public const int uiZoomControls = 2130771979;
			
			// aapt resource value: 0x7f01000c
			public const int uiZoomGestures = 2130771980;
			
			// aapt resource value: 0x7f01000d
			public const int useViewLifecycle = 2130771981;
			
			// aapt resource value: 0x7f01000e
			public const int zOrderOnTop = 2130771982;
			
			// aapt resource value: 0x7f010014
			public const int vpiCirclePageIndicatorStyle = 2130771988;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Attribute() {
			}
		}
		
		public partial class Boolean
		{
			
			// aapt resource value: 0x7f0c0000
			public const int default_circle_indicator_centered = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int default_circle_indicator_snap = 2131492865;
			
			static Boolean() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Boolean() {
			}
		}
		
		public partial class Color
		{
			
			// aapt resource value: 0x7f080024
			public const int AlertColor = 2131230756;
			
			// aapt resource value: 0x7f080012
			public const int BlueDark = 2131230738;
			
			// aapt resource value: 0x7f080011
			public const int BlueLight = 2131230737;
			
			// aapt resource value: 0x7f080013
			public const int Orange = 2131230739;
			
			// aapt resource value: 0x7f080014
			public const int CyradexActionBarBackground = 2131230740;
			
			// aapt resource value: 0x7f080015
			public const int CyradexActionBarText = 2131230741;
			
			// aapt resource value: 0x7f080019
			public const int CyradexListBackground = 2131230745;
			
			// aapt resource value: 0x7f08001f
			public const int CyradexListDividerLine = 2131230751;
			
			// aapt resource value: 0x7f08001b
			public const int CyradexListGroupBackground = 2131230747;
			
			// aapt resource value: 0x7f08001a
			public const int CyradexListGroupText = 2131230746;
			
			// aapt resource value: 0x7f08001c
			public const int CyradexListTextPrimary = 2131230748;
			
			// aapt resource value: 0x7f08001e
			public const int CyradexListTextSecondaryDark = 2131230750;
			
			// aapt resource value: 0x7f08001d
			public const int CyradexListTextSecondaryLight = 2131230749;
			
			// aapt resource value: 0x7f080016
			public const int CyradexTabBarBackground = 2131230742;
			
			// aapt resource value: 0x7f080017
			public const int CyradexTabBarTextSelected = 2131230743;
			
			// aapt resource value: 0x7f080018
			public const int CyradexTabBarTextUnselected = 2131230744;
			
			// aapt resource value: 0x7f08000f
			public const int bluebg = 2131230735;
			
			// aapt resource value: 0x7f080020
			public const int ButtonColors = 2131230752;
			
			// aapt resource value: 0x7f080009
			public const int common_action_bar_splitter = 2131230729;
			
			// aapt resource value: 0x7f080000
			public const int common_signin_btn_dark_text_default = 2131230720;
			
			// aapt resource value: 0x7f080002
			public const int common_signin_btn_dark_text_disabled = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int common_signin_btn_dark_text_focused = 2131230723;
			
			// aapt resource value: 0x7f080001
			public const int common_signin_btn_dark_text_pressed = 2131230721;
			
			// aapt resource value: 0x7f080008
			public const int common_signin_btn_default_background = 2131230728;
			
			// aapt resource value: 0x7f080004
			public const int common_signin_btn_light_text_default = 2131230724;
			
			// aapt resource value: 0x7f080006
			public const int common_signin_btn_light_text_disabled = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int common_signin_btn_light_text_focused = 2131230727;
			
			// aapt resource value: 0x7f080005
			public const int common_signin_btn_light_text_pressed = 2131230725;
			
			// aapt resource value: 0x7f080021
			public const int common_signin_btn_text_dark = 2131230753;
			
			// aapt resource value: 0x7f080022
			public const int common_signin_btn_text_light = 2131230754;
			
			// aapt resource value: 0x7f08000a
			public const int default_circle_indicator_fill_color = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int default_circle_indicator_page_color = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int default_circle_indicator_stroke_color = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int fashionPurple = 2131230733;
			
			// aapt resource value: 0x7f08000e
			public const int listGray = 2131230734;
			
			// aapt resource value: 0x7f080025
			public const int preference_background_color = 2131230757;
			
			// aapt resource value: 0x7f080010
			public const int redbg = 2131230736;
			
			// aapt resource value: 0x7f080023
			public const int speedcamList = 2131230755;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Color() {
			}
		}
		
		public partial class Dimension
		{
			
			// aapt resource value: 0x7f0b0001
			public const int default_circle_indicator_radius = 2131427329;
			
			// aapt resource value: 0x7f0b0002
			public const int default_circle_indicator_stroke_width = 2131427330;
			
			// aapt resource value: 0x7f0b0000
			public const int slidingmenu_width = 2131427328;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Dimension() {
			}
		}
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int accident_warning = 2130837504;
			
			// aapt resource value: 0x7f0200fa
			public const int alert_camtrafficlight = 2130837754;
			
			// aapt resource value: 0x7f0200fb
			public const int alert_laser = 2130837755;
			
			// aapt resource value: 0x7f0200fc
			public const int alert_police = 2130837756;
			
			// aapt resource value: 0x7f0200fd
			public const int alert_policecar = 2130837757;
			
			// aapt resource value: 0x7f0200fe
			public const int alert_van = 2130837758;
			
			// aapt resource value: 0x7f0200ff
			public const int alert_yellow_camera = 2130837759;
			
			// aapt resource value: 0x7f020100
			public const int background1_laser = 2130837760;
			
			// aapt resource value: 0x7f020101
			public const int background1_peda = 2130837761;
			
			// aapt resource value: 0x7f020102
			public const int Background_Gradient = 2130837762;
			
			// aapt resource value: 0x7f020103
			public const int Background_Gradient_Horizontal = 2130837763;
			
			// aapt resource value: 0x7f020001
			public const int banner_close = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int bg_dark = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int black_gradient = 2130837507;
			
			// aapt resource value: 0x7f020104
			public const int blackbox = 2130837764;
			
			// aapt resource value: 0x7f020105
			public const int blackbox_transparent = 2130837765;
			
			// aapt resource value: 0x7f020004
			public const int btn_blue = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int btn_map_minus = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int btn_map_plus = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int btn_record = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int btn_report = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int btn_save = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int btn_settings = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int btn_share = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int btn_stop = 2130837516;
			
			// aapt resource value: 0x7f020106
			public const int button_down_collapsed = 2130837766;
			
			// aapt resource value: 0x7f020107
			public const int button_up_expanded = 2130837767;
			
			// aapt resource value: 0x7f020108
			public const int buttonOffC = 2130837768;
			
			// aapt resource value: 0x7f020109
			public const int buttonOnA = 2130837769;
			
			// aapt resource value: 0x7f02000d
			public const int camera_warning = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int closure_warning = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int cloud_android = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int cluster_blue = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int cluster_green = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int cluster_red = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int common_full_open_on_phone = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int common_ic_googleplayservices = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int common_signin_btn_icon_dark = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int common_signin_btn_icon_disabled_dark = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int common_signin_btn_icon_disabled_focus_dark = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int common_signin_btn_icon_disabled_focus_light = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int common_signin_btn_icon_disabled_light = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int common_signin_btn_icon_focus_dark = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int common_signin_btn_icon_focus_light = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int common_signin_btn_icon_light = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int common_signin_btn_icon_normal_dark = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int common_signin_btn_icon_normal_light = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int common_signin_btn_icon_pressed_dark = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int common_signin_btn_icon_pressed_light = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int common_signin_btn_text_dark = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int common_signin_btn_text_disabled_dark = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int common_signin_btn_text_disabled_focus_dark = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int common_signin_btn_text_disabled_focus_light = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int common_signin_btn_text_disabled_light = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int common_signin_btn_text_focus_dark = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int common_signin_btn_text_focus_light = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int common_signin_btn_text_light = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int common_signin_btn_text_normal_dark = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int common_signin_btn_text_normal_light = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int common_signin_btn_text_pressed_dark = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int common_signin_btn_text_pressed_light = 2130837548;
			
			// aapt resource value: 0x7f02010a
			public const int compare_thumb = 2130837770;
			
			// aapt resource value: 0x7f02010b
			public const int compare_thumb_transparent = 2130837771;
			
			// aapt resource value: 0x7f02002d
			public const int compass = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int confirm = 2130837550;
			
			// aapt resource value: 0x7f02010c
			public const int core_traffic_button = 2130837772;
			
			// aapt resource value: 0x7f02010d
			public const int core_traffic_button_disable = 2130837773;
			
			// aapt resource value: 0x7f02010e
			public const int count1 = 2130837774;
			
			// aapt resource value: 0x7f02010f
			public const int count2 = 2130837775;
			
			// aapt resource value: 0x7f020110
			public const int count3 = 2130837776;
			
			// aapt resource value: 0x7f020111
			public const int count4 = 2130837777;
			
			// aapt resource value: 0x7f020112
			public const int count5 = 2130837778;
			
			// aapt resource value: 0x7f02002f
			public const int countdown_1 = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int countdown_2 = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int countdown_3 = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int countdown_4 = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int countdown_5 = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int dangerzone = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int DangerZoneGradientBG = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int dashcam_unlock = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int dbg_sipka = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int dismiss = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int distance_bubble = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int flg_aus = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int flg_bel = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int flg_bra = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int flg_can = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int flg_cze = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int flg_deu = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int flg_esp = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int flg_fin = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int flg_fra = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int flg_gbr = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int flg_ita = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int flg_nld = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int flg_pol = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int flg_prt = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int flg_rus = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int flg_svk = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int flg_tur = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int flg_usa = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int free_assistent = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int free_dashboard = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int free_speedcams = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int free_triplog = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int help_icon = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int HUD_accident = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int HUD_camera = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int HUD_closure = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int HUD_danger = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int HUD_danger_zone = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int HUD_police = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int HUD_redlight = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int HUD_school = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int hud_speed_limit = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int hud_speed_limit_mph = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int hud_speed_limit_mph_unlock = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int hud_speed_limit_unlock = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int HUD_traffic = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int hud_warning_unlock = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int ic_action_back = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int ic_action_discard = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int ic_action_email = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int ic_action_import_export = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int ic_folder_open_white_24dp = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int ic_folder_white_24dp = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int ic_menu = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int ic_pin_closure = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int ic_pin_incident = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int ic_pin_police = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int ic_pin_redlight = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int ic_pin_schoolzone = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int ic_pin_speedcam = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int ic_pin_traffic = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int ic_plusone_medium_off_client = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int ic_plusone_small_off_client = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int ic_plusone_standard_off_client = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int ic_plusone_tall_off_client = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int Icon = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int line = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int map_2d_lock = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int map_2d_unlock = 2130837620;
			
			// aapt resource value: 0x7f020075
			public const int map_3d_lock = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int map_3d_unlock = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int map_minus = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int map_minus_click = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int map_plus = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int map_plus_click = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int map_position = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int my_side = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int navigate_icon = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int notificationIconSmall = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int other_side = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int overlay_dragRect = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int pin_finish = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int pin_start = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int police_warning = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int powered_by_google_dark = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int powered_by_google_light = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int premium_active_icon = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int premium_dashcam = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int premium_go_icon = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int premium_HUD_01 = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int premium_layout = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int premium_speedcams = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int premium_speedlimits = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int premium_voices = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int radar_accident_blue = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int radar_accident_orange = 2130837647;
			
			// aapt resource value: 0x7f020090
			public const int radar_background = 2130837648;
			
			// aapt resource value: 0x7f020091
			public const int radar_background_landscape = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int radar_car_circle = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int radar_closure_blue = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int radar_closure_orange = 2130837652;
			
			// aapt resource value: 0x7f020095
			public const int radar_danger_blue = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int radar_danger_orange = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int radar_dot_blue = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int radar_dot_orange = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int radar_police_blue = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public const int radar_police_orange = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int radar_redlight_blue = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int radar_redlight_orange = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public const int radar_school_blue = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public const int radar_school_orange = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public const int radar_speedcam_blue = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public const int radar_speedcam_orange = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public const int radar_traffic_blue = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public const int radar_traffic_orange = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public const int rec_unlock = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public const int record = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public const int record_click = 2130837669;
			
			// aapt resource value: 0x7f0200a6
			public const int recordings_icon = 2130837670;
			
			// aapt resource value: 0x7f0200a7
			public const int rectBlueButton = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public const int rectBlueGradientButton = 2130837672;
			
			// aapt resource value: 0x7f0200a9
			public const int rectGrayButton = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public const int rectGreenGradientButton = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public const int rectWhiteButton = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int redlight_warning = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public const int refresh = 2130837677;
			
			// aapt resource value: 0x7f0200ae
			public const int report = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public const int report_accident = 2130837679;
			
			// aapt resource value: 0x7f0200b0
			public const int report_camera = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public const int report_click = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public const int report_closure = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public const int report_police = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public const int report_school = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public const int report_traffic = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public const int roundBlueButton = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public const int roundButton = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public const int roundTextView = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public const int route = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public const int save = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public const int save_click = 2130837691;
			
			// aapt resource value: 0x7f0200bc
			public const int school_zone_warning = 2130837692;
			
			// aapt resource value: 0x7f0200bd
			public const int scrollbar_vertical_thumb = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public const int settings_icon = 2130837694;
			
			// aapt resource value: 0x7f0200bf
			public const int shadow = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public const int share = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public const int share_click = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public const int smile_happy = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public const int smile_sad = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public const int speed = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public const int speed_alert = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public const int speed_limit_eu = 2130837702;
			
			// aapt resource value: 0x7f0200c7
			public const int speed_limit_mph = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public const int speed_limit_mph_unlock = 2130837704;
			
			// aapt resource value: 0x7f0200c9
			public const int speed_limit_unlock = 2130837705;
			
			// aapt resource value: 0x7f0200ca
			public const int speedometer_color = 2130837706;
			
			// aapt resource value: 0x7f0200cb
			public const int speedometer_empty = 2130837707;
			
			// aapt resource value: 0x7f0200cc
			public const int speedometer_speed_alert_color = 2130837708;
			
			// aapt resource value: 0x7f0200cd
			public const int speedometer_speed_alert_empty = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public const int splash = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public const int splash_logo = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public const int splashBottom = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public const int splashBottomImage = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public const int stop = 2130837714;
			
			// aapt resource value: 0x7f0200d3
			public const int stop_click = 2130837715;
			
			// aapt resource value: 0x7f0200d4
			public const int success_raw = 2130837716;
			
			// aapt resource value: 0x7f0200d5
			public const int cyradex = 2130837717;
			
			// aapt resource value: 0x7f020113
			public const int Dot = 2130837779;
			
			// aapt resource value: 0x7f020114
			public const int drag_markers = 2130837780;
			
			// aapt resource value: 0x7f020115
			public const int ExclamationMark = 2130837781;
			
			// aapt resource value: 0x7f020116
			public const int eye_map_button_follow_states = 2130837782;
			
			// aapt resource value: 0x7f020117
			public const int eye_map_button_follow_states_center = 2130837783;
			
			// aapt resource value: 0x7f020118
			public const int eye_map_button_follow_states_style_1 = 2130837784;
			
			// aapt resource value: 0x7f020119
			public const int eye_map_button_follow_states_style_1_center = 2130837785;
			
			// aapt resource value: 0x7f02011a
			public const int fixed_forward = 2130837786;
			
			// aapt resource value: 0x7f02011b
			public const int fixed_rear = 2130837787;
			
			// aapt resource value: 0x7f02011c
			public const int folder = 2130837788;
			
			// aapt resource value: 0x7f02011d
			public const int HudWar_Distance = 2130837789;
			
			// aapt resource value: 0x7f02011e
			public const int HudWar_SignCategory = 2130837790;
			
			// aapt resource value: 0x7f02011f
			public const int HudWar_SignDanger = 2130837791;
			
			// aapt resource value: 0x7f020120
			public const int HudWar_SignDangerZone = 2130837792;
			
			// aapt resource value: 0x7f020121
			public const int HudWar_SignFixed = 2130837793;
			
			// aapt resource value: 0x7f020122
			public const int HudWar_SignHitBoth = 2130837794;
			
			// aapt resource value: 0x7f020123
			public const int HudWar_SignInc = 2130837795;
			
			// aapt resource value: 0x7f020124
			public const int HudWar_SignRLC = 2130837796;
			
			// aapt resource value: 0x7f020125
			public const int HudWar_SignSection = 2130837797;
			
			// aapt resource value: 0x7f020126
			public const int ic_dialog_warning = 2130837798;
			
			// aapt resource value: 0x7f020127
			public const int ic_home = 2130837799;
			
			// aapt resource value: 0x7f020128
			public const int ic_sign_blue = 2130837800;
			
			// aapt resource value: 0x7f020129
			public const int ic_sign_red = 2130837801;
			
			// aapt resource value: 0x7f02012a
			public const int ic_unlock_blue_bg = 2130837802;
			
			// aapt resource value: 0x7f02012b
			public const int ic_unlock_red_bg = 2130837803;
			
			// aapt resource value: 0x7f02012c
			public const int ic_warning = 2130837804;
			
			// aapt resource value: 0x7f02012d
			public const int ic_work = 2130837805;
			
			// aapt resource value: 0x7f02012e
			public const int icon = 2130837806;
			
			// aapt resource value: 0x7f02012f
			public const int icon_camera_record_disable_orange_50 = 2130837807;
			
			// aapt resource value: 0x7f020130
			public const int item_camera = 2130837808;
			
			// aapt resource value: 0x7f020131
			public const int item_camera_mirrored = 2130837809;
			
			// aapt resource value: 0x7f020132
			public const int map_pin = 2130837810;
			
			// aapt resource value: 0x7f020133
			public const int map_pin_origin = 2130837811;
			
			// aapt resource value: 0x7f020134
			public const int marker = 2130837812;
			
			// aapt resource value: 0x7f020135
			public const int marker_start = 2130837813;
			
			// aapt resource value: 0x7f020136
			public const int menu2_recorded = 2130837814;
			
			// aapt resource value: 0x7f020137
			public const int menu3_premium_locked = 2130837815;
			
			// aapt resource value: 0x7f020138
			public const int menu3b_premium_unlocked = 2130837816;
			
			// aapt resource value: 0x7f020139
			public const int menu4_settings = 2130837817;
			
			// aapt resource value: 0x7f02013a
			public const int menu5_triplog = 2130837818;
			
			// aapt resource value: 0x7f02013b
			public const int menu6_help = 2130837819;
			
			// aapt resource value: 0x7f02013c
			public const int menu7b_route = 2130837820;
			
			// aapt resource value: 0x7f02013d
			public const int mileLia_navigation_arrow = 2130837821;
			
			// aapt resource value: 0x7f02013e
			public const int Reddish_Background = 2130837822;
			
			// aapt resource value: 0x7f02013f
			public const int ReddishSpeedmeter = 2130837823;
			
			// aapt resource value: 0x7f020140
			public const int redlight = 2130837824;
			
			// aapt resource value: 0x7f020141
			public const int redlight_50 = 2130837825;
			
			// aapt resource value: 0x7f020142
			public const int redlight_50_transparent = 2130837826;
			
			// aapt resource value: 0x7f020143
			public const int section = 2130837827;
			
			// aapt resource value: 0x7f020144
			public const int speed_limit_lock_eu = 2130837828;
			
			// aapt resource value: 0x7f020145
			public const int speed_limit_lock_usa = 2130837829;
			
			// aapt resource value: 0x7f020146
			public const int speed_limit_usa = 2130837830;
			
			// aapt resource value: 0x7f020147
			public const int speed_ward_border_red = 2130837831;
			
			// aapt resource value: 0x7f020148
			public const int speed_ward_border_white = 2130837832;
			
			// aapt resource value: 0x7f020149
			public const int speedalert_background = 2130837833;
			
			// aapt resource value: 0x7f02014a
			public const int speedalert_background_ex = 2130837834;
			
			// aapt resource value: 0x7f02014b
			public const int speedcam5 = 2130837835;
			
			// aapt resource value: 0x7f02014c
			public const int speedcam_50_ag = 2130837836;
			
			// aapt resource value: 0x7f02014d
			public const int speedcam_50_ag_transparent = 2130837837;
			
			// aapt resource value: 0x7f02014e
			public const int speedcam_50_r = 2130837838;
			
			// aapt resource value: 0x7f02014f
			public const int speedcam_50_r_transparent = 2130837839;
			
			// aapt resource value: 0x7f020150
			public const int speedcam_detection_icon = 2130837840;
			
			// aapt resource value: 0x7f020151
			public const int speedcam_layout_outer_background_landscape = 2130837841;
			
			// aapt resource value: 0x7f020152
			public const int speedcam_layout_outer_background_portrait = 2130837842;
			
			// aapt resource value: 0x7f020153
			public const int speedcam_warning = 2130837843;
			
			// aapt resource value: 0x7f020154
			public const int SpeedLimitAlert = 2130837844;
			
			// aapt resource value: 0x7f020155
			public const int SpeedlimitSign = 2130837845;
			
			// aapt resource value: 0x7f020156
			public const int SpeedlimitSignMpH = 2130837846;
			
			// aapt resource value: 0x7f020157
			public const int speedtrap_50 = 2130837847;
			
			// aapt resource value: 0x7f020158
			public const int speedtrap_50_transparent = 2130837848;
			
			// aapt resource value: 0x7f0200d6
			public const int tab_indicator = 2130837718;
			
			// aapt resource value: 0x7f0200d7
			public const int tab_selected = 2130837719;
			
			// aapt resource value: 0x7f0200d8
			public const int tab_selected_focused_cyradex = 2130837720;
			
			// aapt resource value: 0x7f0200d9
			public const int tab_selected_pressed = 2130837721;
			
			// aapt resource value: 0x7f0200da
			public const int tab_selected_pressed_cyradex = 2130837722;
			
			// aapt resource value: 0x7f0200db
			public const int tab_selected_cyradex = 2130837723;
			
			// aapt resource value: 0x7f0200dc
			public const int tab_text_color = 2130837724;
			
			// aapt resource value: 0x7f0200dd
			public const int tab_unselected_focused_cyradex = 2130837725;
			
			// aapt resource value: 0x7f0200de
			public const int tab_unselected_pressed = 2130837726;
			
			// aapt resource value: 0x7f0200df
			public const int tab_unselected_pressed_cyradex = 2130837727;
			
			// aapt resource value: 0x7f0200e0
			public const int tab_unselected_cyradex = 2130837728;
			
			// aapt resource value: 0x7f020159
			public const int TeaserBgBlackbox = 2130837849;
			
			// aapt resource value: 0x7f02015a
			public const int TeaserBgOverlay = 2130837850;
			
			// aapt resource value: 0x7f02015b
			public const int TeaserBgSpeedCameras = 2130837851;
			
			// aapt resource value: 0x7f02015c
			public const int TeaserBgSpeedLimits = 2130837852;
			
			// aapt resource value: 0x7f02015d
			public const int TeaserBgTTS = 2130837853;
			
			// aapt resource value: 0x7f02015e
			public const int TeaserPhoneHud = 2130837854;
			
			// aapt resource value: 0x7f02015f
			public const int traffic = 2130837855;
			
			// aapt resource value: 0x7f020160
			public const int traffic_ligths_50 = 2130837856;
			
			// aapt resource value: 0x7f020161
			public const int traffic_ligths_50_transparent = 2130837857;
			
			// aapt resource value: 0x7f0200e1
			public const int traffic_off = 2130837729;
			
			// aapt resource value: 0x7f0200e2
			public const int traffic_on = 2130837730;
			
			// aapt resource value: 0x7f020162
			public const int traffic_warden = 2130837858;
			
			// aapt resource value: 0x7f0200e3
			public const int traffic_warning = 2130837731;
			
			// aapt resource value: 0x7f020163
			public const int trafficmobile = 2130837859;
			
			// aapt resource value: 0x7f0200e4
			public const int triplog_icon = 2130837732;
			
			// aapt resource value: 0x7f0200e5
			public const int ucho_hide = 2130837733;
			
			// aapt resource value: 0x7f0200e6
			public const int ucho_show = 2130837734;
			
			// aapt resource value: 0x7f0200e7
			public const int VerticalProgressBar = 2130837735;
			
			// aapt resource value: 0x7f020164
			public const int VeryPink_Background = 2130837860;
			
			// aapt resource value: 0x7f020165
			public const int VeryPinkSpeedmeter = 2130837861;
			
			// aapt resource value: 0x7f0200e8
			public const int video_logo = 2130837736;
			
			// aapt resource value: 0x7f020166
			public const int warning = 2130837862;
			
			// aapt resource value: 0x7f0200e9
			public const int WarningGradientBG = 2130837737;
			
			// aapt resource value: 0x7f0200ea
			public const int WarningGradientBGLand = 2130837738;
			
			// aapt resource value: 0x7f0200eb
			public const int widget_background_header = 2130837739;
			
			// aapt resource value: 0x7f0200ec
			public const int widget_background_main = 2130837740;
			
			// aapt resource value: 0x7f0200ed
			public const int widget_home = 2130837741;
			
			// aapt resource value: 0x7f0200ee
			public const int widget_map_home = 2130837742;
			
			// aapt resource value: 0x7f0200ef
			public const int widget_map_work = 2130837743;
			
			// aapt resource value: 0x7f0200f0
			public const int widget_preview = 2130837744;
			
			// aapt resource value: 0x7f0200f1
			public const int widget_refresh = 2130837745;
			
			// aapt resource value: 0x7f0200f2
			public const int widget_reports = 2130837746;
			
			// aapt resource value: 0x7f0200f3
			public const int widget_traffic = 2130837747;
			
			// aapt resource value: 0x7f0200f4
			public const int widget_work = 2130837748;
			
			// aapt resource value: 0x7f0200f5
			public const int zoneWarningBg = 2130837749;
			
			// aapt resource value: 0x7f0200f6
			public const int zoom_in = 2130837750;
			
			// aapt resource value: 0x7f0200f7
			public const int zoom_in2 = 2130837751;
			
			// aapt resource value: 0x7f0200f8
			public const int zoom_out = 2130837752;
			
			// aapt resource value: 0x7f0200f9
			public const int zoom_out2 = 2130837753;
			
			// aapt resource value: 0x7f020167
			public const int zoomin_pressed = 2130837863;
			
			// aapt resource value: 0x7f020168
			public const int zoomin_unpressed = 2130837864;
			
			// aapt resource value: 0x7f020169
			public const int zoomout_pressed = 2130837865;
			
			// aapt resource value: 0x7f02016a
			public const int zoomout_unpressed = 2130837866;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Drawable() {
			}
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7f0e0166
			public const int DashboardParent = 2131624294;
			
			// aapt resource value: 0x7f0e0167
			public const int DashboardStatusBackground = 2131624295;
			
			// aapt resource value: 0x7f0e000f
			public const int DashcamDangerZone = 2131623951;
			
			// aapt resource value: 0x7f0e000d
			public const int DashcamStatusBar = 2131623949;
			
			// aapt resource value: 0x7f0e0168
			public const int EmailAddress = 2131624296;
			
			// aapt resource value: 0x7f0e0169
			public const int HUD_DashboardHolder = 2131624297;
			
			// aapt resource value: 0x7f0e016a
			public const int HUD_InfoService_Imperial = 2131624298;
			
			// aapt resource value: 0x7f0e016b
			public const int HUD_InfoService_Metric = 2131624299;
			
			// aapt resource value: 0x7f0e016c
			public const int HUD_Layout = 2131624300;
			
			// aapt resource value: 0x7f0e016d
			public const int HUD_Speed_Imperial = 2131624301;
			
			// aapt resource value: 0x7f0e016e
			public const int HUD_Speed_Metric = 2131624302;
			
			// aapt resource value: 0x7f0e016f
			public const int HUD_SpeedlimitImperialSign = 2131624303;
			
			// aapt resource value: 0x7f0e0170
			public const int HUD_SpeedlimitImperialText = 2131624304;
			
			// aapt resource value: 0x7f0e0171
			public const int HUD_SpeedlimitMetricText = 2131624305;
			
			// aapt resource value: 0x7f0e0172
			public const int HUD_Speedlimit_Imperial = 2131624306;
			
			// aapt resource value: 0x7f0e0173
			public const int HUD_Speedlimit_Metric = 2131624307;
			
			// aapt resource value: 0x7f0e0174
			public const int HUD_WarningSignDistance = 2131624308;
			
			// aapt resource value: 0x7f0e0175
			public const int HUD_WarningSignDistanceIcon = 2131624309;
			
			// aapt resource value: 0x7f0e0176
			public const int HUD_WarningSignDistanceValue = 2131624310;
			
			// aapt resource value: 0x7f0e0000
			public const int LIST_TAG_ID = 2131623936;
			
			// aapt resource value: 0x7f0e008a
			public const int Landscape_RadarScreen = 2131624074;
			
			// aapt resource value: 0x7f0e0177
			public const int LocationInfo = 2131624311;
			
			// aapt resource value: 0x7f0e0178
			public const int LocationInfoLayout = 2131624312;
			
			// aapt resource value: 0x7f0e0030
			public const int Main_RadarScreen = 2131623984;
			
			// aapt resource value: 0x7f0e002c
			public const int MapDangerZone = 2131623980;
			
			// aapt resource value: 0x7f0e002a
			public const int MapStatusBar = 2131623978;
			
			// aapt resource value: 0x7f0e0058
			public const int MessageImage = 2131624024;
			
			// aapt resource value: 0x7f0e0056
			public const int MessageLayout = 2131624022;
			
			// aapt resource value: 0x7f0e0059
			public const int MessageText = 2131624025;
			
			// aapt resource value: 0x7f0e0131
			public const int MetaDataText = 2131624241;
			
			// aapt resource value: 0x7f0e0087
			public const int RadarBackground_RadarScreen = 2131624071;
			
			// aapt resource value: 0x7f0e0086
			public const int RadarContent_RadarScreen = 2131624070;
			
			// aapt resource value: 0x7f0e0033
			public const int RadarDangerZone = 2131623987;
			
			// aapt resource value: 0x7f0e0179
			public const int RadarDashboard_BlackboxButton = 2131624313;
			
			// aapt resource value: 0x7f0e017a
			public const int RadarDashboard_ReportButton = 2131624314;
			
			// aapt resource value: 0x7f0e0088
			public const int RadarItemsImage_RadarScreen = 2131624072;
			
			// aapt resource value: 0x7f0e0032
			public const int RadarLayout_RadarScreen = 2131623986;
			
			// aapt resource value: 0x7f0e0031
			public const int RadarStatusBar = 2131623985;
			
			// aapt resource value: 0x7f0e0089
			public const int Radar_RadarScreen = 2131624073;
			
			// aapt resource value: 0x7f0e017b
			public const int ReportButton = 2131624315;
			
			// aapt resource value: 0x7f0e0098
			public const int ReportButtonDetailButtonLayout = 2131624088;
			
			// aapt resource value: 0x7f0e009a
			public const int ReportButtonDetailCounterImage = 2131624090;
			
			// aapt resource value: 0x7f0e009b
			public const int ReportButtonDetailCounterNumber = 2131624091;
			
			// aapt resource value: 0x7f0e0097
			public const int ReportButtonDetailImage = 2131624087;
			
			// aapt resource value: 0x7f0e0096
			public const int ReportButtonDetailImageLayout = 2131624086;
			
			// aapt resource value: 0x7f0e009c
			public const int ReportButtonDetailMessageLayout = 2131624092;
			
			// aapt resource value: 0x7f0e009d
			public const int ReportButtonDetailMessageText = 2131624093;
			
			// aapt resource value: 0x7f0e008f
			public const int ReportButtonDetailMySideLayout = 2131624079;
			
			// aapt resource value: 0x7f0e0090
			public const int ReportButtonDetailOption1Image = 2131624080;
			
			// aapt resource value: 0x7f0e0091
			public const int ReportButtonDetailOption1Text = 2131624081;
			
			// aapt resource value: 0x7f0e0094
			public const int ReportButtonDetailOption2Image = 2131624084;
			
			// aapt resource value: 0x7f0e0095
			public const int ReportButtonDetailOption2Text = 2131624085;
			
			// aapt resource value: 0x7f0e0093
			public const int ReportButtonDetailOtherSideLayout = 2131624083;
			
			// aapt resource value: 0x7f0e008e
			public const int ReportButtonDetailTitle = 2131624078;
			
			// aapt resource value: 0x7f0e00a1
			public const int ReportCameraLayout = 2131624097;
			
			// aapt resource value: 0x7f0e00a8
			public const int ReportClosureLayout = 2131624104;
			
			// aapt resource value: 0x7f0e00a7
			public const int ReportDangerLayout = 2131624103;
			
			// aapt resource value: 0x7f0e008c
			public const int ReportDetailBackgroundLayout = 2131624076;
			
			// aapt resource value: 0x7f0e008d
			public const int ReportDetailLayout = 2131624077;
			
			// aapt resource value: 0x7f0e017c
			public const int ReportFragmentContainer = 2131624316;
			
			// aapt resource value: 0x7f0e009e
			public const int ReportMainBackgroundLayout = 2131624094;
			
			// aapt resource value: 0x7f0e00a2
			public const int ReportMainItemImage = 2131624098;
			
			// aapt resource value: 0x7f0e00a3
			public const int ReportMainItemText = 2131624099;
			
			// aapt resource value: 0x7f0e009f
			public const int ReportMainLayout = 2131624095;
			
			// aapt resource value: 0x7f0e00a4
			public const int ReportPoliceLayout = 2131624100;
			
			// aapt resource value: 0x7f0e00a9
			public const int ReportSchoolZoneLayout = 2131624105;
			
			// aapt resource value: 0x7f0e017d
			public const int ReportTargetsOptionAccident = 2131624317;
			
			// aapt resource value: 0x7f0e017e
			public const int ReportTargetsOptionBadWeather = 2131624318;
			
			// aapt resource value: 0x7f0e017f
			public const int ReportTargetsOptionCamera = 2131624319;
			
			// aapt resource value: 0x7f0e0180
			public const int ReportTargetsOptionRoadHazard = 2131624320;
			
			// aapt resource value: 0x7f0e0181
			public const int ReportTargetsOptionSpeedLimit = 2131624321;
			
			// aapt resource value: 0x7f0e0182
			public const int ReportTargetsOptionTraffic = 2131624322;
			
			// aapt resource value: 0x7f0e00a5
			public const int ReportTrafficLayout = 2131624101;
			
			// aapt resource value: 0x7f0e0183
			public const int RootView = 2131624323;
			
			// aapt resource value: 0x7f0e0184
			public const int SignSpeedLimit = 2131624324;
			
			// aapt resource value: 0x7f0e0185
			public const int SpeedOverlayBackground = 2131624325;
			
			// aapt resource value: 0x7f0e008b
			public const int Speedometer_RadarScreen = 2131624075;
			
			// aapt resource value: 0x7f0e0186
			public const int StackView = 2131624326;
			
			// aapt resource value: 0x7f0e004d
			public const int StatusBar = 2131624013;
			
			// aapt resource value: 0x7f0e00d7
			public const int TeaserFragmentImage = 2131624151;
			
			// aapt resource value: 0x7f0e00d5
			public const int TeaserFragmentImageBg = 2131624149;
			
			// aapt resource value: 0x7f0e00d8
			public const int TeaserFragmentName = 2131624152;
			
			// aapt resource value: 0x7f0e00d6
			public const int TeaserFragmentTitle = 2131624150;
			
			// aapt resource value: 0x7f0e00d1
			public const int TeaserPageIndicator = 2131624145;
			
			// aapt resource value: 0x7f0e00d0
			public const int TeaserPager = 2131624144;
			
			// aapt resource value: 0x7f0e0187
			public const int ToggleButton = 2131624327;
			
			// aapt resource value: 0x7f0e0188
			public const int TourBackground = 2131624328;
			
			// aapt resource value: 0x7f0e0189
			public const int TourImagePhoneImageView = 2131624329;
			
			// aapt resource value: 0x7f0e018a
			public const int TourImagePhoneTextView = 2131624330;
			
			// aapt resource value: 0x7f0e018b
			public const int TourTitleTextView = 2131624331;
			
			// aapt resource value: 0x7f0e0157
			public const int TripLogDetailMenuAction_Delete = 2131624279;
			
			// aapt resource value: 0x7f0e0108
			public const int TripLogList_DefaultImage = 2131624200;
			
			// aapt resource value: 0x7f0e0107
			public const int TripLogList_DefaultLayout = 2131624199;
			
			// aapt resource value: 0x7f0e0109
			public const int TripLogList_DefaultTitle = 2131624201;
			
			// aapt resource value: 0x7f0e0159
			public const int TripLogMenuAction_Delete = 2131624281;
			
			// aapt resource value: 0x7f0e015c
			public const int TripLogMenuAction_DeselectAll = 2131624284;
			
			// aapt resource value: 0x7f0e015a
			public const int TripLogMenuAction_Export = 2131624282;
			
			// aapt resource value: 0x7f0e0158
			public const int TripLogMenuAction_Manage = 2131624280;
			
			// aapt resource value: 0x7f0e015b
			public const int TripLogMenuAction_SelectAll = 2131624283;
			
			// aapt resource value: 0x7f0e0100
			public const int TriplogDetail_AvgSpeed = 2131624192;
			
			// aapt resource value: 0x7f0e0101
			public const int TriplogDetail_AvgSpeedValue = 2131624193;
			
			// aapt resource value: 0x7f0e0102
			public const int TriplogDetail_AvgSpeedValueUnit = 2131624194;
			
			// aapt resource value: 0x7f0e00e3
			public const int TriplogDetail_Dest = 2131624163;
			
			// aapt resource value: 0x7f0e00f4
			public const int TriplogDetail_Distance = 2131624180;
			
			// aapt resource value: 0x7f0e00f5
			public const int TriplogDetail_DistanceValue = 2131624181;
			
			// aapt resource value: 0x7f0e00f6
			public const int TriplogDetail_DistanceValueUnit = 2131624182;
			
			// aapt resource value: 0x7f0e00f7
			public const int TriplogDetail_Duration = 2131624183;
			
			// aapt resource value: 0x7f0e00f8
			public const int TriplogDetail_DurationValue1 = 2131624184;
			
			// aapt resource value: 0x7f0e00fa
			public const int TriplogDetail_DurationValue2 = 2131624186;
			
			// aapt resource value: 0x7f0e00f9
			public const int TriplogDetail_DurationValueUnit1 = 2131624185;
			
			// aapt resource value: 0x7f0e00fb
			public const int TriplogDetail_DurationValueUnit2 = 2131624187;
			
			// aapt resource value: 0x7f0e00e4
			public const int TriplogDetail_From = 2131624164;
			
			// aapt resource value: 0x7f0e00e5
			public const int TriplogDetail_Loc = 2131624165;
			
			// aapt resource value: 0x7f0e00fc
			public const int TriplogDetail_MaxSpeed = 2131624188;
			
			// aapt resource value: 0x7f0e00fe
			public const int TriplogDetail_MaxSpeedValue = 2131624190;
			
			// aapt resource value: 0x7f0e00ff
			public const int TriplogDetail_MaxSpeedValueUnit = 2131624191;
			
			// aapt resource value: 0x7f0e00e6
			public const int TriplogDetail_Time = 2131624166;
			
			// aapt resource value: 0x7f0e00e2
			public const int TriplogDetail_To = 2131624162;
			
			// aapt resource value: 0x7f0e010b
			public const int TriplogList_Current_Dist = 2131624203;
			
			// aapt resource value: 0x7f0e010c
			public const int TriplogList_Current_DistUnit = 2131624204;
			
			// aapt resource value: 0x7f0e010d
			public const int TriplogList_Current_DurHour = 2131624205;
			
			// aapt resource value: 0x7f0e010f
			public const int TriplogList_Current_DurMin = 2131624207;
			
			// aapt resource value: 0x7f0e0113
			public const int TriplogList_Header = 2131624211;
			
			// aapt resource value: 0x7f0e0115
			public const int TriplogList_Item_Dest = 2131624213;
			
			// aapt resource value: 0x7f0e0112
			public const int TriplogList_Item_Duration = 2131624210;
			
			// aapt resource value: 0x7f0e0110
			public const int TriplogList_Item_From = 2131624208;
			
			// aapt resource value: 0x7f0e0111
			public const int TriplogList_Item_Loc = 2131624209;
			
			// aapt resource value: 0x7f0e0116
			public const int TriplogList_Item_Selected = 2131624214;
			
			// aapt resource value: 0x7f0e0114
			public const int TriplogList_Item_To = 2131624212;
			
			// aapt resource value: 0x7f0e011e
			public const int TutorialMainLayout = 2131624222;
			
			// aapt resource value: 0x7f0e0118
			public const int TutorialPageIndicator = 2131624216;
			
			// aapt resource value: 0x7f0e0119
			public const int TutorialPager = 2131624217;
			
			// aapt resource value: 0x7f0e0117
			public const int TutorialSkip = 2131624215;
			
			// aapt resource value: 0x7f0e0128
			public const int VideoListItem_CloudImage = 2131624232;
			
			// aapt resource value: 0x7f0e0123
			public const int VideoListItem_Description = 2131624227;
			
			// aapt resource value: 0x7f0e0127
			public const int VideoListItem_Image = 2131624231;
			
			// aapt resource value: 0x7f0e0122
			public const int VideoListItem_Name = 2131624226;
			
			// aapt resource value: 0x7f0e0125
			public const int VideoListItem_ProgressBar = 2131624229;
			
			// aapt resource value: 0x7f0e0129
			public const int VideoListItem_Selected = 2131624233;
			
			// aapt resource value: 0x7f0e0124
			public const int VideoListItem_Status = 2131624228;
			
			// aapt resource value: 0x7f0e0126
			public const int VideoListItem_thumbnail = 2131624230;
			
			// aapt resource value: 0x7f0e0165
			public const int VideoListMenuAction_Cancel = 2131624293;
			
			// aapt resource value: 0x7f0e015d
			public const int VideoListMenuAction_Delete = 2131624285;
			
			// aapt resource value: 0x7f0e0161
			public const int VideoListMenuAction_DeleteFromCloud = 2131624289;
			
			// aapt resource value: 0x7f0e0163
			public const int VideoListMenuAction_DeselectAll = 2131624291;
			
			// aapt resource value: 0x7f0e0164
			public const int VideoListMenuAction_Manage = 2131624292;
			
			// aapt resource value: 0x7f0e015e
			public const int VideoListMenuAction_Save = 2131624286;
			
			// aapt resource value: 0x7f0e0162
			public const int VideoListMenuAction_SelectAll = 2131624290;
			
			// aapt resource value: 0x7f0e0160
			public const int VideoListMenuAction_Share = 2131624288;
			
			// aapt resource value: 0x7f0e015f
			public const int VideoListMenuAction_Upload = 2131624287;
			
			// aapt resource value: 0x7f0e0121
			public const int VideoListTabLayout = 2131624225;
			
			// aapt resource value: 0x7f0e012f
			public const int VideoPlayerPreview = 2131624239;
			
			// aapt resource value: 0x7f0e018c
			public const int VideoView = 2131624332;
			
			// aapt resource value: 0x7f0e0130
			public const int VideoViewLogo = 2131624240;
			
			// aapt resource value: 0x7f0e0132
			public const int VoiceFlag = 2131624242;
			
			// aapt resource value: 0x7f0e0134
			public const int VoiceListItem_Description = 2131624244;
			
			// aapt resource value: 0x7f0e0133
			public const int VoiceListItem_Name = 2131624243;
			
			// aapt resource value: 0x7f0e0135
			public const int VoiceListItem_Selected = 2131624245;
			
			// aapt resource value: 0x7f0e018d
			public const int WidgetDelayTime = 2131624333;
			
			// aapt resource value: 0x7f0e018e
			public const int WidgetEmptyView = 2131624334;
			
			// aapt resource value: 0x7f0e018f
			public const int WidgetHeader = 2131624335;
			
			// aapt resource value: 0x7f0e0190
			public const int WidgetHome = 2131624336;
			
			// aapt resource value: 0x7f0e0191
			public const int WidgetList = 2131624337;
			
			// aapt resource value: 0x7f0e0192
			public const int WidgetNotification = 2131624338;
			
			// aapt resource value: 0x7f0e0193
			public const int WidgetOpenApp = 2131624339;
			
			// aapt resource value: 0x7f0e0194
			public const int WidgetPlaceName = 2131624340;
			
			// aapt resource value: 0x7f0e0195
			public const int WidgetProgressBar = 2131624341;
			
			// aapt resource value: 0x7f0e0196
			public const int WidgetRoute = 2131624342;
			
			// aapt resource value: 0x7f0e0197
			public const int WidgetRouteTime = 2131624343;
			
			// aapt resource value: 0x7f0e0198
			public const int WidgetUpdated = 2131624344;
			
			// aapt resource value: 0x7f0e0199
			public const int WidgetWarnings = 2131624345;
			
			// aapt resource value: 0x7f0e019a
			public const int WidgetWork = 2131624346;
			
			// aapt resource value: 0x7f0e019b
			public const int actionDelete = 2131624347;
			
			// aapt resource value: 0x7f0e019c
			public const int actionUploadCancel = 2131624348;
			
			// aapt resource value: 0x7f0e006a
			public const int actual_content = 2131624042;
			
			// aapt resource value: 0x7f0e0006
			public const int adjust_height = 2131623942;
			
			// aapt resource value: 0x7f0e0007
			public const int adjust_width = 2131623943;
			
			// aapt resource value: 0x7f0e019d
			public const int autocompleteTextView = 2131624349;
			
			// aapt resource value: 0x7f0e019e
			public const int avgSpeedLabel = 2131624350;
			
			// aapt resource value: 0x7f0e019f
			public const int avgSpeedSpeed = 2131624351;
			
			// aapt resource value: 0x7f0e01a0
			public const int avgSpeedSpeedLabel = 2131624352;
			
			// aapt resource value: 0x7f0e01a1
			public const int backgroundImageView = 2131624353;
			
			// aapt resource value: 0x7f0e0139
			public const int backgroundWarning = 2131624249;
			
			// aapt resource value: 0x7f0e000b
			public const int blackBoxLayout = 2131623947;
			
			// aapt resource value: 0x7f0e0016
			public const int blackboxError = 2131623958;
			
			// aapt resource value: 0x7f0e000e
			public const int blackboxSpeedometerHolder = 2131623950;
			
			// aapt resource value: 0x7f0e01a2
			public const int blackbox_status = 2131624354;
			
			// aapt resource value: 0x7f0e01a3
			public const int btnConfirm = 2131624355;
			
			// aapt resource value: 0x7f0e01a4
			public const int btnDismiss = 2131624356;
			
			// aapt resource value: 0x7f0e01a5
			public const int btnMapZoomIn = 2131624357;
			
			// aapt resource value: 0x7f0e01a6
			public const int btnMapZoomOut = 2131624358;
			
			// aapt resource value: 0x7f0e01a7
			public const int btnSendEmail = 2131624359;
			
			// aapt resource value: 0x7f0e00db
			public const int btnStart = 2131624155;
			
			// aapt resource value: 0x7f0e004f
			public const int btnToggleMenu = 2131624015;
			
			// aapt resource value: 0x7f0e004e
			public const int btnToggleMenuLayout = 2131624014;
			
			// aapt resource value: 0x7f0e01a8
			public const int btnToggleOnRoad = 2131624360;
			
			// aapt resource value: 0x7f0e0120
			public const int btnTutorialWelcome = 2131624224;
			
			// aapt resource value: 0x7f0e0072
			public const int buttonBuySubscriptionLifetime = 2131624050;
			
			// aapt resource value: 0x7f0e00d4
			public const int buttonBuySubscriptionYearly = 2131624148;
			
			// aapt resource value: 0x7f0e0104
			public const int buttonEndTrip = 2131624196;
			
			// aapt resource value: 0x7f0e002d
			public const int buttonMode = 2131623981;
			
			// aapt resource value: 0x7f0e0013
			public const int buttonPhoto = 2131623955;
			
			// aapt resource value: 0x7f0e0012
			public const int buttonRecord = 2131623954;
			
			// aapt resource value: 0x7f0e01a9
			public const int buttonRefresh = 2131624361;
			
			// aapt resource value: 0x7f0e0010
			public const int buttonReport = 2131623952;
			
			// aapt resource value: 0x7f0e0034
			public const int buttonReport_RadarScreen = 2131623988;
			
			// aapt resource value: 0x7f0e01aa
			public const int buttonResetOrientation = 2131624362;
			
			// aapt resource value: 0x7f0e0011
			public const int buttonSave = 2131623953;
			
			// aapt resource value: 0x7f0e0035
			public const int buttonSave_RadarScreen = 2131623989;
			
			// aapt resource value: 0x7f0e01ab
			public const int buttonTraffic = 2131624363;
			
			// aapt resource value: 0x7f0e0075
			public const int buttonTryAgain = 2131624053;
			
			// aapt resource value: 0x7f0e002f
			public const int buttonZoomIn = 2131623983;
			
			// aapt resource value: 0x7f0e002e
			public const int buttonZoomOut = 2131623982;
			
			// aapt resource value: 0x7f0e01ac
			public const int city = 2131624364;
			
			// aapt resource value: 0x7f0e01ad
			public const int close_button = 2131624365;
			
			// aapt resource value: 0x7f0e00eb
			public const int colorScaleGrid = 2131624171;
			
			// aapt resource value: 0x7f0e00e9
			public const int colorScaleLayout = 2131624169;
			
			// aapt resource value: 0x7f0e00ed
			public const int colorScaleMax = 2131624173;
			
			// aapt resource value: 0x7f0e00ec
			public const int colorScaleMin = 2131624172;
			
			// aapt resource value: 0x7f0e00ee
			public const int compas = 2131624174;
			
			// aapt resource value: 0x7f0e01ae
			public const int compass = 2131624366;
			
			// aapt resource value: 0x7f0e01af
			public const int contentFrame = 2131624367;
			
			// aapt resource value: 0x7f0e01b0
			public const int contentMain = 2131624368;
			
			// aapt resource value: 0x7f0e0048
			public const int content_frame = 2131624008;
			
			// aapt resource value: 0x7f0e01b1
			public const int countdownNumber = 2131624369;
			
			// aapt resource value: 0x7f0e0039
			public const int currentDirectory = 2131623993;
			
			// aapt resource value: 0x7f0e003a
			public const int currentDirectoryLayout = 2131623994;
			
			// aapt resource value: 0x7f0e00c3
			public const int current_value = 2131624131;
			
			// aapt resource value: 0x7f0e01b2
			public const int dangerZoneControl = 2131624370;
			
			// aapt resource value: 0x7f0e004a
			public const int dashboardLayout = 2131624010;
			
			// aapt resource value: 0x7f0e0028
			public const int dashboardMapMainLayout = 2131623976;
			
			// aapt resource value: 0x7f0e004c
			public const int dashboardPageIndicator = 2131624012;
			
			// aapt resource value: 0x7f0e004b
			public const int dashboardPager = 2131624011;
			
			// aapt resource value: 0x7f0e01b3
			public const int dashboardRadar = 2131624371;
			
			// aapt resource value: 0x7f0e0051
			public const int dashboardReporting = 2131624017;
			
			// aapt resource value: 0x7f0e01b4
			public const int dashboardSpeedometer = 2131624372;
			
			// aapt resource value: 0x7f0e0050
			public const int dashboardWarning = 2131624016;
			
			// aapt resource value: 0x7f0e0014
			public const int dashcamUnlock = 2131623956;
			
			// aapt resource value: 0x7f0e01b5
			public const int date = 2131624373;
			
			// aapt resource value: 0x7f0e01b6
			public const int delete_log = 2131624374;
			
			// aapt resource value: 0x7f0e01b7
			public const int destinationLabel = 2131624375;
			
			// aapt resource value: 0x7f0e01b8
			public const int detailsFrame = 2131624376;
			
			// aapt resource value: 0x7f0e003b
			public const int directoryList = 2131623995;
			
			// aapt resource value: 0x7f0e01b9
			public const int dismissBackground = 2131624377;
			
			// aapt resource value: 0x7f0e01ba
			public const int dismisslayout = 2131624378;
			
			// aapt resource value: 0x7f0e01bb
			public const int distanceActivityUnits = 2131624379;
			
			// aapt resource value: 0x7f0e01bc
			public const int distanceActivityValue = 2131624380;
			
			// aapt resource value: 0x7f0e01bd
			public const int distanceCamAhead = 2131624381;
			
			// aapt resource value: 0x7f0e01be
			public const int distanceLabel = 2131624382;
			
			// aapt resource value: 0x7f0e01bf
			public const int distanceUnits = 2131624383;
			
			// aapt resource value: 0x7f0e01c0
			public const int distanceUnitsLabel = 2131624384;
			
			// aapt resource value: 0x7f0e0047
			public const int drawer_layout = 2131624007;
			
			// aapt resource value: 0x7f0e01c1
			public const int durationHours = 2131624385;
			
			// aapt resource value: 0x7f0e01c2
			public const int durationLabel = 2131624386;
			
			// aapt resource value: 0x7f0e01c3
			public const int durationMinutes = 2131624387;
			
			// aapt resource value: 0x7f0e01c4
			public const int editText = 2131624388;
			
			// aapt resource value: 0x7f0e00da
			public const int emailCheckText = 2131624154;
			
			// aapt resource value: 0x7f0e00d9
			public const int emailEditText = 2131624153;
			
			// aapt resource value: 0x7f0e01c5
			public const int emailError = 2131624389;
			
			// aapt resource value: 0x7f0e012c
			public const int empty = 2131624236;
			
			// aapt resource value: 0x7f0e012b
			public const int emptyLayout = 2131624235;
			
			// aapt resource value: 0x7f0e0138
			public const int emptyListViewVoices = 2131624248;
			
			// aapt resource value: 0x7f0e012d
			public const int emptySub = 2131624237;
			
			// aapt resource value: 0x7f0e01c6
			public const int empty_list_text = 2131624390;
			
			// aapt resource value: 0x7f0e01c7
			public const int empty_list_text2 = 2131624391;
			
			// aapt resource value: 0x7f0e01c8
			public const int empty_list_view = 2131624392;
			
			// aapt resource value: 0x7f0e01c9
			public const int extendButton = 2131624393;
			
			// aapt resource value: 0x7f0e00dc
			public const int extendTrial = 2131624156;
			
			// aapt resource value: 0x7f0e01ca
			public const int fileItemViewHolderTag = 2131624394;
			
			// aapt resource value: 0x7f0e01cb
			public const int fragmentContainer = 2131624395;
			
			// aapt resource value: 0x7f0e01cc
			public const int fragmentContainerWarning = 2131624396;
			
			// aapt resource value: 0x7f0e01cd
			public const int fragment_container = 2131624397;
			
			// aapt resource value: 0x7f0e01ce
			public const int fragment_premium_button_nextlevel_button = 2131624398;
			
			// aapt resource value: 0x7f0e01cf
			public const int fragment_premium_button_panel = 2131624399;
			
			// aapt resource value: 0x7f0e01d0
			public const int fragment_premium_button_subscribe_button = 2131624400;
			
			// aapt resource value: 0x7f0e01d1
			public const int fragment_premium_loading_textpanel = 2131624401;
			
			// aapt resource value: 0x7f0e01d2
			public const int fragment_premium_pagerindicator = 2131624402;
			
			// aapt resource value: 0x7f0e01d3
			public const int fragment_premium_status_panel = 2131624403;
			
			// aapt resource value: 0x7f0e01d4
			public const int fragment_premium_viewgager = 2131624404;
			
			// aapt resource value: 0x7f0e0069
			public const int frameLayout1 = 2131624041;
			
			// aapt resource value: 0x7f0e0105
			public const int frameLayout2 = 2131624197;
			
			// aapt resource value: 0x7f0e01d5
			public const int goPremiumButton = 2131624405;
			
			// aapt resource value: 0x7f0e003d
			public const int helpAnswer = 2131623997;
			
			// aapt resource value: 0x7f0e003c
			public const int helpQuestion = 2131623996;
			
			// aapt resource value: 0x7f0e0040
			public const int helpQuestionsListView = 2131624000;
			
			// aapt resource value: 0x7f0e003f
			public const int helpSupportButton = 2131623999;
			
			// aapt resource value: 0x7f0e0052
			public const int helperLayout = 2131624018;
			
			// aapt resource value: 0x7f0e0008
			public const int horizontal = 2131623944;
			
			// aapt resource value: 0x7f0e0017
			public const int hudMainLayout = 2131623959;
			
			// aapt resource value: 0x7f0e0018
			public const int hudMirrorLayout = 2131623960;
			
			// aapt resource value: 0x7f0e001a
			public const int hudSpeedLayout = 2131623962;
			
			// aapt resource value: 0x7f0e0019
			public const int hudSpeedometer = 2131623961;
			
			// aapt resource value: 0x7f0e001b
			public const int hudTextViewSpeed = 2131623963;
			
			// aapt resource value: 0x7f0e001c
			public const int hudTextViewSpeedUnit = 2131623964;
			
			// aapt resource value: 0x7f0e0023
			public const int hudTextViewStatusIcon = 2131623971;
			
			// aapt resource value: 0x7f0e0026
			public const int hudTextViewWarningDistance = 2131623974;
			
			// aapt resource value: 0x7f0e0027
			public const int hudWarnLock = 2131623975;
			
			// aapt resource value: 0x7f0e0025
			public const int hudWarningIcon = 2131623973;
			
			// aapt resource value: 0x7f0e0024
			public const int hudWarningLayout = 2131623972;
			
			// aapt resource value: 0x7f0e0022
			public const int hudWarnings = 2131623970;
			
			// aapt resource value: 0x7f0e0001
			public const int hybrid = 2131623937;
			
			// aapt resource value: 0x7f0e00d3
			public const int iconPremiumStatus = 2131624147;
			
			// aapt resource value: 0x7f0e0141
			public const int imageButtonWarningConfirm = 2131624257;
			
			// aapt resource value: 0x7f0e0143
			public const int imageButtonWarningDismiss = 2131624259;
			
			// aapt resource value: 0x7f0e0054
			public const int imageMenuItem = 2131624020;
			
			// aapt resource value: 0x7f0e01d6
			public const int imageRectBack = 2131624406;
			
			// aapt resource value: 0x7f0e01d7
			public const int imageReport = 2131624407;
			
			// aapt resource value: 0x7f0e007a
			public const int imageView1 = 2131624058;
			
			// aapt resource value: 0x7f0e00ba
			public const int imageViewNoSpeedcams = 2131624122;
			
			// aapt resource value: 0x7f0e01d8
			public const int imageView_menubtn = 2131624408;
			
			// aapt resource value: 0x7f0e01d9
			public const int imageWarningIcon = 2131624409;
			
			// aapt resource value: 0x7f0e013e
			public const int imageWarningType = 2131624254;
			
			// aapt resource value: 0x7f0e01da
			public const int imageview = 2131624410;
			
			// aapt resource value: 0x7f0e01db
			public const int imgRec = 2131624411;
			
			// aapt resource value: 0x7f0e01dc
			public const int imgReport = 2131624412;
			
			// aapt resource value: 0x7f0e01dd
			public const int imgViewSpeedcam = 2131624413;
			
			// aapt resource value: 0x7f0e01de
			public const int itemViewVideoCheckBoxSelected = 2131624414;
			
			// aapt resource value: 0x7f0e01df
			public const int itemViewVideoImageViewCloudState = 2131624415;
			
			// aapt resource value: 0x7f0e01e0
			public const int itemViewVideoImageViewVideo = 2131624416;
			
			// aapt resource value: 0x7f0e01e1
			public const int itemViewVideoProgressBarVideoProcessing = 2131624417;
			
			// aapt resource value: 0x7f0e01e2
			public const int itemViewVideoTextViewVideoDate = 2131624418;
			
			// aapt resource value: 0x7f0e01e3
			public const int itemViewVideoTextViewVideoInfo = 2131624419;
			
			// aapt resource value: 0x7f0e01e4
			public const int itemViewVideoTextViewVideoName = 2131624420;
			
			// aapt resource value: 0x7f0e01e5
			public const int ivFlag = 2131624421;
			
			// aapt resource value: 0x7f0e01e6
			public const int kmh_veryTextView = 2131624422;
			
			// aapt resource value: 0x7f0e01e7
			public const int layoutDistance = 2131624423;
			
			// aapt resource value: 0x7f0e00b8
			public const int layoutNoSpeedcamsInList = 2131624120;
			
			// aapt resource value: 0x7f0e01e8
			public const int layoutUnderButton = 2131624424;
			
			// aapt resource value: 0x7f0e01e9
			public const int layoutWarningDistance = 2131624425;
			
			// aapt resource value: 0x7f0e01ea
			public const int leftArrow = 2131624426;
			
			// aapt resource value: 0x7f0e01eb
			public const int leftInfo = 2131624427;
			
			// aapt resource value: 0x7f0e01ec
			public const int leftSpace = 2131624428;
			
			// aapt resource value: 0x7f0e0053
			public const int left_drawer = 2131624019;
			
			// aapt resource value: 0x7f0e006b
			public const int linearLayout1 = 2131624043;
			
			// aapt resource value: 0x7f0e00a0
			public const int linearLayout10 = 2131624096;
			
			// aapt resource value: 0x7f0e00f3
			public const int linearLayout13 = 2131624179;
			
			// aapt resource value: 0x7f0e0057
			public const int linearLayout2 = 2131624023;
			
			// aapt resource value: 0x7f0e00a6
			public const int linearLayout3 = 2131624102;
			
			// aapt resource value: 0x7f0e0074
			public const int linearLayout4 = 2131624052;
			
			// aapt resource value: 0x7f0e0078
			public const int linearLayout5 = 2131624056;
			
			// aapt resource value: 0x7f0e007b
			public const int linearLayout6 = 2131624059;
			
			// aapt resource value: 0x7f0e0079
			public const int linearLayout7 = 2131624057;
			
			// aapt resource value: 0x7f0e0077
			public const int linearLayout8 = 2131624055;
			
			// aapt resource value: 0x7f0e0092
			public const int linearLayout9 = 2131624082;
			
			// aapt resource value: 0x7f0e000a
			public const int linearLayoutDangerZone = 2131623946;
			
			// aapt resource value: 0x7f0e0103
			public const int linearLayoutEndTrip = 2131624195;
			
			// aapt resource value: 0x7f0e0071
			public const int linearLayoutPremiumButtons = 2131624049;
			
			// aapt resource value: 0x7f0e00d2
			public const int linearLayoutPremiumDesc = 2131624146;
			
			// aapt resource value: 0x7f0e006e
			public const int linearLayoutPremiumWait = 2131624046;
			
			// aapt resource value: 0x7f0e0073
			public const int linearLayoutTryAgainButton = 2131624051;
			
			// aapt resource value: 0x7f0e00fd
			public const int linearLayoutmaxspeed = 2131624189;
			
			// aapt resource value: 0x7f0e01ed
			public const int listView1 = 2131624429;
			
			// aapt resource value: 0x7f0e012a
			public const int listViewBlackBox = 2131624234;
			
			// aapt resource value: 0x7f0e0106
			public const int listViewTriplog = 2131624198;
			
			// aapt resource value: 0x7f0e0137
			public const int listViewVoices = 2131624247;
			
			// aapt resource value: 0x7f0e0043
			public const int list_image = 2131624003;
			
			// aapt resource value: 0x7f0e01ee
			public const int locationLabel = 2131624430;
			
			// aapt resource value: 0x7f0e01ef
			public const int loggingButton = 2131624431;
			
			// aapt resource value: 0x7f0e01f0
			public const int loggingFrame = 2131624432;
			
			// aapt resource value: 0x7f0e01f1
			public const int lvQuestions = 2131624433;
			
			// aapt resource value: 0x7f0e01f2
			public const int mainFrame = 2131624434;
			
			// aapt resource value: 0x7f0e0049
			public const int mainLayout = 2131624009;
			
			// aapt resource value: 0x7f0e01f3
			public const int mainTitles = 2131624435;
			
			// aapt resource value: 0x7f0e01f4
			public const int mainViewPager = 2131624436;
			
			// aapt resource value: 0x7f0e01f5
			public const int map = 2131624437;
			
			// aapt resource value: 0x7f0e01f6
			public const int mapContainer = 2131624438;
			
			// aapt resource value: 0x7f0e0029
			public const int mapFragment = 2131623977;
			
			// aapt resource value: 0x7f0e01f7
			public const int mapFrame = 2131624439;
			
			// aapt resource value: 0x7f0e01f8
			public const int mapLoading = 2131624440;
			
			// aapt resource value: 0x7f0e01f9
			public const int mapOptions = 2131624441;
			
			// aapt resource value: 0x7f0e002b
			public const int mapSpeedometerHolder = 2131623979;
			
			// aapt resource value: 0x7f0e01fa
			public const int maxSpeedLabel = 2131624442;
			
			// aapt resource value: 0x7f0e01fb
			public const int maxSpeedLabelOV = 2131624443;
			
			// aapt resource value: 0x7f0e01fc
			public const int maxSpeedSpeed = 2131624444;
			
			// aapt resource value: 0x7f0e01fd
			public const int maxSpeedSpeedLabel = 2131624445;
			
			// aapt resource value: 0x7f0e01fe
			public const int maxSpeedSpeedOV = 2131624446;
			
			// aapt resource value: 0x7f0e01ff
			public const int menuButtonFrame = 2131624447;
			
			// aapt resource value: 0x7f0e0200
			public const int menuButtonImageView = 2131624448;
			
			// aapt resource value: 0x7f0e0201
			public const int messagefragment_imageview = 2131624449;
			
			// aapt resource value: 0x7f0e0202
			public const int messagefragment_layout = 2131624450;
			
			// aapt resource value: 0x7f0e0203
			public const int messagefragment_textview = 2131624451;
			
			// aapt resource value: 0x7f0e0204
			public const int newDirectoryEditText = 2131624452;
			
			// aapt resource value: 0x7f0e005a
			public const int newFolder = 2131624026;
			
			// aapt resource value: 0x7f0e0205
			public const int noDirectionLayout = 2131624453;
			
			// aapt resource value: 0x7f0e0002
			public const int none = 2131623938;
			
			// aapt resource value: 0x7f0e0003
			public const int normal = 2131623939;
			
			// aapt resource value: 0x7f0e005d
			public const int overlayBackground = 2131624029;
			
			// aapt resource value: 0x7f0e0060
			public const int overlayImageWarningIcon = 2131624032;
			
			// aapt resource value: 0x7f0e005b
			public const int overlayReportButton = 2131624027;
			
			// aapt resource value: 0x7f0e0063
			public const int overlaySignSpeedLimit = 2131624035;
			
			// aapt resource value: 0x7f0e005e
			public const int overlayTextSpeed = 2131624030;
			
			// aapt resource value: 0x7f0e0064
			public const int overlayTextSpeedLimit = 2131624036;
			
			// aapt resource value: 0x7f0e005f
			public const int overlayTextSpeedUnits = 2131624031;
			
			// aapt resource value: 0x7f0e0061
			public const int overlayTextWarningDistance = 2131624033;
			
			// aapt resource value: 0x7f0e0062
			public const int overlayTextWarningStreet = 2131624034;
			
			// aapt resource value: 0x7f0e0065
			public const int overlayToggleButton = 2131624037;
			
			// aapt resource value: 0x7f0e0206
			public const int pickdistance = 2131624454;
			
			// aapt resource value: 0x7f0e0207
			public const int picker = 2131624455;
			
			// aapt resource value: 0x7f0e0208
			public const int portraitSpeedometerLayout = 2131624456;
			
			// aapt resource value: 0x7f0e0209
			public const int portraitSpeedometerLayout2 = 2131624457;
			
			// aapt resource value: 0x7f0e0067
			public const int predicttextview = 2131624039;
			
			// aapt resource value: 0x7f0e020a
			public const int previewSurfaceView = 2131624458;
			
			// aapt resource value: 0x7f0e006f
			public const int progressBar1 = 2131624047;
			
			// aapt resource value: 0x7f0e013c
			public const int progressBarWarning = 2131624252;
			
			// aapt resource value: 0x7f0e00ca
			public const int radarSpeedometer = 2131624138;
			
			// aapt resource value: 0x7f0e00c9
			public const int radarSpeedometerBackground = 2131624137;
			
			// aapt resource value: 0x7f0e020b
			public const int radar_items_image = 2131624459;
			
			// aapt resource value: 0x7f0e020c
			public const int radar_view = 2131624460;
			
			// aapt resource value: 0x7f0e020d
			public const int radioButton1 = 2131624461;
			
			// aapt resource value: 0x7f0e020e
			public const int radioButton2 = 2131624462;
			
			// aapt resource value: 0x7f0e020f
			public const int radioGroup1 = 2131624463;
			
			// aapt resource value: 0x7f0e0036
			public const int radioGroup_Directory = 2131623990;
			
			// aapt resource value: 0x7f0e0038
			public const int radio_customDirectory = 2131623992;
			
			// aapt resource value: 0x7f0e0037
			public const int radio_defaultDirectory = 2131623991;
			
			// aapt resource value: 0x7f0e0210
			public const int reportBackground = 2131624464;
			
			// aapt resource value: 0x7f0e0211
			public const int reportButtonLayout = 2131624465;
			
			// aapt resource value: 0x7f0e0140
			public const int reportButtons = 2131624256;
			
			// aapt resource value: 0x7f0e0212
			public const int reportDetailLayout = 2131624466;
			
			// aapt resource value: 0x7f0e0213
			public const int reportTimerBackground = 2131624467;
			
			// aapt resource value: 0x7f0e0214
			public const int reportType = 2131624468;
			
			// aapt resource value: 0x7f0e0215
			public const int rightArrow = 2131624469;
			
			// aapt resource value: 0x7f0e0216
			public const int rightInfo = 2131624470;
			
			// aapt resource value: 0x7f0e00aa
			public const int routeDetailMainLayout = 2131624106;
			
			// aapt resource value: 0x7f0e0217
			public const int routeDetailMapFragmentContainer = 2131624471;
			
			// aapt resource value: 0x7f0e00ac
			public const int routeDetail_compas = 2131624108;
			
			// aapt resource value: 0x7f0e00b4
			public const int routeDetail_delayTime = 2131624116;
			
			// aapt resource value: 0x7f0e00b2
			public const int routeDetail_infoLayout = 2131624114;
			
			// aapt resource value: 0x7f0e00ab
			public const int routeDetail_mapContainer = 2131624107;
			
			// aapt resource value: 0x7f0e00b1
			public const int routeDetail_refresh = 2131624113;
			
			// aapt resource value: 0x7f0e00ae
			public const int routeDetail_trafficSwitch = 2131624110;
			
			// aapt resource value: 0x7f0e00b3
			public const int routeDetail_travelTime = 2131624115;
			
			// aapt resource value: 0x7f0e00b5
			public const int routeDetail_warningsCount = 2131624117;
			
			// aapt resource value: 0x7f0e00af
			public const int routeDetail_zoomIn = 2131624111;
			
			// aapt resource value: 0x7f0e00ad
			public const int routeDetail_zoomLayout = 2131624109;
			
			// aapt resource value: 0x7f0e00b0
			public const int routeDetail_zoomOut = 2131624112;
			
			// aapt resource value: 0x7f0e0004
			public const int satellite = 2131623940;
			
			// aapt resource value: 0x7f0e00e0
			public const int scrollView1 = 2131624160;
			
			// aapt resource value: 0x7f0e0218
			public const int scrollview_root = 2131624472;
			
			// aapt resource value: 0x7f0e00c4
			public const int seek_bar = 2131624132;
			
			// aapt resource value: 0x7f0e0099
			public const int space1 = 2131624089;
			
			// aapt resource value: 0x7f0e0142
			public const int space2 = 2131624258;
			
			// aapt resource value: 0x7f0e013b
			public const int spaceWarningProgress = 2131624251;
			
			// aapt resource value: 0x7f0e00c6
			public const int speed = 2131624134;
			
			// aapt resource value: 0x7f0e0219
			public const int speedColorScaleGrid = 2131624473;
			
			// aapt resource value: 0x7f0e00c5
			public const int speedLayout = 2131624133;
			
			// aapt resource value: 0x7f0e005c
			public const int speedLayoutBorder = 2131624028;
			
			// aapt resource value: 0x7f0e021a
			public const int speedLimitContainer = 2131624474;
			
			// aapt resource value: 0x7f0e001e
			public const int speedLimitEU = 2131623966;
			
			// aapt resource value: 0x7f0e001d
			public const int speedLimitLayoutEU = 2131623965;
			
			// aapt resource value: 0x7f0e001f
			public const int speedLimitLayoutUS = 2131623967;
			
			// aapt resource value: 0x7f0e021b
			public const int speedLimitParent = 2131624475;
			
			// aapt resource value: 0x7f0e00c1
			public const int speedLimitPicker = 2131624129;
			
			// aapt resource value: 0x7f0e021c
			public const int speedLimitRadar = 2131624476;
			
			// aapt resource value: 0x7f0e021d
			public const int speedLimitSign = 2131624477;
			
			// aapt resource value: 0x7f0e00c8
			public const int speedLimitSignEU = 2131624136;
			
			// aapt resource value: 0x7f0e00cb
			public const int speedLimitSignEUunlock = 2131624139;
			
			// aapt resource value: 0x7f0e0020
			public const int speedLimitSignUS = 2131623968;
			
			// aapt resource value: 0x7f0e00cc
			public const int speedLimitSignUSunlock = 2131624140;
			
			// aapt resource value: 0x7f0e021e
			public const int speedLimitTextView = 2131624478;
			
			// aapt resource value: 0x7f0e0021
			public const int speedLimitUS = 2131623969;
			
			// aapt resource value: 0x7f0e021f
			public const int speedLimitUnlockParent = 2131624479;
			
			// aapt resource value: 0x7f0e0220
			public const int speedLimitUnlockSign = 2131624480;
			
			// aapt resource value: 0x7f0e0221
			public const int speedLimitUnlockValue = 2131624481;
			
			// aapt resource value: 0x7f0e0222
			public const int speedLimitValue = 2131624482;
			
			// aapt resource value: 0x7f0e0223
			public const int speedLimitVeryContainer = 2131624483;
			
			// aapt resource value: 0x7f0e00c7
			public const int speedUnit = 2131624135;
			
			// aapt resource value: 0x7f0e0224
			public const int speedValue = 2131624484;
			
			// aapt resource value: 0x7f0e0225
			public const int speedWardBorder = 2131624485;
			
			// aapt resource value: 0x7f0e00c0
			public const int speedcamCustomInfoWindowCopyright = 2131624128;
			
			// aapt resource value: 0x7f0e00bf
			public const int speedcamCustomInfoWindowText = 2131624127;
			
			// aapt resource value: 0x7f0e00be
			public const int speedcamCustomInfoWindowTitle = 2131624126;
			
			// aapt resource value: 0x7f0e00b6
			public const int speedcamListRootLayout = 2131624118;
			
			// aapt resource value: 0x7f0e00b7
			public const int speedcamListView = 2131624119;
			
			// aapt resource value: 0x7f0e0226
			public const int speedcamTypeTextView = 2131624486;
			
			// aapt resource value: 0x7f0e0227
			public const int speedcamdialogamounttext = 2131624487;
			
			// aapt resource value: 0x7f0e0228
			public const int speedlimit_slider = 2131624488;
			
			// aapt resource value: 0x7f0e0229
			public const int speedlimit_value = 2131624489;
			
			// aapt resource value: 0x7f0e022a
			public const int speedmeterStickImageView = 2131624490;
			
			// aapt resource value: 0x7f0e022b
			public const int speedometer = 2131624491;
			
			// aapt resource value: 0x7f0e022c
			public const int speedometerFrame = 2131624492;
			
			// aapt resource value: 0x7f0e00cd
			public const int splashMainLayout = 2131624141;
			
			// aapt resource value: 0x7f0e011d
			public const int startTrialWaitProgress = 2131624221;
			
			// aapt resource value: 0x7f0e022d
			public const int status_button_panel = 2131624493;
			
			// aapt resource value: 0x7f0e022e
			public const int status_message = 2131624494;
			
			// aapt resource value: 0x7f0e022f
			public const int status_statuspanel = 2131624495;
			
			// aapt resource value: 0x7f0e0230
			public const int status_textpanel = 2131624496;
			
			// aapt resource value: 0x7f0e003e
			public const int supportLayout = 2131623998;
			
			// aapt resource value: 0x7f0e0231
			public const int switchVoiceEnabled = 2131624497;
			
			// aapt resource value: 0x7f0e0136
			public const int switchVoices = 2131624246;
			
			// aapt resource value: 0x7f0e0232
			public const int tachometerRadar = 2131624498;
			
			// aapt resource value: 0x7f0e0233
			public const int tag_list_item = 2131624499;
			
			// aapt resource value: 0x7f0e0234
			public const int takeSnapshotImageView = 2131624500;
			
			// aapt resource value: 0x7f0e0005
			public const int terrain = 2131623941;
			
			// aapt resource value: 0x7f0e0055
			public const int textMenuItem = 2131624021;
			
			// aapt resource value: 0x7f0e00cf
			public const int textMessageStatusBar = 2131624143;
			
			// aapt resource value: 0x7f0e006d
			public const int textPremiumDescription = 2131624045;
			
			// aapt resource value: 0x7f0e007d
			public const int textPremiumFeature1Desc = 2131624061;
			
			// aapt resource value: 0x7f0e007c
			public const int textPremiumFeature1Title = 2131624060;
			
			// aapt resource value: 0x7f0e007f
			public const int textPremiumFeature2Desc = 2131624063;
			
			// aapt resource value: 0x7f0e007e
			public const int textPremiumFeature2Title = 2131624062;
			
			// aapt resource value: 0x7f0e0082
			public const int textPremiumFeature3Desc = 2131624066;
			
			// aapt resource value: 0x7f0e0081
			public const int textPremiumFeature3Title = 2131624065;
			
			// aapt resource value: 0x7f0e0085
			public const int textPremiumFooter = 2131624069;
			
			// aapt resource value: 0x7f0e0076
			public const int textPremiumHeader = 2131624054;
			
			// aapt resource value: 0x7f0e0083
			public const int textPremiumMoreFeatures = 2131624067;
			
			// aapt resource value: 0x7f0e0070
			public const int textPremiumPleaseWait = 2131624048;
			
			// aapt resource value: 0x7f0e006c
			public const int textPremiumTitle = 2131624044;
			
			// aapt resource value: 0x7f0e0235
			public const int textSpeed = 2131624501;
			
			// aapt resource value: 0x7f0e0236
			public const int textSpeedLimit = 2131624502;
			
			// aapt resource value: 0x7f0e0237
			public const int textSpeedUnits = 2131624503;
			
			// aapt resource value: 0x7f0e00ce
			public const int textStatusBar = 2131624142;
			
			// aapt resource value: 0x7f0e011c
			public const int textTrialStartingWait = 2131624220;
			
			// aapt resource value: 0x7f0e011f
			public const int textTutorialWelcome = 2131624223;
			
			// aapt resource value: 0x7f0e00bd
			public const int textView1 = 2131624125;
			
			// aapt resource value: 0x7f0e00b9
			public const int textView2 = 2131624121;
			
			// aapt resource value: 0x7f0e010e
			public const int textView3 = 2131624206;
			
			// aapt resource value: 0x7f0e010a
			public const int textView5 = 2131624202;
			
			// aapt resource value: 0x7f0e0238
			public const int textViewJiggle = 2131624504;
			
			// aapt resource value: 0x7f0e00bc
			public const int textViewNoSpeedcamsSubtitle = 2131624124;
			
			// aapt resource value: 0x7f0e00bb
			public const int textViewNoSpeedcamsTitle = 2131624123;
			
			// aapt resource value: 0x7f0e0239
			public const int textViewRouteDuration = 2131624505;
			
			// aapt resource value: 0x7f0e023a
			public const int textViewRouteTraffic = 2131624506;
			
			// aapt resource value: 0x7f0e023b
			public const int textViewWarnings = 2131624507;
			
			// aapt resource value: 0x7f0e023c
			public const int textView_menubtn = 2131624508;
			
			// aapt resource value: 0x7f0e023d
			public const int textWarningDistance = 2131624509;
			
			// aapt resource value: 0x7f0e023e
			public const int textWarningStreet = 2131624510;
			
			// aapt resource value: 0x7f0e013f
			public const int textWarningType = 2131624255;
			
			// aapt resource value: 0x7f0e0066
			public const int textview = 2131624038;
			
			// aapt resource value: 0x7f0e0042
			public const int thumbnail = 2131624002;
			
			// aapt resource value: 0x7f0e023f
			public const int timeHoursActivityValue = 2131624511;
			
			// aapt resource value: 0x7f0e0240
			public const int timeMinutesActivityValue = 2131624512;
			
			// aapt resource value: 0x7f0e00de
			public const int trialCloseButton = 2131624158;
			
			// aapt resource value: 0x7f0e00df
			public const int trialGoFree = 2131624159;
			
			// aapt resource value: 0x7f0e00dd
			public const int trialGoPremium = 2131624157;
			
			// aapt resource value: 0x7f0e00f2
			public const int tripDescription = 2131624178;
			
			// aapt resource value: 0x7f0e00e1
			public const int tripHeader = 2131624161;
			
			// aapt resource value: 0x7f0e0241
			public const int tripLogListDividerTextView = 2131624513;
			
			// aapt resource value: 0x7f0e0242
			public const int tripLogListRow3Value = 2131624514;
			
			// aapt resource value: 0x7f0e00e7
			public const int tripMap = 2131624167;
			
			// aapt resource value: 0x7f0e0243
			public const int triplogDateLabel = 2131624515;
			
			// aapt resource value: 0x7f0e0244
			public const int triplogDestinationLabel = 2131624516;
			
			// aapt resource value: 0x7f0e00e8
			public const int triplogDetailMapFragmentContainer = 2131624168;
			
			// aapt resource value: 0x7f0e0245
			public const int triplogForm = 2131624517;
			
			// aapt resource value: 0x7f0e0246
			public const int triplogListRow1Text = 2131624518;
			
			// aapt resource value: 0x7f0e0247
			public const int triplogListRow1Value = 2131624519;
			
			// aapt resource value: 0x7f0e0248
			public const int triplogListRow2Text = 2131624520;
			
			// aapt resource value: 0x7f0e0249
			public const int triplogListRow2Value = 2131624521;
			
			// aapt resource value: 0x7f0e024a
			public const int triplogLocationLabel = 2131624522;
			
			// aapt resource value: 0x7f0e00ea
			public const int triplogMapDesc = 2131624170;
			
			// aapt resource value: 0x7f0e024b
			public const int triplogRowCheckBox = 2131624523;
			
			// aapt resource value: 0x7f0e024c
			public const int triplog_list_empty = 2131624524;
			
			// aapt resource value: 0x7f0e024d
			public const int triplog_list_empty_text = 2131624525;
			
			// aapt resource value: 0x7f0e024e
			public const int triplog_list_view = 2131624526;
			
			// aapt resource value: 0x7f0e024f
			public const int triplog_selection = 2131624527;
			
			// aapt resource value: 0x7f0e0250
			public const int ttsSetupMissingMsg = 2131624528;
			
			// aapt resource value: 0x7f0e0251
			public const int ttsSetupView = 2131624529;
			
			// aapt resource value: 0x7f0e011a
			public const int tutorialTab = 2131624218;
			
			// aapt resource value: 0x7f0e011b
			public const int tutorialTabTitle = 2131624219;
			
			// aapt resource value: 0x7f0e0252
			public const int tvAnswer = 2131624530;
			
			// aapt resource value: 0x7f0e0044
			public const int tvDistance = 2131624004;
			
			// aapt resource value: 0x7f0e0253
			public const int tvPhraseName = 2131624531;
			
			// aapt resource value: 0x7f0e0254
			public const int tvQuestion = 2131624532;
			
			// aapt resource value: 0x7f0e0255
			public const int tvStatus = 2131624533;
			
			// aapt resource value: 0x7f0e0045
			public const int tvStreet = 2131624005;
			
			// aapt resource value: 0x7f0e0256
			public const int tvTtsEngine = 2131624534;
			
			// aapt resource value: 0x7f0e0257
			public const int txtSpeedcamType = 2131624535;
			
			// aapt resource value: 0x7f0e0258
			public const int txtWarningDistance = 2131624536;
			
			// aapt resource value: 0x7f0e00c2
			public const int unitSystem = 2131624130;
			
			// aapt resource value: 0x7f0e0009
			public const int vertical = 2131623945;
			
			// aapt resource value: 0x7f0e0259
			public const int videoListViewPager = 2131624537;
			
			// aapt resource value: 0x7f0e025a
			public const int videoRecordingImageView = 2131624538;
			
			// aapt resource value: 0x7f0e025b
			public const int videoStatusTextView = 2131624539;
			
			// aapt resource value: 0x7f0e000c
			public const int videoView = 2131623948;
			
			// aapt resource value: 0x7f0e012e
			public const int videoViewLayout = 2131624238;
			
			// aapt resource value: 0x7f0e025c
			public const int video_list = 2131624540;
			
			// aapt resource value: 0x7f0e0080
			public const int view1 = 2131624064;
			
			// aapt resource value: 0x7f0e0084
			public const int view2 = 2131624068;
			
			// aapt resource value: 0x7f0e025d
			public const int viewJiggle = 2131624541;
			
			// aapt resource value: 0x7f0e0046
			public const int viewLine = 2131624006;
			
			// aapt resource value: 0x7f0e025e
			public const int viewpager_dashboard = 2131624542;
			
			// aapt resource value: 0x7f0e025f
			public const int voiceDismissBackground = 2131624543;
			
			// aapt resource value: 0x7f0e0144
			public const int warningDistanceBubble = 2131624260;
			
			// aapt resource value: 0x7f0e0015
			public const int warningIcon = 2131623957;
			
			// aapt resource value: 0x7f0e013d
			public const int warningInfoLayout = 2131624253;
			
			// aapt resource value: 0x7f0e0260
			public const int warningMessage = 2131624544;
			
			// aapt resource value: 0x7f0e0261
			public const int warningMessageLayout = 2131624545;
			
			// aapt resource value: 0x7f0e013a
			public const int warningProgressLayout = 2131624250;
			
			// aapt resource value: 0x7f0e0041
			public const int webviewPromo = 2131624001;
			
			// aapt resource value: 0x7f0e0146
			public const int widgetItem_address = 2131624262;
			
			// aapt resource value: 0x7f0e0145
			public const int widgetItem_infoLayout = 2131624261;
			
			// aapt resource value: 0x7f0e0149
			public const int widgetItem_recomputeRoute = 2131624265;
			
			// aapt resource value: 0x7f0e014a
			public const int widgetItem_recomputeRouteProgress = 2131624266;
			
			// aapt resource value: 0x7f0e014d
			public const int widgetItem_routeDelay = 2131624269;
			
			// aapt resource value: 0x7f0e014c
			public const int widgetItem_routeTime = 2131624268;
			
			// aapt resource value: 0x7f0e014e
			public const int widgetItem_routeWarnings = 2131624270;
			
			// aapt resource value: 0x7f0e014b
			public const int widgetItem_statusLayout = 2131624267;
			
			// aapt resource value: 0x7f0e0148
			public const int widgetItem_updateDate = 2131624264;
			
			// aapt resource value: 0x7f0e0147
			public const int widgetItem_updateLayout = 2131624263;
			
			// aapt resource value: 0x7f0e0068
			public const int widgetSettingsHolder = 2131624040;
			
			// aapt resource value: 0x7f0e0150
			public const int widget_appIcon = 2131624272;
			
			// aapt resource value: 0x7f0e0155
			public const int widget_emptyListView = 2131624277;
			
			// aapt resource value: 0x7f0e0156
			public const int widget_emptyText = 2131624278;
			
			// aapt resource value: 0x7f0e014f
			public const int widget_header = 2131624271;
			
			// aapt resource value: 0x7f0e0151
			public const int widget_homeIcon = 2131624273;
			
			// aapt resource value: 0x7f0e0154
			public const int widget_placesList = 2131624276;
			
			// aapt resource value: 0x7f0e0153
			public const int widget_settingsIcon = 2131624275;
			
			// aapt resource value: 0x7f0e0152
			public const int widget_workIcon = 2131624274;
			
			// aapt resource value: 0x7f0e0262
			public const int widgetcontainer = 2131624546;
			
			// aapt resource value: 0x7f0e0263
			public const int zoomFrame = 2131624547;
			
			// aapt resource value: 0x7f0e00f0
			public const int zoomIn = 2131624176;
			
			// aapt resource value: 0x7f0e0264
			public const int zoomInFrame = 2131624548;
			
			// aapt resource value: 0x7f0e00ef
			public const int zoomLayout = 2131624175;
			
			// aapt resource value: 0x7f0e00f1
			public const int zoomOut = 2131624177;
			
			// aapt resource value: 0x7f0e0265
			public const int zoomOutFrame = 2131624549;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Id() {
			}
		}
		
		public partial class Integer
		{
			
			// aapt resource value: 0x7f090001
			public const int default_circle_indicator_orientation = 2131296257;
			
			// aapt resource value: 0x7f090000
			public const int google_play_services_version = 2131296256;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Integer() {
			}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int About = 2130903040;
			
			// aapt resource value: 0x7f030051
			public const int activity_main = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int BlackBoxDashboard = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int CamListRowView = 2130903123;
			
			// aapt resource value: 0x7f030054
			public const int Control_SpeedcamWarning = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int CurrentTripLogListViewRow = 2130903125;
			
			// aapt resource value: 0x7f030001
			public const int DangerZoneFragment = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int DashboardBlackBox = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int DashboardHUD = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int DashboardHUDLand = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int DashboardHUDPort = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int DashboardMap = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int DashboardRadar = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int DashcamDirectorySetup = 2130903048;
			
			// aapt resource value: 0x7f030056
			public const int dialog_text_picker = 2130903126;
			
			// aapt resource value: 0x7f030009
			public const int DirectoryList = 2130903049;
			
			// aapt resource value: 0x7f030057
			public const int DirectorySelectionLayout = 2130903127;
			
			// aapt resource value: 0x7f030058
			public const int DirectorySelectionListLayout = 2130903128;
			
			// aapt resource value: 0x7f030059
			public const int fragment_dangerzone = 2130903129;
			
			// aapt resource value: 0x7f03005a
			public const int fragment_helpanswer = 2130903130;
			
			// aapt resource value: 0x7f03005b
			public const int fragment_helpquestions = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public const int fragment_reportdetail = 2130903132;
			
			// aapt resource value: 0x7f03005d
			public const int fragment_speedometer_radar = 2130903133;
			
			// aapt resource value: 0x7f03005e
			public const int fragment_status = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public const int fragment_trial_expired = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int fragment_trial_expires_final = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int fragment_trial_expires_promo = 2130903137;
			
			// aapt resource value: 0x7f030062
			public const int fragment_widget_container = 2130903138;
			
			// aapt resource value: 0x7f030063
			public const int FragmentMap = 2130903139;
			
			// aapt resource value: 0x7f030064
			public const int FragmentPremium = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int fraVoiceSetup = 2130903141;
			
			// aapt resource value: 0x7f03000a
			public const int HelpAnswerLayout = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int HelpQuestionsLayout = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int HtmlPromo = 2130903052;
			
			// aapt resource value: 0x7f030066
			public const int HudFragment = 2130903142;
			
			// aapt resource value: 0x7f030067
			public const int HudFragmentLandscape = 2130903143;
			
			// aapt resource value: 0x7f030068
			public const int HudFragmentPortrait = 2130903144;
			
			// aapt resource value: 0x7f030069
			public const int item_phrases = 2130903145;
			
			// aapt resource value: 0x7f03006a
			public const int item_view_video = 2130903146;
			
			// aapt resource value: 0x7f03006b
			public const int layout_route_detail = 2130903147;
			
			// aapt resource value: 0x7f03000d
			public const int list_row = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int MainLayout = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int menu_row = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int MessageFragment = 2130903056;
			
			// aapt resource value: 0x7f03006c
			public const int NewDirectoryInputLayout = 2130903148;
			
			// aapt resource value: 0x7f030011
			public const int NewFolder = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int OverlayReportButton = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int OverlayReportDialog = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int OverlaySpeed = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int OverlaySpeedcamWarning = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int OverlaySpeedLimit = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int OverlayToggleButton = 2130903063;
			
			// aapt resource value: 0x7f03006d
			public const int Page_VideoPreview = 2130903149;
			
			// aapt resource value: 0x7f03006e
			public const int place_new_location_layout = 2130903150;
			
			// aapt resource value: 0x7f030018
			public const int PlaceSearch = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int PreferencesAbout = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int PreferencesCopyrights = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int PreferencesDashcam = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int PreferencesGeneral = 2130903068;
			
			// aapt resource value: 0x7f03006f
			public const int PreferenceSlider = 2130903151;
			
			// aapt resource value: 0x7f03001d
			public const int PreferencesMain = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int PreferencesOverlay = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int PreferencesRegional = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int PreferencesSound = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int PreferencesSpeedalert1 = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int PreferencesSpeedalert2 = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int PreferencesWarnings = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int PreferencesWidget = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int PreferencesWidgetMain = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int Premium = 2130903078;
			
			// aapt resource value: 0x7f030070
			public const int Radar = 2130903152;
			
			// aapt resource value: 0x7f030071
			public const int RadarDashboard = 2130903153;
			
			// aapt resource value: 0x7f030027
			public const int RadarFragment = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int RadarLayout = 2130903080;
			
			// aapt resource value: 0x7f030072
			public const int RadarRadarDashboard = 2130903154;
			
			// aapt resource value: 0x7f030073
			public const int RadarSpeedometerDashboard = 2130903155;
			
			// aapt resource value: 0x7f030029
			public const int RadarSpeedometerLayout = 2130903081;
			
			// aapt resource value: 0x7f030074
			public const int ReportButtonOverlay = 2130903156;
			
			// aapt resource value: 0x7f03002a
			public const int ReportFragmentDetail = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int ReportFragmentMain = 2130903083;
			
			// aapt resource value: 0x7f030075
			public const int ReportMainFragment = 2130903157;
			
			// aapt resource value: 0x7f03002c
			public const int RouteDetail = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int SpeedcamList = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int SpeedcamMapInfoWindow = 2130903086;
			
			// aapt resource value: 0x7f030076
			public const int SpeedcamWarningOverlay = 2130903158;
			
			// aapt resource value: 0x7f030077
			public const int SpeedlimitOverlay = 2130903159;
			
			// aapt resource value: 0x7f03002f
			public const int SpeedLimitPicker = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int SpeedlimitSliderDialog = 2130903088;
			
			// aapt resource value: 0x7f030078
			public const int Speedometer = 2130903160;
			
			// aapt resource value: 0x7f030031
			public const int SpeedometerFragment = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int SpeedometerRadarFragment = 2130903090;
			
			// aapt resource value: 0x7f030079
			public const int SpeedOverlay = 2130903161;
			
			// aapt resource value: 0x7f030033
			public const int Splash = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int StatusFragment = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int Teaser = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int TeaserFragment = 2130903094;
			
			// aapt resource value: 0x7f03007a
			public const int ToggleOverlay = 2130903162;
			
			// aapt resource value: 0x7f030037
			public const int TrialExpiredExtend = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int TrialExpiredFinal = 2130903096;
			
			// aapt resource value: 0x7f03007b
			public const int triplog_detail_fragment = 2130903163;
			
			// aapt resource value: 0x7f03007c
			public const int triplog_list_fragment_layout = 2130903164;
			
			// aapt resource value: 0x7f030039
			public const int TriplogDetail = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int TriplogList = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int TriplogList_CurrenTrip = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int TriplogList_Header = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int TriplogList_Item = 2130903101;
			
			// aapt resource value: 0x7f03007d
			public const int TripLogListDividerRowView = 2130903165;
			
			// aapt resource value: 0x7f03007e
			public const int TripLogListViewRow = 2130903166;
			
			// aapt resource value: 0x7f03003e
			public const int Tutorial = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int TutorialTab1 = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int TutorialTab2 = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int TutorialTab3 = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int TutorialTab4 = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int TutorialTab5 = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int TutorialTab6 = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int TutorialTab7 = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int TutorialTab8 = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int TutorialWelcome = 2130903111;
			
			// aapt resource value: 0x7f03007f
			public const int video_list_fragment_inner = 2130903167;
			
			// aapt resource value: 0x7f030080
			public const int video_list_fragment_layout = 2130903168;
			
			// aapt resource value: 0x7f030048
			public const int VideoList = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int VideoList_Item = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int VideoList_Tab = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int VideoView = 2130903115;
			
			// aapt resource value: 0x7f030081
			public const int ViewMenuButton = 2130903169;
			
			// aapt resource value: 0x7f03004c
			public const int VoiceList_Item = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public const int VoiceSetup = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public const int WarningFragment = 2130903118;
			
			// aapt resource value: 0x7f03004f
			public const int Widget_Item = 2130903119;
			
			// aapt resource value: 0x7f030050
			public const int Widget_Main = 2130903120;
			
			// aapt resource value: 0x7f030082
			public const int WidgetLayout = 2130903170;
			
			// aapt resource value: 0x7f030083
			public const int WidgetListItem = 2130903171;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Layout() {
			}
		}
		
		public partial class Menu
		{
			
			// aapt resource value: 0x7f0f0000
			public const int TriplogDetailMenu = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int TriplogListMenu = 2131689473;
			
			// aapt resource value: 0x7f0f0002
			public const int TriplogManageMenu = 2131689474;
			
			// aapt resource value: 0x7f0f0003
			public const int VideoListManageMenu = 2131689475;
			
			// aapt resource value: 0x7f0f0004
			public const int VideoListMenu = 2131689476;
			
			// aapt resource value: 0x7f0f0005
			public const int triplog_details_actions = 2131689477;
			
			// aapt resource value: 0x7f0f0006
			public const int triplog_list_menu = 2131689478;
			
			// aapt resource value: 0x7f0f0007
			public const int video_storage_menu = 2131689479;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Menu() {
			}
		}
		
		public partial class Mipmap
		{
			
			// aapt resource value: 0x7f100000
			public const int appicon = 2131755008;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Mipmap() {
			}
		}
		
		public partial class Raw
		{
			
			// aapt resource value: 0x7f060000
			public const int camwarning = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int gtm_analytics = 2131099649;
			
			// aapt resource value: 0x7f060002
			public const int speedalert = 2131099650;
			
			// aapt resource value: 0x7f060003
			public const int zonewarning = 2131099651;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Raw() {
			}
		}
		
		public partial class String
		{
			
			// aapt resource value: 0x7f07022e
			public const int ABTEST_OVERLAY_PREMIUM_ACTIVE = 2131165742;
			
			// aapt resource value: 0x7f07022f
			public const int ABTEST_OVERLAY_PREMIUM_ACTIVE_LIFETIME = 2131165743;
			
			// aapt resource value: 0x7f070230
			public const int ABTEST_OVERLAY_PREMIUM_ACTIVE_SUBSCRIPTION = 2131165744;
			
			// aapt resource value: 0x7f070231
			public const int ABTEST_OVERLAY_PREMIUM_BILLING_UNAVAILABLE = 2131165745;
			
			// aapt resource value: 0x7f070232
			public const int ABTEST_OVERLAY_PREMIUM_ERROR = 2131165746;
			
			// aapt resource value: 0x7f070233
			public const int ABTEST_OVERLAY_PREMIUM_ITEM_ALREADY_OWNED = 2131165747;
			
			// aapt resource value: 0x7f070234
			public const int ABTEST_OVERLAY_PREMIUM_NODATA = 2131165748;
			
			// aapt resource value: 0x7f070235
			public const int ABTEST_OVERLAY_PREMIUM_NO_INTERNET = 2131165749;
			
			// aapt resource value: 0x7f070236
			public const int ABTEST_OVERLAY_PREMIUM_SERVICE_UNAVAILABLE = 2131165750;
			
			// aapt resource value: 0x7f070237
			public const int ABTEST_OVERLAY_PREMIUM_TEASER_LOADING = 2131165751;
			
			// aapt resource value: 0x7f070238
			public const int ActivityExportEmailSubject = 2131165752;
			
			// aapt resource value: 0x7f070239
			public const int ActivityExportFilename = 2131165753;
			
			// aapt resource value: 0x7f070023
			public const int ApplicationName = 2131165219;
			
			// aapt resource value: 0x7f07023a
			public const int Cancel = 2131165754;
			
			// aapt resource value: 0x7f07023b
			public const int CouldNotStartCamera = 2131165755;
			
			// aapt resource value: 0x7f07023c
			public const int Currently_recording = 2131165756;
			
			// aapt resource value: 0x7f07023d
			public const int ExitBackAgainToClose = 2131165757;
			
			// aapt resource value: 0x7f07023e
			public const int Feet = 2131165758;
			
			// aapt resource value: 0x7f07023f
			public const int HUD_SpeedUnitImperial = 2131165759;
			
			// aapt resource value: 0x7f070240
			public const int HUD_SpeedUnitMetric = 2131165760;
			
			// aapt resource value: 0x7f0701f5
			public const int HUD_speedunits_Kmh = 2131165685;
			
			// aapt resource value: 0x7f0701f6
			public const int HUD_speedunits_Mph = 2131165686;
			
			// aapt resource value: 0x7f070022
			public const int Hello = 2131165218;
			
			// aapt resource value: 0x7f070241
			public const int Jiggle1 = 2131165761;
			
			// aapt resource value: 0x7f070242
			public const int NO = 2131165762;
			
			// aapt resource value: 0x7f070243
			public const int No = 2131165763;
			
			// aapt resource value: 0x7f070244
			public const int NotificationEveningNewRouteTitle = 2131165764;
			
			// aapt resource value: 0x7f070245
			public const int NotificationMorningNewRouteTitle = 2131165765;
			
			// aapt resource value: 0x7f070246
			public const int OK = 2131165766;
			
			// aapt resource value: 0x7f070247
			public const int Older = 2131165767;
			
			// aapt resource value: 0x7f070248
			public const int PremiumNeededMessage = 2131165768;
			
			// aapt resource value: 0x7f070249
			public const int PremiumNeededTitle = 2131165769;
			
			// aapt resource value: 0x7f07024a
			public const int RTC = 2131165770;
			
			// aapt resource value: 0x7f07024b
			public const int RTF = 2131165771;
			
			// aapt resource value: 0x7f07024c
			public const int RTL = 2131165772;
			
			// aapt resource value: 0x7f07024d
			public const int RTM = 2131165773;
			
			// aapt resource value: 0x7f07024e
			public const int RTP = 2131165774;
			
			// aapt resource value: 0x7f07024f
			public const int RTS = 2131165775;
			
			// aapt resource value: 0x7f070250
			public const int SHARE = 2131165776;
			
			// aapt resource value: 0x7f070251
			public const int Settings_Background_DialogMessage = 2131165777;
			
			// aapt resource value: 0x7f070252
			public const int Settings_Background_DialogTitle = 2131165778;
			
			// aapt resource value: 0x7f070253
			public const int Settings_Warning_Acoustic_Type_Off = 2131165779;
			
			// aapt resource value: 0x7f070254
			public const int Settings_Warning_Acoustic_Type_ValueIn = 2131165780;
			
			// aapt resource value: 0x7f070255
			public const int Settings_Warning_Acoustic_Type_ValueLimit = 2131165781;
			
			// aapt resource value: 0x7f070256
			public const int Settings_Warnings = 2131165782;
			
			// aapt resource value: 0x7f070257
			public const int Started = 2131165783;
			
			// aapt resource value: 0x7f070206
			public const int TTS_GPSLost = 2131165702;
			
			// aapt resource value: 0x7f070207
			public const int TTS_InternetConnectionLost = 2131165703;
			
			// aapt resource value: 0x7f070203
			public const int TTS_closureWarning = 2131165699;
			
			// aapt resource value: 0x7f07020e
			public const int TTS_closureWarning_Address = 2131165710;
			
			// aapt resource value: 0x7f070205
			public const int TTS_dangerzoneWarning = 2131165701;
			
			// aapt resource value: 0x7f070210
			public const int TTS_dangerzoneWarning_Address = 2131165712;
			
			// aapt resource value: 0x7f070200
			public const int TTS_incidentWarning = 2131165696;
			
			// aapt resource value: 0x7f07020b
			public const int TTS_incidentWarning_Address = 2131165707;
			
			// aapt resource value: 0x7f070208
			public const int TTS_lowSpace = 2131165704;
			
			// aapt resource value: 0x7f0701fc
			public const int TTS_photoSaved = 2131165692;
			
			// aapt resource value: 0x7f0701ff
			public const int TTS_policeWarning = 2131165695;
			
			// aapt resource value: 0x7f07020a
			public const int TTS_policeWarning_Address = 2131165706;
			
			// aapt resource value: 0x7f0701fb
			public const int TTS_recordingSave = 2131165691;
			
			// aapt resource value: 0x7f0701f9
			public const int TTS_recordingStart = 2131165689;
			
			// aapt resource value: 0x7f0701fa
			public const int TTS_recordingStop = 2131165690;
			
			// aapt resource value: 0x7f070201
			public const int TTS_redLightCamWarning = 2131165697;
			
			// aapt resource value: 0x7f07020c
			public const int TTS_redLightCamWarning_Address = 2131165708;
			
			// aapt resource value: 0x7f0701f7
			public const int TTS_reporting = 2131165687;
			
			// aapt resource value: 0x7f0701f8
			public const int TTS_reportingSuccess = 2131165688;
			
			// aapt resource value: 0x7f070204
			public const int TTS_schoolzoneWarning = 2131165700;
			
			// aapt resource value: 0x7f07020f
			public const int TTS_schoolzoneWarning_Address = 2131165711;
			
			// aapt resource value: 0x7f0701fe
			public const int TTS_speedCamWarning = 2131165694;
			
			// aapt resource value: 0x7f070209
			public const int TTS_speedCamWarning_Address = 2131165705;
			
			// aapt resource value: 0x7f0701fd
			public const int TTS_speedLimit = 2131165693;
			
			// aapt resource value: 0x7f070202
			public const int TTS_trafficWarning = 2131165698;
			
			// aapt resource value: 0x7f07020d
			public const int TTS_trafficWarning_Address = 2131165709;
			
			// aapt resource value: 0x7f070258
			public const int Today = 2131165784;
			
			// aapt resource value: 0x7f070259
			public const int TourDescBlackbox = 2131165785;
			
			// aapt resource value: 0x7f07025a
			public const int TourDescHud = 2131165786;
			
			// aapt resource value: 0x7f07025b
			public const int TourDescOverlay = 2131165787;
			
			// aapt resource value: 0x7f07025c
			public const int TourDescSpeedCameras = 2131165788;
			
			// aapt resource value: 0x7f07025d
			public const int TourDescSpeedLimit = 2131165789;
			
			// aapt resource value: 0x7f07025e
			public const int TourDescTTS = 2131165790;
			
			// aapt resource value: 0x7f07025f
			public const int TourTitleBlackbox = 2131165791;
			
			// aapt resource value: 0x7f070260
			public const int TourTitleHud = 2131165792;
			
			// aapt resource value: 0x7f070261
			public const int TourTitleOverlay = 2131165793;
			
			// aapt resource value: 0x7f070262
			public const int TourTitleSpeedCameras = 2131165794;
			
			// aapt resource value: 0x7f070263
			public const int TourTitleSpeedLimit = 2131165795;
			
			// aapt resource value: 0x7f070264
			public const int TourTitleTTS = 2131165796;
			
			// aapt resource value: 0x7f070265
			public const int UPGRADE_TO_PREMIUM = 2131165797;
			
			// aapt resource value: 0x7f070266
			public const int UPGRADE_TO_SUBSCRIPTION = 2131165798;
			
			// aapt resource value: 0x7f070267
			public const int UnitKmh = 2131165799;
			
			// aapt resource value: 0x7f070268
			public const int UnitMph = 2131165800;
			
			// aapt resource value: 0x7f070269
			public const int UnknownRouteTimeMessage = 2131165801;
			
			// aapt resource value: 0x7f07026a
			public const int UpgradeToPremium = 2131165802;
			
			// aapt resource value: 0x7f07026b
			public const int YES = 2131165803;
			
			// aapt resource value: 0x7f07026c
			public const int Yes = 2131165804;
			
			// aapt resource value: 0x7f07026d
			public const int Yesterday = 2131165805;
			
			// aapt resource value: 0x7f070182
			public const int about_feedback_CannotSendMail_Desc = 2131165570;
			
			// aapt resource value: 0x7f070183
			public const int about_feedback_CannotSendMail_Ok = 2131165571;
			
			// aapt resource value: 0x7f070181
			public const int about_feedback_CannotSendMail_Title = 2131165569;
			
			// aapt resource value: 0x7f070180
			public const int about_feedback_doNotRemoveText = 2131165568;
			
			// aapt resource value: 0x7f07017d
			public const int about_otherCyradexApps = 2131165565;
			
			// aapt resource value: 0x7f07017b
			public const int about_rateApp = 2131165563;
			
			// aapt resource value: 0x7f070179
			public const int about_screenTitle = 2131165561;
			
			// aapt resource value: 0x7f07017f
			public const int about_sendFeedback = 2131165567;
			
			// aapt resource value: 0x7f07017c
			public const int about_shareApp = 2131165564;
			
			// aapt resource value: 0x7f07017a
			public const int about_shortDesc = 2131165562;
			
			// aapt resource value: 0x7f07017e
			public const int about_versionTitle = 2131165566;
			
			// aapt resource value: 0x7f07026e
			public const int actionMenu_help = 2131165806;
			
			// aapt resource value: 0x7f07026f
			public const int action_overlay_settings = 2131165807;
			
			// aapt resource value: 0x7f070270
			public const int activate = 2131165808;
			
			// aapt resource value: 0x7f070271
			public const int ago = 2131165809;
			
			// aapt resource value: 0x7f070272
			public const int alert_main_text2 = 2131165810;
			
			// aapt resource value: 0x7f070273
			public const int alert_notavailable_premiumfeature_button_cancel = 2131165811;
			
			// aapt resource value: 0x7f070274
			public const int alert_notavailable_premiumfeature_button_upgrade = 2131165812;
			
			// aapt resource value: 0x7f070275
			public const int alert_notavailable_premiumfeature_title = 2131165813;
			
			// aapt resource value: 0x7f070276
			public const int alert_notavailable_ttssettings_message = 2131165814;
			
			// aapt resource value: 0x7f070277
			public const int alert_premiumrequired = 2131165815;
			
			// aapt resource value: 0x7f070278
			public const int alert_premiumrequiredspeed = 2131165816;
			
			// aapt resource value: 0x7f070279
			public const int attention = 2131165817;
			
			// aapt resource value: 0x7f070001
			public const int auth_google_play_services_client_facebook_display_name = 2131165185;
			
			// aapt resource value: 0x7f070000
			public const int auth_google_play_services_client_google_display_name = 2131165184;
			
			// aapt resource value: 0x7f07027a
			public const int avg_speed_tag = 2131165818;
			
			// aapt resource value: 0x7f07027b
			public const int blackbox_recording_interrupted = 2131165819;
			
			// aapt resource value: 0x7f07027c
			public const int blackbox_recording_paused_gps_lost = 2131165820;
			
			// aapt resource value: 0x7f07027d
			public const int blackbox_recording_resumed_gps_found = 2131165821;
			
			// aapt resource value: 0x7f07027e
			public const int blackbox_recording_running_out_of_storage_space = 2131165822;
			
			// aapt resource value: 0x7f07027f
			public const int blackbox_recording_started = 2131165823;
			
			// aapt resource value: 0x7f070280
			public const int blackbox_recording_stopped = 2131165824;
			
			// aapt resource value: 0x7f070281
			public const int blackbox_settings_dialog_title = 2131165825;
			
			// aapt resource value: 0x7f070282
			public const int blackbox_turned_off = 2131165826;
			
			// aapt resource value: 0x7f070283
			public const int camera_record = 2131165827;
			
			// aapt resource value: 0x7f070284
			public const int cancel = 2131165828;
			
			// aapt resource value: 0x7f070285
			public const int checkbox_widget_and_alerts = 2131165829;
			
			// aapt resource value: 0x7f070286
			public const int close = 2131165830;
			
			// aapt resource value: 0x7f070004
			public const int common_android_wear_notification_needs_update_text = 2131165188;
			
			// aapt resource value: 0x7f070011
			public const int common_android_wear_update_text = 2131165201;
			
			// aapt resource value: 0x7f07000f
			public const int common_android_wear_update_title = 2131165199;
			
			// aapt resource value: 0x7f070287
			public const int common_error = 2131165831;
			
			// aapt resource value: 0x7f07001f
			public const int common_google_play_services_api_unavailable_text = 2131165215;
			
			// aapt resource value: 0x7f07000d
			public const int common_google_play_services_enable_button = 2131165197;
			
			// aapt resource value: 0x7f07000c
			public const int common_google_play_services_enable_text = 2131165196;
			
			// aapt resource value: 0x7f07000b
			public const int common_google_play_services_enable_title = 2131165195;
			
			// aapt resource value: 0x7f070006
			public const int common_google_play_services_error_notification_requested_by_msg = 2131165190;
			
			// aapt resource value: 0x7f07000a
			public const int common_google_play_services_install_button = 2131165194;
			
			// aapt resource value: 0x7f070008
			public const int common_google_play_services_install_text_phone = 2131165192;
			
			// aapt resource value: 0x7f070009
			public const int common_google_play_services_install_text_tablet = 2131165193;
			
			// aapt resource value: 0x7f070007
			public const int common_google_play_services_install_title = 2131165191;
			
			// aapt resource value: 0x7f070017
			public const int common_google_play_services_invalid_account_text = 2131165207;
			
			// aapt resource value: 0x7f070016
			public const int common_google_play_services_invalid_account_title = 2131165206;
			
			// aapt resource value: 0x7f070005
			public const int common_google_play_services_needs_enabling_title = 2131165189;
			
			// aapt resource value: 0x7f070015
			public const int common_google_play_services_network_error_text = 2131165205;
			
			// aapt resource value: 0x7f070014
			public const int common_google_play_services_network_error_title = 2131165204;
			
			// aapt resource value: 0x7f070003
			public const int common_google_play_services_notification_needs_update_title = 2131165187;
			
			// aapt resource value: 0x7f070002
			public const int common_google_play_services_notification_ticker = 2131165186;
			
			// aapt resource value: 0x7f070021
			public const int common_google_play_services_sign_in_failed_text = 2131165217;
			
			// aapt resource value: 0x7f070020
			public const int common_google_play_services_sign_in_failed_title = 2131165216;
			
			// aapt resource value: 0x7f070018
			public const int common_google_play_services_unknown_issue = 2131165208;
			
			// aapt resource value: 0x7f07001a
			public const int common_google_play_services_unsupported_text = 2131165210;
			
			// aapt resource value: 0x7f070019
			public const int common_google_play_services_unsupported_title = 2131165209;
			
			// aapt resource value: 0x7f07001b
			public const int common_google_play_services_update_button = 2131165211;
			
			// aapt resource value: 0x7f070010
			public const int common_google_play_services_update_text = 2131165200;
			
			// aapt resource value: 0x7f07000e
			public const int common_google_play_services_update_title = 2131165198;
			
			// aapt resource value: 0x7f070013
			public const int common_google_play_services_updating_text = 2131165203;
			
			// aapt resource value: 0x7f070012
			public const int common_google_play_services_updating_title = 2131165202;
			
			// aapt resource value: 0x7f07001e
			public const int common_open_on_phone = 2131165214;
			
			// aapt resource value: 0x7f07001c
			public const int common_signin_button_text = 2131165212;
			
			// aapt resource value: 0x7f07001d
			public const int common_signin_button_text_long = 2131165213;
			
			// aapt resource value: 0x7f070288
			public const int connection_lost = 2131165832;
			
			// aapt resource value: 0x7f0701d2
			public const int corruptedvideo_confirmCancel = 2131165650;
			
			// aapt resource value: 0x7f0701d3
			public const int corruptedvideo_confirmDelete = 2131165651;
			
			// aapt resource value: 0x7f0701d1
			public const int corruptedvideo_confirmMessage = 2131165649;
			
			// aapt resource value: 0x7f0701d0
			public const int corruptedvideo_confirmTitle = 2131165648;
			
			// aapt resource value: 0x7f070289
			public const int create = 2131165833;
			
			// aapt resource value: 0x7f07028a
			public const int customerservice_describe_problem = 2131165834;
			
			// aapt resource value: 0x7f07028b
			public const int customerservice_send_title = 2131165835;
			
			// aapt resource value: 0x7f0701cf
			public const int dashcam_camera_access_denied_cancel = 2131165647;
			
			// aapt resource value: 0x7f0701cd
			public const int dashcam_camera_access_denied_message = 2131165645;
			
			// aapt resource value: 0x7f0701ce
			public const int dashcam_camera_access_denied_settings = 2131165646;
			
			// aapt resource value: 0x7f0701cc
			public const int dashcam_camera_access_denied_title = 2131165644;
			
			// aapt resource value: 0x7f07028c
			public const int dashcam_optimal = 2131165836;
			
			// aapt resource value: 0x7f07028d
			public const int dashcam_optimal_message = 2131165837;
			
			// aapt resource value: 0x7f07028e
			public const int date_time_fmt = 2131165838;
			
			// aapt resource value: 0x7f07028f
			public const int default_folder = 2131165839;
			
			// aapt resource value: 0x7f070290
			public const int deleteMultipleTriplogsQuery = 2131165840;
			
			// aapt resource value: 0x7f070291
			public const int deleteTriplogs_Success = 2131165841;
			
			// aapt resource value: 0x7f070292
			public const int deleteTriplogs_Title = 2131165842;
			
			// aapt resource value: 0x7f070293
			public const int destination_tag = 2131165843;
			
			// aapt resource value: 0x7f070294
			public const int distance_tag = 2131165844;
			
			// aapt resource value: 0x7f070295
			public const int duration_tag = 2131165845;
			
			// aapt resource value: 0x7f070296
			public const int earlier_today_tag = 2131165846;
			
			// aapt resource value: 0x7f070297
			public const int error = 2131165847;
			
			// aapt resource value: 0x7f070298
			public const int error_computing_route_cannot_obtain_position = 2131165848;
			
			// aapt resource value: 0x7f070299
			public const int error_computing_route_no_position = 2131165849;
			
			// aapt resource value: 0x7f07029a
			public const int error_computing_route_no_response = 2131165850;
			
			// aapt resource value: 0x7f07029b
			public const int error_invalid_folder = 2131165851;
			
			// aapt resource value: 0x7f07029c
			public const int error_no_gps = 2131165852;
			
			// aapt resource value: 0x7f07029d
			public const int error_sending_speedcam = 2131165853;
			
			// aapt resource value: 0x7f07029e
			public const int exportFailedTitle = 2131165854;
			
			// aapt resource value: 0x7f07029f
			public const int exportTriplogFailedRetry = 2131165855;
			
			// aapt resource value: 0x7f0702a0
			public const int exportingTriplog = 2131165856;
			
			// aapt resource value: 0x7f0702a1
			public const int exportingTriplogSuccessful = 2131165857;
			
			// aapt resource value: 0x7f070049
			public const int general_button_back = 2131165257;
			
			// aapt resource value: 0x7f070045
			public const int general_button_cancel = 2131165253;
			
			// aapt resource value: 0x7f070044
			public const int general_button_done = 2131165252;
			
			// aapt resource value: 0x7f07004a
			public const int general_button_edit = 2131165258;
			
			// aapt resource value: 0x7f070048
			public const int general_button_no = 2131165256;
			
			// aapt resource value: 0x7f070046
			public const int general_button_ok = 2131165254;
			
			// aapt resource value: 0x7f07004b
			public const int general_button_unlock = 2131165259;
			
			// aapt resource value: 0x7f070047
			public const int general_button_yes = 2131165255;
			
			// aapt resource value: 0x7f0702a2
			public const int general_cancel = 2131165858;
			
			// aapt resource value: 0x7f070043
			public const int general_language_ar = 2131165251;
			
			// aapt resource value: 0x7f07003e
			public const int general_language_cs = 2131165246;
			
			// aapt resource value: 0x7f070039
			public const int general_language_de = 2131165241;
			
			// aapt resource value: 0x7f070036
			public const int general_language_en = 2131165238;
			
			// aapt resource value: 0x7f07003b
			public const int general_language_es = 2131165243;
			
			// aapt resource value: 0x7f070042
			public const int general_language_fi = 2131165250;
			
			// aapt resource value: 0x7f070038
			public const int general_language_fr = 2131165240;
			
			// aapt resource value: 0x7f07003a
			public const int general_language_it = 2131165242;
			
			// aapt resource value: 0x7f07003d
			public const int general_language_nl = 2131165245;
			
			// aapt resource value: 0x7f070041
			public const int general_language_pl = 2131165249;
			
			// aapt resource value: 0x7f07003c
			public const int general_language_pt = 2131165244;
			
			// aapt resource value: 0x7f07003f
			public const int general_language_ru = 2131165247;
			
			// aapt resource value: 0x7f070037
			public const int general_language_sk = 2131165239;
			
			// aapt resource value: 0x7f070040
			public const int general_language_tr = 2131165248;
			
			// aapt resource value: 0x7f0702a3
			public const int general_location_notavailable = 2131165859;
			
			// aapt resource value: 0x7f07004c
			public const int general_notification_ServiceRunning = 2131165260;
			
			// aapt resource value: 0x7f07004e
			public const int general_notification_SpeedcamDbUpdatedText = 2131165262;
			
			// aapt resource value: 0x7f07004d
			public const int general_notification_SpeedcamDbUpdatedTitle = 2131165261;
			
			// aapt resource value: 0x7f0702a4
			public const int general_okay = 2131165860;
			
			// aapt resource value: 0x7f070031
			public const int general_speedcamType_Closure = 2131165233;
			
			// aapt resource value: 0x7f070027
			public const int general_speedcamType_Danger = 2131165223;
			
			// aapt resource value: 0x7f07002f
			public const int general_speedcamType_DistanceCheck = 2131165231;
			
			// aapt resource value: 0x7f07002d
			public const int general_speedcamType_InfoCamera = 2131165229;
			
			// aapt resource value: 0x7f07002c
			public const int general_speedcamType_Police = 2131165228;
			
			// aapt resource value: 0x7f070029
			public const int general_speedcamType_RedlightCam = 2131165225;
			
			// aapt resource value: 0x7f070032
			public const int general_speedcamType_School = 2131165234;
			
			// aapt resource value: 0x7f07002b
			public const int general_speedcamType_SpeedRedLightCamera = 2131165227;
			
			// aapt resource value: 0x7f070028
			public const int general_speedcamType_Speedcam = 2131165224;
			
			// aapt resource value: 0x7f070030
			public const int general_speedcamType_Traffic = 2131165232;
			
			// aapt resource value: 0x7f07002e
			public const int general_speedcamType_WeightCheck = 2131165230;
			
			// aapt resource value: 0x7f07002a
			public const int general_speedcamType_ZoneSpeedCamera = 2131165226;
			
			// aapt resource value: 0x7f070025
			public const int general_speedunits_Kmh = 2131165221;
			
			// aapt resource value: 0x7f070026
			public const int general_speedunits_Mph = 2131165222;
			
			// aapt resource value: 0x7f070034
			public const int general_zoneType_DangerZone = 2131165236;
			
			// aapt resource value: 0x7f070035
			public const int general_zoneType_FavouriteCopsZone = 2131165237;
			
			// aapt resource value: 0x7f070033
			public const int general_zoneType_ZoneSpeedCamera = 2131165235;
			
			// aapt resource value: 0x7f0702a5
			public const int gps_coords_fmt = 2131165861;
			
			// aapt resource value: 0x7f0702a6
			public const int gps_inaccurate = 2131165862;
			
			// aapt resource value: 0x7f0702a7
			public const int gps_not_enabled = 2131165863;
			
			// aapt resource value: 0x7f0702a8
			public const int gps_not_enabled_app_closes = 2131165864;
			
			// aapt resource value: 0x7f0702a9
			public const int gps_not_enabled_show_settings = 2131165865;
			
			// aapt resource value: 0x7f07022b
			public const int help_answer_dashcam = 2131165739;
			
			// aapt resource value: 0x7f07021f
			public const int help_answer_gpsInaccurate = 2131165727;
			
			// aapt resource value: 0x7f070221
			public const int help_answer_gpsLost = 2131165729;
			
			// aapt resource value: 0x7f070229
			public const int help_answer_hud = 2131165737;
			
			// aapt resource value: 0x7f07021d
			public const int help_answer_premium = 2131165725;
			
			// aapt resource value: 0x7f070223
			public const int help_answer_speed = 2131165731;
			
			// aapt resource value: 0x7f070225
			public const int help_answer_speedcamDB = 2131165733;
			
			// aapt resource value: 0x7f070227
			public const int help_answer_voting = 2131165735;
			
			// aapt resource value: 0x7f07022c
			public const int help_button_notListed = 2131165740;
			
			// aapt resource value: 0x7f07022d
			public const int help_button_sendText = 2131165741;
			
			// aapt resource value: 0x7f07022a
			public const int help_question_dashcam = 2131165738;
			
			// aapt resource value: 0x7f07021e
			public const int help_question_gpsInaccurate = 2131165726;
			
			// aapt resource value: 0x7f070220
			public const int help_question_gpsLost = 2131165728;
			
			// aapt resource value: 0x7f070228
			public const int help_question_hud = 2131165736;
			
			// aapt resource value: 0x7f07021c
			public const int help_question_premium = 2131165724;
			
			// aapt resource value: 0x7f070222
			public const int help_question_speed = 2131165730;
			
			// aapt resource value: 0x7f070224
			public const int help_question_speedcamDB = 2131165732;
			
			// aapt resource value: 0x7f070226
			public const int help_question_voting = 2131165734;
			
			// aapt resource value: 0x7f0702aa
			public const int home = 2131165866;
			
			// aapt resource value: 0x7f0702ab
			public const int info = 2131165867;
			
			// aapt resource value: 0x7f0701d8
			public const int intro_features_freeTitle = 2131165656;
			
			// aapt resource value: 0x7f0701e2
			public const int intro_features_free_helpText = 2131165666;
			
			// aapt resource value: 0x7f0701e1
			public const int intro_features_free_helpTitle = 2131165665;
			
			// aapt resource value: 0x7f0701e0
			public const int intro_features_free_speedcamText = 2131165664;
			
			// aapt resource value: 0x7f0701df
			public const int intro_features_free_speedcamTitle = 2131165663;
			
			// aapt resource value: 0x7f0701dc
			public const int intro_features_free_speedometerText = 2131165660;
			
			// aapt resource value: 0x7f0701db
			public const int intro_features_free_speedometerTitle = 2131165659;
			
			// aapt resource value: 0x7f0701d9
			public const int intro_features_free_title = 2131165657;
			
			// aapt resource value: 0x7f0701de
			public const int intro_features_free_triplogText = 2131165662;
			
			// aapt resource value: 0x7f0701dd
			public const int intro_features_free_triplogTitle = 2131165661;
			
			// aapt resource value: 0x7f0701da
			public const int intro_features_premiumTitle = 2131165658;
			
			// aapt resource value: 0x7f0701e9
			public const int intro_features_premium_dashcamText = 2131165673;
			
			// aapt resource value: 0x7f0701e8
			public const int intro_features_premium_dashcamTitle = 2131165672;
			
			// aapt resource value: 0x7f0701ea
			public const int intro_features_premium_hudTitle = 2131165674;
			
			// aapt resource value: 0x7f0701e7
			public const int intro_features_premium_speedcamsText = 2131165671;
			
			// aapt resource value: 0x7f0701e6
			public const int intro_features_premium_speedcamsTitle = 2131165670;
			
			// aapt resource value: 0x7f0701e5
			public const int intro_features_premium_speedlimitsText = 2131165669;
			
			// aapt resource value: 0x7f0701e4
			public const int intro_features_premium_speedlimitsTitle = 2131165668;
			
			// aapt resource value: 0x7f0701e3
			public const int intro_features_premium_title = 2131165667;
			
			// aapt resource value: 0x7f0701eb
			public const int intro_features_premium_voiceinstructionsTitle = 2131165675;
			
			// aapt resource value: 0x7f0701ec
			public const int intro_features_premium_widgetTitle = 2131165676;
			
			// aapt resource value: 0x7f0701d7
			public const int intro_features_title = 2131165655;
			
			// aapt resource value: 0x7f0701f0
			public const int intro_finish_emailError = 2131165680;
			
			// aapt resource value: 0x7f0701ef
			public const int intro_finish_emailLabel = 2131165679;
			
			// aapt resource value: 0x7f0701ee
			public const int intro_finish_enjoyApp = 2131165678;
			
			// aapt resource value: 0x7f0701ed
			public const int intro_finish_enjoyText = 2131165677;
			
			// aapt resource value: 0x7f0701f2
			public const int intro_finish_startApp = 2131165682;
			
			// aapt resource value: 0x7f0701f1
			public const int intro_finish_startPremium = 2131165681;
			
			// aapt resource value: 0x7f0701f3
			public const int intro_skip = 2131165683;
			
			// aapt resource value: 0x7f0701d6
			public const int intro_welcome_start = 2131165654;
			
			// aapt resource value: 0x7f0701d5
			public const int intro_welcome_welcomeText = 2131165653;
			
			// aapt resource value: 0x7f0702ac
			public const int kmh = 2131165868;
			
			// aapt resource value: 0x7f0702ad
			public const int label_cancel = 2131165869;
			
			// aapt resource value: 0x7f0702ae
			public const int label_gopremium = 2131165870;
			
			// aapt resource value: 0x7f0702af
			public const int label_kmh = 2131165871;
			
			// aapt resource value: 0x7f0702b0
			public const int label_mph = 2131165872;
			
			// aapt resource value: 0x7f0702b1
			public const int label_speedalerts = 2131165873;
			
			// aapt resource value: 0x7f0702b2
			public const int label_speedlimit = 2131165874;
			
			// aapt resource value: 0x7f0702b3
			public const int lbl_backgroundCheck_overlay_dialog_message = 2131165875;
			
			// aapt resource value: 0x7f0702b4
			public const int lbl_cancel = 2131165876;
			
			// aapt resource value: 0x7f0702b5
			public const int lbl_no = 2131165877;
			
			// aapt resource value: 0x7f0702b6
			public const int lbl_premiumOnlyScreen_subTitle = 2131165878;
			
			// aapt resource value: 0x7f0702b7
			public const int lbl_premiumOnly_dialog_title = 2131165879;
			
			// aapt resource value: 0x7f0702b8
			public const int lbl_save = 2131165880;
			
			// aapt resource value: 0x7f0702b9
			public const int lbl_showPremium = 2131165881;
			
			// aapt resource value: 0x7f0702ba
			public const int lbl_yes = 2131165882;
			
			// aapt resource value: 0x7f070024
			public const int library_name = 2131165220;
			
			// aapt resource value: 0x7f07009d
			public const int list_disabledGPS_Subtitle = 2131165341;
			
			// aapt resource value: 0x7f07009c
			public const int list_disabledGPS_Title = 2131165340;
			
			// aapt resource value: 0x7f07009f
			public const int list_disabledWarnings_Subtitle = 2131165343;
			
			// aapt resource value: 0x7f07009e
			public const int list_disabledWarnings_Title = 2131165342;
			
			// aapt resource value: 0x7f0700a1
			public const int list_noSpeedcams_Subtitle = 2131165345;
			
			// aapt resource value: 0x7f0700a0
			public const int list_noSpeedcams_Title = 2131165344;
			
			// aapt resource value: 0x7f07009a
			public const int list_screenTitle = 2131165338;
			
			// aapt resource value: 0x7f07009b
			public const int list_screenTitle_WP = 2131165339;
			
			// aapt resource value: 0x7f0702bb
			public const int loading = 2131165883;
			
			// aapt resource value: 0x7f0700a3
			public const int location_LocationServices = 2131165347;
			
			// aapt resource value: 0x7f0700a4
			public const int location_Text = 2131165348;
			
			// aapt resource value: 0x7f0700a2
			public const int location_Title = 2131165346;
			
			// aapt resource value: 0x7f0702bc
			public const int lock_file_locked = 2131165884;
			
			// aapt resource value: 0x7f070051
			public const int main_GPSstatus_Disabled = 2131165265;
			
			// aapt resource value: 0x7f070052
			public const int main_GPSstatus_NoSignal = 2131165266;
			
			// aapt resource value: 0x7f070082
			public const int main_WpbannerPremium1 = 2131165314;
			
			// aapt resource value: 0x7f070083
			public const int main_WpbannerPremium2 = 2131165315;
			
			// aapt resource value: 0x7f070084
			public const int main_WpbannerPremium3 = 2131165316;
			
			// aapt resource value: 0x7f07007f
			public const int main_bannerPremium1 = 2131165311;
			
			// aapt resource value: 0x7f070080
			public const int main_bannerPremium2 = 2131165312;
			
			// aapt resource value: 0x7f070081
			public const int main_bannerPremium3 = 2131165313;
			
			// aapt resource value: 0x7f070078
			public const int main_cannotRecordWhileExporting = 2131165304;
			
			// aapt resource value: 0x7f070064
			public const int main_gpsSettingsPrompt_Text = 2131165284;
			
			// aapt resource value: 0x7f070063
			public const int main_gpsSettingsPrompt_Title = 2131165283;
			
			// aapt resource value: 0x7f070066
			public const int main_gpsSettingsPrompt_buttonCancel = 2131165286;
			
			// aapt resource value: 0x7f070067
			public const int main_gpsSettingsPrompt_buttonOk = 2131165287;
			
			// aapt resource value: 0x7f070065
			public const int main_gpsSettingsPrompt_buttonSettings = 2131165285;
			
			// aapt resource value: 0x7f070056
			public const int main_label_nearby = 2131165270;
			
			// aapt resource value: 0x7f070069
			public const int main_locationServicesPrompt_Text = 2131165289;
			
			// aapt resource value: 0x7f070068
			public const int main_locationServicesPrompt_Title = 2131165288;
			
			// aapt resource value: 0x7f070062
			public const int main_message_ConfirmExit = 2131165282;
			
			// aapt resource value: 0x7f07006a
			public const int main_message_Reporting = 2131165290;
			
			// aapt resource value: 0x7f070061
			public const int main_message_Speedalert = 2131165281;
			
			// aapt resource value: 0x7f070091
			public const int main_premiumFeature_cancel = 2131165329;
			
			// aapt resource value: 0x7f07008f
			public const int main_premiumFeature_desc = 2131165327;
			
			// aapt resource value: 0x7f070090
			public const int main_premiumFeature_ok = 2131165328;
			
			// aapt resource value: 0x7f07008e
			public const int main_premiumFeature_title = 2131165326;
			
			// aapt resource value: 0x7f07008d
			public const int main_premiumHUD_cancel = 2131165325;
			
			// aapt resource value: 0x7f07008b
			public const int main_premiumHUD_desc = 2131165323;
			
			// aapt resource value: 0x7f07008c
			public const int main_premiumHUD_ok = 2131165324;
			
			// aapt resource value: 0x7f07008a
			public const int main_premiumHUD_title = 2131165322;
			
			// aapt resource value: 0x7f070099
			public const int main_premiumSpeedLimit_cancel = 2131165337;
			
			// aapt resource value: 0x7f070097
			public const int main_premiumSpeedLimit_desc = 2131165335;
			
			// aapt resource value: 0x7f070098
			public const int main_premiumSpeedLimit_ok = 2131165336;
			
			// aapt resource value: 0x7f070096
			public const int main_premiumSpeedLimit_title = 2131165334;
			
			// aapt resource value: 0x7f070095
			public const int main_premiumTTS_cancel = 2131165333;
			
			// aapt resource value: 0x7f070093
			public const int main_premiumTTS_desc = 2131165331;
			
			// aapt resource value: 0x7f070094
			public const int main_premiumTTS_ok = 2131165332;
			
			// aapt resource value: 0x7f070092
			public const int main_premiumTTS_title = 2131165330;
			
			// aapt resource value: 0x7f07007a
			public const int main_rateApp_Text = 2131165306;
			
			// aapt resource value: 0x7f070079
			public const int main_rateApp_Title = 2131165305;
			
			// aapt resource value: 0x7f07007c
			public const int main_rateApp_buttonLater = 2131165308;
			
			// aapt resource value: 0x7f07007b
			public const int main_rateApp_buttonNever = 2131165307;
			
			// aapt resource value: 0x7f07007d
			public const int main_rateApp_buttonRate = 2131165309;
			
			// aapt resource value: 0x7f07007e
			public const int main_rateApp_checkAsk = 2131165310;
			
			// aapt resource value: 0x7f07005a
			public const int main_reportButton_Camera = 2131165274;
			
			// aapt resource value: 0x7f07005b
			public const int main_reportButton_Closure = 2131165275;
			
			// aapt resource value: 0x7f070059
			public const int main_reportButton_Danger = 2131165273;
			
			// aapt resource value: 0x7f07005e
			public const int main_reportButton_MySide = 2131165278;
			
			// aapt resource value: 0x7f07005f
			public const int main_reportButton_OtherSide = 2131165279;
			
			// aapt resource value: 0x7f070058
			public const int main_reportButton_Police = 2131165272;
			
			// aapt resource value: 0x7f070057
			public const int main_reportButton_Report = 2131165271;
			
			// aapt resource value: 0x7f07005d
			public const int main_reportButton_SchoolZone = 2131165277;
			
			// aapt resource value: 0x7f070060
			public const int main_reportButton_SendReport = 2131165280;
			
			// aapt resource value: 0x7f07005c
			public const int main_reportButton_Traffic = 2131165276;
			
			// aapt resource value: 0x7f07006e
			public const int main_reportStatus_CannotReport = 2131165294;
			
			// aapt resource value: 0x7f070075
			public const int main_reportStatus_Failed = 2131165301;
			
			// aapt resource value: 0x7f07006d
			public const int main_reportStatus_OK = 2131165293;
			
			// aapt resource value: 0x7f070073
			public const int main_reportStatus_TooManyReports = 2131165299;
			
			// aapt resource value: 0x7f07006b
			public const int main_reportStatus_UnableToReport = 2131165291;
			
			// aapt resource value: 0x7f070070
			public const int main_reportSubstatus_DisabledGPS = 2131165296;
			
			// aapt resource value: 0x7f070071
			public const int main_reportSubstatus_DisabledWarnings = 2131165297;
			
			// aapt resource value: 0x7f070074
			public const int main_reportSubstatus_ForbiddenRegion = 2131165300;
			
			// aapt resource value: 0x7f070076
			public const int main_reportSubstatus_NetworkError = 2131165302;
			
			// aapt resource value: 0x7f07006c
			public const int main_reportSubstatus_NoInternet = 2131165292;
			
			// aapt resource value: 0x7f070072
			public const int main_reportSubstatus_NotDriving = 2131165298;
			
			// aapt resource value: 0x7f07006f
			public const int main_reportSubstatus_PoorGPS = 2131165295;
			
			// aapt resource value: 0x7f070077
			public const int main_reportSubstatus_ServerError = 2131165303;
			
			// aapt resource value: 0x7f07004f
			public const int main_screenTitle = 2131165263;
			
			// aapt resource value: 0x7f070050
			public const int main_screenTitle_WP = 2131165264;
			
			// aapt resource value: 0x7f070053
			public const int main_status_Default = 2131165267;
			
			// aapt resource value: 0x7f070054
			public const int main_status_NoWarnings = 2131165268;
			
			// aapt resource value: 0x7f070055
			public const int main_status_WarningsDisabled = 2131165269;
			
			// aapt resource value: 0x7f070119
			public const int map_infoWindow_lastReportedDays = 2131165465;
			
			// aapt resource value: 0x7f070118
			public const int map_infoWindow_lastReportedHours = 2131165464;
			
			// aapt resource value: 0x7f070117
			public const int map_infoWindow_lastReportedMinutes = 2131165463;
			
			// aapt resource value: 0x7f070116
			public const int map_infoWindow_offlineCam = 2131165462;
			
			// aapt resource value: 0x7f0701d4
			public const int map_screenTitle = 2131165652;
			
			// aapt resource value: 0x7f0702bd
			public const int max_speed_tag = 2131165885;
			
			// aapt resource value: 0x7f0701f4
			public const int menu_HUD = 2131165684;
			
			// aapt resource value: 0x7f070113
			public const int menu_about = 2131165459;
			
			// aapt resource value: 0x7f07010a
			public const int menu_dashboard = 2131165450;
			
			// aapt resource value: 0x7f070115
			public const int menu_help = 2131165461;
			
			// aapt resource value: 0x7f07010b
			public const int menu_list = 2131165451;
			
			// aapt resource value: 0x7f07010c
			public const int menu_map = 2131165452;
			
			// aapt resource value: 0x7f070112
			public const int menu_myPremium = 2131165458;
			
			// aapt resource value: 0x7f070114
			public const int menu_navigation = 2131165460;
			
			// aapt resource value: 0x7f070111
			public const int menu_premium = 2131165457;
			
			// aapt resource value: 0x7f070110
			public const int menu_recordings = 2131165456;
			
			// aapt resource value: 0x7f07010f
			public const int menu_settings = 2131165455;
			
			// aapt resource value: 0x7f07010d
			public const int menu_triplog = 2131165453;
			
			// aapt resource value: 0x7f07010e
			public const int menu_triplogShort = 2131165454;
			
			// aapt resource value: 0x7f0702be
			public const int menutextview2 = 2131165886;
			
			// aapt resource value: 0x7f0702bf
			public const int menutextview3_premium_locked = 2131165887;
			
			// aapt resource value: 0x7f0702c0
			public const int menutextview3_premium_unlocked = 2131165888;
			
			// aapt resource value: 0x7f0702c1
			public const int menutextview4 = 2131165889;
			
			// aapt resource value: 0x7f0702c2
			public const int menutextview5 = 2131165890;
			
			// aapt resource value: 0x7f0702c3
			public const int menutextview6 = 2131165891;
			
			// aapt resource value: 0x7f0702c4
			public const int menutextview7 = 2131165892;
			
			// aapt resource value: 0x7f0702c5
			public const int meters = 2131165893;
			
			// aapt resource value: 0x7f0702c6
			public const int minutes = 2131165894;
			
			// aapt resource value: 0x7f0702c7
			public const int mph = 2131165895;
			
			// aapt resource value: 0x7f0702c8
			public const int newFolder = 2131165896;
			
			// aapt resource value: 0x7f0702c9
			public const int no = 2131165897;
			
			// aapt resource value: 0x7f0702ca
			public const int no_internet_connection = 2131165898;
			
			// aapt resource value: 0x7f0702cb
			public const int no_range_enforcement = 2131165899;
			
			// aapt resource value: 0x7f0702cc
			public const int no_range_enforcement_low_speed = 2131165900;
			
			// aapt resource value: 0x7f0702cd
			public const int no_way = 2131165901;
			
			// aapt resource value: 0x7f07021a
			public const int notification_DailyAlert_HomeToWorkTitle = 2131165722;
			
			// aapt resource value: 0x7f07021b
			public const int notification_DailyAlert_WorkToHomeTitle = 2131165723;
			
			// aapt resource value: 0x7f0702ce
			public const int off = 2131165902;
			
			// aapt resource value: 0x7f0702cf
			public const int ok = 2131165903;
			
			// aapt resource value: 0x7f0702d0
			public const int on = 2131165904;
			
			// aapt resource value: 0x7f0702d1
			public const int please_reply = 2131165905;
			
			// aapt resource value: 0x7f0702d2
			public const int prefTitle_resolutionForDistances = 2131165906;
			
			// aapt resource value: 0x7f0702d3
			public const int prefTitle_speedLimitOffset = 2131165907;
			
			// aapt resource value: 0x7f0702d4
			public const int pref_description_email = 2131165908;
			
			// aapt resource value: 0x7f0702d5
			public const int pref_place_not_configured = 2131165909;
			
			// aapt resource value: 0x7f0702d6
			public const int pref_thanks_ok = 2131165910;
			
			// aapt resource value: 0x7f0702d7
			public const int pref_thanks_title = 2131165911;
			
			// aapt resource value: 0x7f0702d8
			public const int pref_travel_route_0 = 2131165912;
			
			// aapt resource value: 0x7f0702d9
			public const int pref_travel_route_1 = 2131165913;
			
			// aapt resource value: 0x7f0702da
			public const int pref_travel_route_2 = 2131165914;
			
			// aapt resource value: 0x7f0702db
			public const int pref_travel_route_3 = 2131165915;
			
			// aapt resource value: 0x7f0702dc
			public const int prefs_report_a_bug = 2131165916;
			
			// aapt resource value: 0x7f0702dd
			public const int prefs_report_a_bug_email_subject = 2131165917;
			
			// aapt resource value: 0x7f070165
			public const int premium_button_freeTrial = 2131165541;
			
			// aapt resource value: 0x7f070167
			public const int premium_button_freeTrialMonth = 2131165543;
			
			// aapt resource value: 0x7f070166
			public const int premium_button_freeTrialWeek = 2131165542;
			
			// aapt resource value: 0x7f070151
			public const int premium_button_header_Lifetime = 2131165521;
			
			// aapt resource value: 0x7f07014f
			public const int premium_button_header_Monthly = 2131165519;
			
			// aapt resource value: 0x7f070168
			public const int premium_button_header_Monthly_price = 2131165544;
			
			// aapt resource value: 0x7f070150
			public const int premium_button_header_Yearly = 2131165520;
			
			// aapt resource value: 0x7f070169
			public const int premium_button_header_Yearly_price = 2131165545;
			
			// aapt resource value: 0x7f070163
			public const int premium_button_later = 2131165539;
			
			// aapt resource value: 0x7f07016f
			public const int premium_button_lifetime = 2131165551;
			
			// aapt resource value: 0x7f070164
			public const int premium_button_renew = 2131165540;
			
			// aapt resource value: 0x7f070152
			public const int premium_button_restore_purchase = 2131165522;
			
			// aapt resource value: 0x7f07014e
			public const int premium_button_title_Retry = 2131165518;
			
			// aapt resource value: 0x7f070147
			public const int premium_feature_HUD_text = 2131165511;
			
			// aapt resource value: 0x7f070146
			public const int premium_feature_HUD_title = 2131165510;
			
			// aapt resource value: 0x7f07014b
			public const int premium_feature_TTS_text = 2131165515;
			
			// aapt resource value: 0x7f07014a
			public const int premium_feature_TTS_title = 2131165514;
			
			// aapt resource value: 0x7f070149
			public const int premium_feature_blackBox_text = 2131165513;
			
			// aapt resource value: 0x7f070148
			public const int premium_feature_blackBox_title = 2131165512;
			
			// aapt resource value: 0x7f07014d
			public const int premium_feature_footer = 2131165517;
			
			// aapt resource value: 0x7f07013f
			public const int premium_feature_header = 2131165503;
			
			// aapt resource value: 0x7f07014c
			public const int premium_feature_more = 2131165516;
			
			// aapt resource value: 0x7f070143
			public const int premium_feature_overlay_text = 2131165507;
			
			// aapt resource value: 0x7f070142
			public const int premium_feature_overlay_title = 2131165506;
			
			// aapt resource value: 0x7f070145
			public const int premium_feature_speedCameras_text = 2131165509;
			
			// aapt resource value: 0x7f070144
			public const int premium_feature_speedCameras_title = 2131165508;
			
			// aapt resource value: 0x7f070141
			public const int premium_feature_speedLimits_text = 2131165505;
			
			// aapt resource value: 0x7f070140
			public const int premium_feature_speedLimits_title = 2131165504;
			
			// aapt resource value: 0x7f07016e
			public const int premium_lifetime_active = 2131165550;
			
			// aapt resource value: 0x7f070162
			public const int premium_messageExpired_text = 2131165538;
			
			// aapt resource value: 0x7f070161
			public const int premium_messageExpired_title = 2131165537;
			
			// aapt resource value: 0x7f070160
			public const int premium_messageExpires_text = 2131165536;
			
			// aapt resource value: 0x7f07015f
			public const int premium_messageExpires_title = 2131165535;
			
			// aapt resource value: 0x7f07016d
			public const int premium_messageTrialExpired_title = 2131165549;
			
			// aapt resource value: 0x7f07016c
			public const int premium_messageTrialExpires_title = 2131165548;
			
			// aapt resource value: 0x7f07016a
			public const int premium_nolicence = 2131165546;
			
			// aapt resource value: 0x7f070153
			public const int premium_please_wait = 2131165523;
			
			// aapt resource value: 0x7f07013c
			public const int premium_screenTitle = 2131165500;
			
			// aapt resource value: 0x7f07015a
			public const int premium_status_ActiveLifetime = 2131165530;
			
			// aapt resource value: 0x7f070158
			public const int premium_status_ActiveMonthly = 2131165528;
			
			// aapt resource value: 0x7f070159
			public const int premium_status_ActiveYearly = 2131165529;
			
			// aapt resource value: 0x7f07015b
			public const int premium_status_BillingNotSupported = 2131165531;
			
			// aapt resource value: 0x7f07015d
			public const int premium_status_GoogleApiError = 2131165533;
			
			// aapt resource value: 0x7f070157
			public const int premium_status_Inactive = 2131165527;
			
			// aapt resource value: 0x7f07015e
			public const int premium_status_InconsistentProductState = 2131165534;
			
			// aapt resource value: 0x7f07015c
			public const int premium_status_NetworkError = 2131165532;
			
			// aapt resource value: 0x7f070155
			public const int premium_status_NoInternet = 2131165525;
			
			// aapt resource value: 0x7f070154
			public const int premium_status_SomethingWrong = 2131165524;
			
			// aapt resource value: 0x7f070156
			public const int premium_status_SubscriptionUntil = 2131165526;
			
			// aapt resource value: 0x7f07013d
			public const int premium_title = 2131165501;
			
			// aapt resource value: 0x7f07013e
			public const int premium_titleWP = 2131165502;
			
			// aapt resource value: 0x7f070172
			public const int premium_trial_reminderBuyAction = 2131165554;
			
			// aapt resource value: 0x7f070170
			public const int premium_trial_reminderText = 2131165552;
			
			// aapt resource value: 0x7f070171
			public const int premium_trial_reminderTextExpired = 2131165553;
			
			// aapt resource value: 0x7f07016b
			public const int premium_trial_until = 2131165547;
			
			// aapt resource value: 0x7f0702de
			public const int purchase_error_message = 2131165918;
			
			// aapt resource value: 0x7f0702df
			public const int purchase_error_message_already_owned = 2131165919;
			
			// aapt resource value: 0x7f0702e0
			public const int purchase_error_message_bad_response = 2131165920;
			
			// aapt resource value: 0x7f0702e1
			public const int purchase_error_message_billing_unavailable = 2131165921;
			
			// aapt resource value: 0x7f0702e2
			public const int purchase_error_message_service_unavailable = 2131165922;
			
			// aapt resource value: 0x7f0702e3
			public const int purchase_message_speedcam = 2131165923;
			
			// aapt resource value: 0x7f0702e4
			public const int purchase_message_speedcam_warnings = 2131165924;
			
			// aapt resource value: 0x7f0702e5
			public const int purchase_message_warnings = 2131165925;
			
			// aapt resource value: 0x7f0702e6
			public const int range_camera_sent_for_validation = 2131165926;
			
			// aapt resource value: 0x7f0702e7
			public const int rate_now = 2131165927;
			
			// aapt resource value: 0x7f0702e8
			public const int rate_the_app = 2131165928;
			
			// aapt resource value: 0x7f0702e9
			public const int rate_title = 2131165929;
			
			// aapt resource value: 0x7f0702ea
			public const int remove_video_question = 2131165930;
			
			// aapt resource value: 0x7f0702eb
			public const int remove_videos_question = 2131165931;
			
			// aapt resource value: 0x7f0702ec
			public const int select = 2131165932;
			
			// aapt resource value: 0x7f0702ed
			public const int selectFolder = 2131165933;
			
			// aapt resource value: 0x7f0702ee
			public const int service_offline_lost_status = 2131165934;
			
			// aapt resource value: 0x7f0702ef
			public const int settings = 2131165935;
			
			// aapt resource value: 0x7f0700a8
			public const int settings_About_submenuTitle = 2131165352;
			
			// aapt resource value: 0x7f0700a9
			public const int settings_Advanced_submenuTitle = 2131165353;
			
			// aapt resource value: 0x7f0700b1
			public const int settings_Alert_and_Warnings_submenuTitle = 2131165361;
			
			// aapt resource value: 0x7f070109
			public const int settings_Autostart = 2131165449;
			
			// aapt resource value: 0x7f0700b6
			public const int settings_Background = 2131165366;
			
			// aapt resource value: 0x7f0700b8
			public const int settings_Background_NeededForOverlay = 2131165368;
			
			// aapt resource value: 0x7f0700b7
			public const int settings_Background_Summary = 2131165367;
			
			// aapt resource value: 0x7f0700fa
			public const int settings_Copyrights_OpenStreetMaps = 2131165434;
			
			// aapt resource value: 0x7f0700f8
			public const int settings_Copyrights_submenuTitle = 2131165432;
			
			// aapt resource value: 0x7f0700f9
			public const int settings_Copyrights_viewPrivacyPolicy = 2131165433;
			
			// aapt resource value: 0x7f070104
			public const int settings_DailyAlert_AlertOnWeekends = 2131165444;
			
			// aapt resource value: 0x7f070102
			public const int settings_DailyAlert_HomeToWorkTime = 2131165442;
			
			// aapt resource value: 0x7f070103
			public const int settings_DailyAlert_WorkToHomeTime = 2131165443;
			
			// aapt resource value: 0x7f0700a7
			public const int settings_Display_submenuTitle = 2131165351;
			
			// aapt resource value: 0x7f0700d4
			public const int settings_FullScreen = 2131165396;
			
			// aapt resource value: 0x7f0700a6
			public const int settings_General_submenuTitle = 2131165350;
			
			// aapt resource value: 0x7f0700b9
			public const int settings_HelpImproveTraffic = 2131165369;
			
			// aapt resource value: 0x7f0700b3
			public const int settings_Language = 2131165363;
			
			// aapt resource value: 0x7f0700b5
			public const int settings_LanguageChangePrompt = 2131165365;
			
			// aapt resource value: 0x7f0700b4
			public const int settings_LanguageChangePrompt_Title = 2131165364;
			
			// aapt resource value: 0x7f0700ba
			public const int settings_LocationServices = 2131165370;
			
			// aapt resource value: 0x7f0700d0
			public const int settings_MapColorMode = 2131165392;
			
			// aapt resource value: 0x7f0700d1
			public const int settings_MapColorModeOption_Automatic = 2131165393;
			
			// aapt resource value: 0x7f0700d2
			public const int settings_MapColorModeOption_Day = 2131165394;
			
			// aapt resource value: 0x7f0700d3
			public const int settings_MapColorModeOption_Night = 2131165395;
			
			// aapt resource value: 0x7f0700c0
			public const int settings_Option_Off = 2131165376;
			
			// aapt resource value: 0x7f0700c1
			public const int settings_Option_On = 2131165377;
			
			// aapt resource value: 0x7f0700de
			public const int settings_Overlay_backgroundModeNeeded = 2131165406;
			
			// aapt resource value: 0x7f0700d6
			public const int settings_Overlay_enabledForGoogleMaps = 2131165398;
			
			// aapt resource value: 0x7f0700d7
			public const int settings_Overlay_enabledForGoogleMapsText = 2131165399;
			
			// aapt resource value: 0x7f0700d8
			public const int settings_Overlay_enabledForOtherApps = 2131165400;
			
			// aapt resource value: 0x7f0700d9
			public const int settings_Overlay_enabledForOtherAppsText = 2131165401;
			
			// aapt resource value: 0x7f0700da
			public const int settings_Overlay_showSpeed = 2131165402;
			
			// aapt resource value: 0x7f0700db
			public const int settings_Overlay_showSpeedlimits = 2131165403;
			
			// aapt resource value: 0x7f0700dc
			public const int settings_Overlay_showWarnings = 2131165404;
			
			// aapt resource value: 0x7f0700dd
			public const int settings_Overlay_size = 2131165405;
			
			// aapt resource value: 0x7f0700d5
			public const int settings_Overlay_submenuTitle = 2131165397;
			
			// aapt resource value: 0x7f0700b2
			public const int settings_Regional_submenuTitle = 2131165362;
			
			// aapt resource value: 0x7f0700ae
			public const int settings_Sounds = 2131165358;
			
			// aapt resource value: 0x7f070105
			public const int settings_Sounds_submenuTitle = 2131165445;
			
			// aapt resource value: 0x7f0700ab
			public const int settings_Speedalert = 2131165355;
			
			// aapt resource value: 0x7f0700ac
			public const int settings_Speedalert_Limits = 2131165356;
			
			// aapt resource value: 0x7f0700ad
			public const int settings_Speedalert_Summary = 2131165357;
			
			// aapt resource value: 0x7f0700df
			public const int settings_TTS = 2131165407;
			
			// aapt resource value: 0x7f0700e1
			public const int settings_TTSNotAvailable = 2131165409;
			
			// aapt resource value: 0x7f0700e0
			public const int settings_TTSOtherLanguages = 2131165408;
			
			// aapt resource value: 0x7f0700aa
			public const int settings_Unitsystem = 2131165354;
			
			// aapt resource value: 0x7f0700af
			public const int settings_Warnings = 2131165359;
			
			// aapt resource value: 0x7f0700b0
			public const int settings_Warnings_Summary = 2131165360;
			
			// aapt resource value: 0x7f0700e9
			public const int settings_dashcam_autoSave = 2131165417;
			
			// aapt resource value: 0x7f0700ea
			public const int settings_dashcam_autoSaveText = 2131165418;
			
			// aapt resource value: 0x7f0700eb
			public const int settings_dashcam_autoStart = 2131165419;
			
			// aapt resource value: 0x7f0700f1
			public const int settings_dashcam_button_browse = 2131165425;
			
			// aapt resource value: 0x7f0700f4
			public const int settings_dashcam_button_createFolder = 2131165428;
			
			// aapt resource value: 0x7f0700f3
			public const int settings_dashcam_button_newFolder = 2131165427;
			
			// aapt resource value: 0x7f0700f2
			public const int settings_dashcam_button_useFolder = 2131165426;
			
			// aapt resource value: 0x7f0700f0
			public const int settings_dashcam_customFolder = 2131165424;
			
			// aapt resource value: 0x7f0700ef
			public const int settings_dashcam_defultFolder = 2131165423;
			
			// aapt resource value: 0x7f0700ec
			public const int settings_dashcam_folder = 2131165420;
			
			// aapt resource value: 0x7f0700ed
			public const int settings_dashcam_folderSetupTitle = 2131165421;
			
			// aapt resource value: 0x7f0700f5
			public const int settings_dashcam_invalidFolder = 2131165429;
			
			// aapt resource value: 0x7f0700e4
			public const int settings_dashcam_loopDuration = 2131165412;
			
			// aapt resource value: 0x7f0700e5
			public const int settings_dashcam_loopDurationMinutes = 2131165413;
			
			// aapt resource value: 0x7f0700f7
			public const int settings_dashcam_muteSounds = 2131165431;
			
			// aapt resource value: 0x7f0700ee
			public const int settings_dashcam_newFolderTitle = 2131165422;
			
			// aapt resource value: 0x7f0700f6
			public const int settings_dashcam_recordAudio = 2131165430;
			
			// aapt resource value: 0x7f0700e3
			public const int settings_dashcam_submenuTitle = 2131165411;
			
			// aapt resource value: 0x7f0700e6
			public const int settings_dashcam_videoQuality = 2131165414;
			
			// aapt resource value: 0x7f0700e8
			public const int settings_dashcam_videoSizeWarningMessage = 2131165416;
			
			// aapt resource value: 0x7f0700e7
			public const int settings_dashcam_warningTitle = 2131165415;
			
			// aapt resource value: 0x7f0702f0
			public const int settings_feedback_chooser = 2131165936;
			
			// aapt resource value: 0x7f0700c2
			public const int settings_goPremium = 2131165378;
			
			// aapt resource value: 0x7f0702f1
			public const int settings_imperial = 2131165937;
			
			// aapt resource value: 0x7f0700bd
			public const int settings_market_OtherApps = 2131165373;
			
			// aapt resource value: 0x7f0700bc
			public const int settings_market_RateApp = 2131165372;
			
			// aapt resource value: 0x7f0700bb
			public const int settings_market_Title = 2131165371;
			
			// aapt resource value: 0x7f0702f2
			public const int settings_menu_about = 2131165938;
			
			// aapt resource value: 0x7f0702f3
			public const int settings_menu_general = 2131165939;
			
			// aapt resource value: 0x7f0702f4
			public const int settings_metric = 2131165940;
			
			// aapt resource value: 0x7f0702f5
			public const int settings_new_folder = 2131165941;
			
			// aapt resource value: 0x7f0700cf
			public const int settings_premiumFeature_cancel = 2131165391;
			
			// aapt resource value: 0x7f0700cd
			public const int settings_premiumFeature_desc = 2131165389;
			
			// aapt resource value: 0x7f0700ce
			public const int settings_premiumFeature_ok = 2131165390;
			
			// aapt resource value: 0x7f0700cc
			public const int settings_premiumFeature_title = 2131165388;
			
			// aapt resource value: 0x7f0702f6
			public const int settings_reporttechdata = 2131165942;
			
			// aapt resource value: 0x7f0700a5
			public const int settings_screenTitle = 2131165349;
			
			// aapt resource value: 0x7f0700e2
			public const int settings_snapshotResolution = 2131165410;
			
			// aapt resource value: 0x7f070108
			public const int settings_sound_bluetooth_hfp = 2131165448;
			
			// aapt resource value: 0x7f070106
			public const int settings_sound_phoneSpeaker = 2131165446;
			
			// aapt resource value: 0x7f070107
			public const int settings_sound_phoneSpeaker_desc = 2131165447;
			
			// aapt resource value: 0x7f0700c5
			public const int settings_speedLimit_Above = 2131165381;
			
			// aapt resource value: 0x7f0700c3
			public const int settings_speedLimits = 2131165379;
			
			// aapt resource value: 0x7f0700c4
			public const int settings_speedLimits_Summary = 2131165380;
			
			// aapt resource value: 0x7f0700ca
			public const int settings_speedalertOption_Auto = 2131165386;
			
			// aapt resource value: 0x7f0700cb
			public const int settings_speedalertOption_AutoPercent = 2131165387;
			
			// aapt resource value: 0x7f0700c7
			public const int settings_speedalertOption_Disable = 2131165383;
			
			// aapt resource value: 0x7f0700c8
			public const int settings_speedalertOption_Fixed = 2131165384;
			
			// aapt resource value: 0x7f0700c9
			public const int settings_speedalertOption_Real = 2131165385;
			
			// aapt resource value: 0x7f0702f7
			public const int settings_system = 2131165943;
			
			// aapt resource value: 0x7f0702f8
			public const int settings_tts_disabled = 2131165944;
			
			// aapt resource value: 0x7f0700bf
			public const int settings_unitsystemOption_Imperial = 2131165375;
			
			// aapt resource value: 0x7f0700be
			public const int settings_unitsystemOption_Metric = 2131165374;
			
			// aapt resource value: 0x7f0700c6
			public const int settings_version = 2131165382;
			
			// aapt resource value: 0x7f0700fc
			public const int settings_widgetHome = 2131165436;
			
			// aapt resource value: 0x7f070101
			public const int settings_widgetNoGoogle = 2131165441;
			
			// aapt resource value: 0x7f070100
			public const int settings_widgetNoInternetConnection = 2131165440;
			
			// aapt resource value: 0x7f0700fe
			public const int settings_widgetPlaceToSelect = 2131165438;
			
			// aapt resource value: 0x7f0700ff
			public const int settings_widgetSelectPlace = 2131165439;
			
			// aapt resource value: 0x7f0700fd
			public const int settings_widgetWork = 2131165437;
			
			// aapt resource value: 0x7f0700fb
			public const int settings_widget_submenuTitle = 2131165435;
			
			// aapt resource value: 0x7f0702f9
			public const int share_links_title = 2131165945;
			
			// aapt resource value: 0x7f0702fa
			public const int sound_settings = 2131165946;
			
			// aapt resource value: 0x7f0702fb
			public const int speedcam_already_reported = 2131165947;
			
			// aapt resource value: 0x7f0702fc
			public const int speedcam_cannot_be_reported_yet = 2131165948;
			
			// aapt resource value: 0x7f0702fd
			public const int speedcam_type_averagespeed = 2131165949;
			
			// aapt resource value: 0x7f0702fe
			public const int speedcam_type_fixed_forward = 2131165950;
			
			// aapt resource value: 0x7f0702ff
			public const int speedcam_type_fixed_rear = 2131165951;
			
			// aapt resource value: 0x7f070300
			public const int speedcam_type_mobiletraffic = 2131165952;
			
			// aapt resource value: 0x7f070301
			public const int speedcam_type_redlight = 2131165953;
			
			// aapt resource value: 0x7f070302
			public const int speedcam_type_traffic = 2131165954;
			
			// aapt resource value: 0x7f070303
			public const int speedcam_type_traffic_warden = 2131165955;
			
			// aapt resource value: 0x7f070304
			public const int speedcam_warning_disabled = 2131165956;
			
			// aapt resource value: 0x7f070305
			public const int speedunit_kmh = 2131165957;
			
			// aapt resource value: 0x7f070306
			public const int speedunit_mph = 2131165958;
			
			// aapt resource value: 0x7f070307
			public const int start_location_tag = 2131165959;
			
			// aapt resource value: 0x7f070308
			public const int startend_time_fmt = 2131165960;
			
			// aapt resource value: 0x7f070309
			public const int status_premium_expired_amtm = 2131165961;
			
			// aapt resource value: 0x7f07030a
			public const int status_premium_expired_premium = 2131165962;
			
			// aapt resource value: 0x7f07030b
			public const int thank_you = 2131165963;
			
			// aapt resource value: 0x7f07030c
			public const int this_feature_requires_internet = 2131165964;
			
			// aapt resource value: 0x7f07030d
			public const int title_licenses = 2131165965;
			
			// aapt resource value: 0x7f07030e
			public const int today_tag = 2131165966;
			
			// aapt resource value: 0x7f070174
			public const int trialExpired_ExtendText = 2131165556;
			
			// aapt resource value: 0x7f070176
			public const int trialExpired_ExtendTrial = 2131165558;
			
			// aapt resource value: 0x7f070175
			public const int trialExpired_FinalText = 2131165557;
			
			// aapt resource value: 0x7f070177
			public const int trialExpired_GoPremium = 2131165559;
			
			// aapt resource value: 0x7f070173
			public const int trialExpired_Title = 2131165555;
			
			// aapt resource value: 0x7f070178
			public const int trialExpired_UseFree = 2131165560;
			
			// aapt resource value: 0x7f07030f
			public const int trip = 2131165967;
			
			// aapt resource value: 0x7f07012b
			public const int triplog_action_Delete = 2131165483;
			
			// aapt resource value: 0x7f07012a
			public const int triplog_action_DeselectAll = 2131165482;
			
			// aapt resource value: 0x7f07012c
			public const int triplog_action_Export = 2131165484;
			
			// aapt resource value: 0x7f07012d
			public const int triplog_action_ExportExcel = 2131165485;
			
			// aapt resource value: 0x7f070128
			public const int triplog_action_Manage = 2131165480;
			
			// aapt resource value: 0x7f070129
			public const int triplog_action_SelectAll = 2131165481;
			
			// aapt resource value: 0x7f070126
			public const int triplog_detail_avgSpeed = 2131165478;
			
			// aapt resource value: 0x7f070123
			public const int triplog_detail_distance = 2131165475;
			
			// aapt resource value: 0x7f070124
			public const int triplog_detail_duration = 2131165476;
			
			// aapt resource value: 0x7f070127
			public const int triplog_detail_endTrip = 2131165479;
			
			// aapt resource value: 0x7f070125
			public const int triplog_detail_maxSpeed = 2131165477;
			
			// aapt resource value: 0x7f070122
			public const int triplog_detail_screenTitle = 2131165474;
			
			// aapt resource value: 0x7f070310
			public const int triplog_detail_title = 2131165968;
			
			// aapt resource value: 0x7f07013b
			public const int triplog_export_EmailSubject = 2131165499;
			
			// aapt resource value: 0x7f07013a
			public const int triplog_export_SendFile = 2131165498;
			
			// aapt resource value: 0x7f07011a
			public const int triplog_general_current_trip = 2131165466;
			
			// aapt resource value: 0x7f07011d
			public const int triplog_general_from = 2131165469;
			
			// aapt resource value: 0x7f07011e
			public const int triplog_general_to = 2131165470;
			
			// aapt resource value: 0x7f07011b
			public const int triplog_general_today = 2131165467;
			
			// aapt resource value: 0x7f07011c
			public const int triplog_general_yesterday = 2131165468;
			
			// aapt resource value: 0x7f070120
			public const int triplog_list_previous = 2131165472;
			
			// aapt resource value: 0x7f070311
			public const int triplog_list_title = 2131165969;
			
			// aapt resource value: 0x7f07012f
			public const int triplog_message_DeleteConfirmText = 2131165487;
			
			// aapt resource value: 0x7f07012e
			public const int triplog_message_DeleteConfirmTitle = 2131165486;
			
			// aapt resource value: 0x7f070134
			public const int triplog_message_DeleteCurrentCancel = 2131165492;
			
			// aapt resource value: 0x7f070135
			public const int triplog_message_DeleteCurrentDelete = 2131165493;
			
			// aapt resource value: 0x7f070133
			public const int triplog_message_DeleteCurrentText = 2131165491;
			
			// aapt resource value: 0x7f070132
			public const int triplog_message_DeleteCurrentTitle = 2131165490;
			
			// aapt resource value: 0x7f070130
			public const int triplog_message_DeleteSingleConfirmText = 2131165488;
			
			// aapt resource value: 0x7f070131
			public const int triplog_message_Deleted = 2131165489;
			
			// aapt resource value: 0x7f070139
			public const int triplog_message_ExportErrorText = 2131165497;
			
			// aapt resource value: 0x7f070138
			public const int triplog_message_ExportErrorTitle = 2131165496;
			
			// aapt resource value: 0x7f070137
			public const int triplog_message_ExportOkText = 2131165495;
			
			// aapt resource value: 0x7f070136
			public const int triplog_message_ExportOkTitle = 2131165494;
			
			// aapt resource value: 0x7f070121
			public const int triplog_noTriplogs_Title = 2131165473;
			
			// aapt resource value: 0x7f07011f
			public const int triplog_screenTitle = 2131165471;
			
			// aapt resource value: 0x7f070312
			public const int tts_missing_data = 2131165970;
			
			// aapt resource value: 0x7f070313
			public const int tts_premium_recall = 2131165971;
			
			// aapt resource value: 0x7f070314
			public const int txt_no_triplogs = 2131165972;
			
			// aapt resource value: 0x7f070315
			public const int upload = 2131165973;
			
			// aapt resource value: 0x7f0701cb
			public const int video_camera_error = 2131165643;
			
			// aapt resource value: 0x7f0701a1
			public const int video_list_3GUploadCancel = 2131165601;
			
			// aapt resource value: 0x7f0701a2
			public const int video_list_3GUploadContinue = 2131165602;
			
			// aapt resource value: 0x7f0701a0
			public const int video_list_3GUploadText = 2131165600;
			
			// aapt resource value: 0x7f07019f
			public const int video_list_3GUploadTitle = 2131165599;
			
			// aapt resource value: 0x7f070188
			public const int video_list_DeleteConfirmCancel = 2131165576;
			
			// aapt resource value: 0x7f070189
			public const int video_list_DeleteConfirmDelete = 2131165577;
			
			// aapt resource value: 0x7f070186
			public const int video_list_DeleteConfirmText = 2131165574;
			
			// aapt resource value: 0x7f070185
			public const int video_list_DeleteConfirmTitle = 2131165573;
			
			// aapt resource value: 0x7f070187
			public const int video_list_DeleteSingleConfirmText = 2131165575;
			
			// aapt resource value: 0x7f070316
			public const int video_list_cancel_upload_toast = 2131165974;
			
			// aapt resource value: 0x7f0701a5
			public const int video_list_cloudCancel = 2131165605;
			
			// aapt resource value: 0x7f0701a6
			public const int video_list_cloudCancelUpload = 2131165606;
			
			// aapt resource value: 0x7f0701b4
			public const int video_list_cloudDeleteError = 2131165620;
			
			// aapt resource value: 0x7f0701b2
			public const int video_list_cloudDeletePending = 2131165618;
			
			// aapt resource value: 0x7f0701b3
			public const int video_list_cloudDeleting = 2131165619;
			
			// aapt resource value: 0x7f0701a9
			public const int video_list_cloudDone = 2131165609;
			
			// aapt resource value: 0x7f0701b1
			public const int video_list_cloudError = 2131165617;
			
			// aapt resource value: 0x7f0701ae
			public const int video_list_cloudExitMessage_buttonNo = 2131165614;
			
			// aapt resource value: 0x7f0701af
			public const int video_list_cloudExitMessage_buttonQuit = 2131165615;
			
			// aapt resource value: 0x7f0701ad
			public const int video_list_cloudExitMessage_text = 2131165613;
			
			// aapt resource value: 0x7f0701ac
			public const int video_list_cloudExitMessage_title = 2131165612;
			
			// aapt resource value: 0x7f07019e
			public const int video_list_cloudNoInternetOk = 2131165598;
			
			// aapt resource value: 0x7f07019d
			public const int video_list_cloudNoInternetText = 2131165597;
			
			// aapt resource value: 0x7f07019c
			public const int video_list_cloudNoInternetTitle = 2131165596;
			
			// aapt resource value: 0x7f0701a8
			public const int video_list_cloudProcessing = 2131165608;
			
			// aapt resource value: 0x7f07019b
			public const int video_list_cloudTitle = 2131165595;
			
			// aapt resource value: 0x7f0701a7
			public const int video_list_cloudUploadCanceled = 2131165607;
			
			// aapt resource value: 0x7f0701a4
			public const int video_list_cloudUploadPending = 2131165604;
			
			// aapt resource value: 0x7f0701a3
			public const int video_list_cloudUploading = 2131165603;
			
			// aapt resource value: 0x7f070317
			public const int video_list_cloud_empty_text1 = 2131165975;
			
			// aapt resource value: 0x7f070318
			public const int video_list_cloud_empty_text2 = 2131165976;
			
			// aapt resource value: 0x7f070319
			public const int video_list_damaged_video_cancel = 2131165977;
			
			// aapt resource value: 0x7f07031a
			public const int video_list_damaged_video_delete = 2131165978;
			
			// aapt resource value: 0x7f07031b
			public const int video_list_damaged_video_message = 2131165979;
			
			// aapt resource value: 0x7f07031c
			public const int video_list_damaged_video_title = 2131165980;
			
			// aapt resource value: 0x7f070193
			public const int video_list_deselectAll = 2131165587;
			
			// aapt resource value: 0x7f07018c
			public const int video_list_exported = 2131165580;
			
			// aapt resource value: 0x7f07018e
			public const int video_list_exportedSingle_iOSText = 2131165582;
			
			// aapt resource value: 0x7f0701b8
			public const int video_list_exported_denied_cancel = 2131165624;
			
			// aapt resource value: 0x7f0701b6
			public const int video_list_exported_denied_message = 2131165622;
			
			// aapt resource value: 0x7f0701b7
			public const int video_list_exported_denied_settings = 2131165623;
			
			// aapt resource value: 0x7f0701b5
			public const int video_list_exported_denied_title = 2131165621;
			
			// aapt resource value: 0x7f07018f
			public const int video_list_exported_iOSOk = 2131165583;
			
			// aapt resource value: 0x7f07018d
			public const int video_list_exported_iOSText = 2131165581;
			
			// aapt resource value: 0x7f07018b
			public const int video_list_exporting = 2131165579;
			
			// aapt resource value: 0x7f07031d
			public const int video_list_loop_title = 2131165981;
			
			// aapt resource value: 0x7f0701ab
			public const int video_list_mailSubject = 2131165611;
			
			// aapt resource value: 0x7f070184
			public const int video_list_menuDelete = 2131165572;
			
			// aapt resource value: 0x7f07018a
			public const int video_list_menuExport = 2131165578;
			
			// aapt resource value: 0x7f070190
			public const int video_list_menuSave = 2131165584;
			
			// aapt resource value: 0x7f070191
			public const int video_list_menuSelect = 2131165585;
			
			// aapt resource value: 0x7f0701b0
			public const int video_list_message_UploadingNotDeleted = 2131165616;
			
			// aapt resource value: 0x7f070197
			public const int video_list_noCloud_Subtitle = 2131165591;
			
			// aapt resource value: 0x7f070196
			public const int video_list_noCloud_Title = 2131165590;
			
			// aapt resource value: 0x7f070194
			public const int video_list_noSaved_Title = 2131165588;
			
			// aapt resource value: 0x7f070195
			public const int video_list_noTemporary_Title = 2131165589;
			
			// aapt resource value: 0x7f07031e
			public const int video_list_recording_ring_empty_text = 2131165982;
			
			// aapt resource value: 0x7f07031f
			public const int video_list_recording_saved_empty_text = 2131165983;
			
			// aapt resource value: 0x7f070198
			public const int video_list_savedTitle = 2131165592;
			
			// aapt resource value: 0x7f070320
			public const int video_list_saved_but_not_uploaded_title = 2131165984;
			
			// aapt resource value: 0x7f070199
			public const int video_list_screenTitle = 2131165593;
			
			// aapt resource value: 0x7f070192
			public const int video_list_selectAll = 2131165586;
			
			// aapt resource value: 0x7f0701aa
			public const int video_list_sendLink = 2131165610;
			
			// aapt resource value: 0x7f07019a
			public const int video_list_temporaryTitle = 2131165594;
			
			// aapt resource value: 0x7f070321
			public const int video_list_title = 2131165985;
			
			// aapt resource value: 0x7f070322
			public const int video_list_uploaded_title = 2131165986;
			
			// aapt resource value: 0x7f0701bc
			public const int video_lowSpace_failedText = 2131165628;
			
			// aapt resource value: 0x7f0701bd
			public const int video_lowSpace_failedTitle = 2131165629;
			
			// aapt resource value: 0x7f0701be
			public const int video_lowSpace_stoppedText = 2131165630;
			
			// aapt resource value: 0x7f0701bf
			public const int video_lowSpace_stoppedTitle = 2131165631;
			
			// aapt resource value: 0x7f0701c6
			public const int video_message_lowFreeSpace = 2131165638;
			
			// aapt resource value: 0x7f0701c3
			public const int video_message_photoSaved = 2131165635;
			
			// aapt resource value: 0x7f0701c5
			public const int video_message_recordingError = 2131165637;
			
			// aapt resource value: 0x7f0701c0
			public const int video_message_recordingSaved = 2131165632;
			
			// aapt resource value: 0x7f0701c1
			public const int video_message_recordingStarted = 2131165633;
			
			// aapt resource value: 0x7f0701c2
			public const int video_message_recordingStopped = 2131165634;
			
			// aapt resource value: 0x7f0701c4
			public const int video_message_snapshotNotSupported = 2131165636;
			
			// aapt resource value: 0x7f0701c7
			public const int video_notSupported_Text = 2131165639;
			
			// aapt resource value: 0x7f0701c8
			public const int video_notSupported_Title = 2131165640;
			
			// aapt resource value: 0x7f0701ba
			public const int video_playback_pause = 2131165626;
			
			// aapt resource value: 0x7f0701b9
			public const int video_playback_play = 2131165625;
			
			// aapt resource value: 0x7f0701bb
			public const int video_playback_stop = 2131165627;
			
			// aapt resource value: 0x7f0701c9
			public const int video_preview_buttonRecord = 2131165641;
			
			// aapt resource value: 0x7f0701ca
			public const int video_preview_startRecordingHint = 2131165642;
			
			// aapt resource value: 0x7f070323
			public const int video_remove_lock_failed = 2131165987;
			
			// aapt resource value: 0x7f070324
			public const int voice_cues = 2131165988;
			
			// aapt resource value: 0x7f070086
			public const int warning_button_Confirm = 2131165318;
			
			// aapt resource value: 0x7f070087
			public const int warning_button_Dismiss = 2131165319;
			
			// aapt resource value: 0x7f070088
			public const int warning_message_ConfirmResponse = 2131165320;
			
			// aapt resource value: 0x7f070089
			public const int warning_message_DismissResponse = 2131165321;
			
			// aapt resource value: 0x7f070085
			public const int warning_screenTitle = 2131165317;
			
			// aapt resource value: 0x7f070213
			public const int widget_noDelay = 2131165715;
			
			// aapt resource value: 0x7f070217
			public const int widget_noGPS = 2131165719;
			
			// aapt resource value: 0x7f070218
			public const int widget_noGoogle = 2131165720;
			
			// aapt resource value: 0x7f070216
			public const int widget_noInternetConnection = 2131165718;
			
			// aapt resource value: 0x7f070212
			public const int widget_noRoute = 2131165714;
			
			// aapt resource value: 0x7f070214
			public const int widget_noWarnings = 2131165716;
			
			// aapt resource value: 0x7f070211
			public const int widget_placeNotSet = 2131165713;
			
			// aapt resource value: 0x7f070219
			public const int widget_updated = 2131165721;
			
			// aapt resource value: 0x7f070215
			public const int widget_warnings = 2131165717;
			
			// aapt resource value: 0x7f070325
			public const int wifi_access_required = 2131165989;
			
			// aapt resource value: 0x7f070326
			public const int wifi_access_required_message = 2131165990;
			
			// aapt resource value: 0x7f070327
			public const int work = 2131165991;
			
			// aapt resource value: 0x7f070328
			public const int yes = 2131165992;
			
			// aapt resource value: 0x7f070329
			public const int yes_continue = 2131165993;
			
			// aapt resource value: 0x7f07032a
			public const int yesterday_tag = 2131165994;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private String() {
			}
		}
		
		public partial class Style
		{
			
			// aapt resource value: 0x7f0d0000
			public const int AppTheme = 2131558400;
			
			// aapt resource value: 0x7f0d000b
			public const int ButtonText = 2131558411;
			
			// aapt resource value: 0x7f0d0013
			public const int CustomActionBarTheme = 2131558419;
			
			// aapt resource value: 0x7f0d0007
			public const int CyanTimeText = 2131558407;
			
			// aapt resource value: 0x7f0d0008
			public const int LightPurpleText = 2131558408;
			
			// aapt resource value: 0x7f0d000a
			public const int MainActionText = 2131558410;
			
			// aapt resource value: 0x7f0d0014
			public const int MyActionBar = 2131558420;
			
			// aapt resource value: 0x7f0d0009
			public const int ReportText = 2131558409;
			
			// aapt resource value: 0x7f0d0001
			public const int CyradexActionBar = 2131558401;
			
			// aapt resource value: 0x7f0d0003
			public const int CyradexActionBarTabStyle = 2131558403;
			
			// aapt resource value: 0x7f0d0004
			public const int CyradexActionBarTabTextStyle = 2131558404;
			
			// aapt resource value: 0x7f0d0002
			public const int CyradexActionMode = 2131558402;
			
			// aapt resource value: 0x7f0d0005
			public const int Theme_Splash = 2131558405;
			
			// aapt resource value: 0x7f0d0006
			public const int TransparentButton = 2131558406;
			
			// aapt resource value: 0x7f0d0011
			public const int Widget = 2131558417;
			
			// aapt resource value: 0x7f0d0012
			public const int Widget_CirclePageIndicator = 2131558418;
			
			// aapt resource value: 0x7f0d000c
			public const int menuItem = 2131558412;
			
			// aapt resource value: 0x7f0d000e
			public const int menuItem_Button = 2131558414;
			
			// aapt resource value: 0x7f0d000d
			public const int menuItem_Large = 2131558413;
			
			// aapt resource value: 0x7f0d000f
			public const int menuItem_Small = 2131558415;
			
			// aapt resource value: 0x7f0d0010
			public const int menuItemSeparator = 2131558416;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Style() {
			}
		}
		
		public partial class Xml
		{
			
			// aapt resource value: 0x7f050001
			public const int DashcamPreferences = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int MainPreferences = 2131034114;
			
			// aapt resource value: 0x7f050003
			public const int PreferenceFragment = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int SpeedAlertFragment = 2131034116;
			
			// aapt resource value: 0x7f050005
			public const int WarningPreferences = 2131034117;
			
			// aapt resource value: 0x7f050006
			public const int copyrightsSettings = 2131034118;
			
			// aapt resource value: 0x7f050007
			public const int overlay_settings = 2131034119;
			
			// aapt resource value: 0x7f050008
			public const int preferences = 2131034120;
			
			// aapt resource value: 0x7f050009
			public const int sounds = 2131034121;
			
			// aapt resource value: 0x7f050000
			public const int speedcamapp_widget_provider = 2131034112;
			
			// aapt resource value: 0x7f05000a
			public const int ui_about_preferences = 2131034122;
			
			// aapt resource value: 0x7f05000b
			public const int ui_general_preferences = 2131034123;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Xml() {
			}
		}

		public partial class Styleable
		{
			
			public const int CirclePageIndicator_centered = 0;
			
			public const int CirclePageIndicator_fillColor = 1;
			
			public const int CirclePageIndicator_orientation = 3;
			
			public const int CirclePageIndicator_pageColor = 2;
			
			public const int CirclePageIndicator_radius = 4;
			
			public const int CirclePageIndicator_snap = 5;
			
			public const int CirclePageIndicator_strokeColor = 6;
			
			public const int CirclePageIndicator_strokeWidth = 7;
			
			public const int CustomTextView_fontName = 0;
			
			public const int LoadingImageView_circleCrop = 2;
			
			public const int LoadingImageView_imageAspectRatio = 1;
			
			public const int LoadingImageView_imageAspectRatioAdjust = 0;
			
			public const int MapAttrs_cameraBearing = 1;
			
			public const int MapAttrs_cameraTargetLat = 2;
			
			public const int MapAttrs_cameraTargetLng = 3;
			
			public const int MapAttrs_cameraTilt = 4;
			
			public const int MapAttrs_cameraZoom = 5;
			
			public const int MapAttrs_liteMode = 6;
			
			public const int MapAttrs_mapType = 0;
			
			public const int MapAttrs_uiCompass = 7;
			
			public const int MapAttrs_uiMapToolbar = 15;
			
			public const int MapAttrs_uiRotateGestures = 8;
			
			public const int MapAttrs_uiScrollGestures = 9;
			
			public const int MapAttrs_uiTiltGestures = 10;
			
			public const int MapAttrs_uiZoomControls = 11;
			
			public const int MapAttrs_uiZoomGestures = 12;
			
			public const int MapAttrs_useViewLifecycle = 13;
			
			public const int MapAttrs_zOrderOnTop = 14;
			
			public const int ViewPagerIndicator_vpiCirclePageIndicatorStyle = 0;
			
			// aapt resource value: { 0x7f010015,0x7f010016,0x7f010017,0x7f010018,0x7f010019,0x7f01001a,0x7f01001b,0x7f01001c }
			public static int[] CirclePageIndicator = new int[] {
				2130771989,
				2130771990,
				2130771991,
				2130771992,
				2130771993,
				2130771994,
				2130771995,
				2130771996};
			
			// aapt resource value: { 0x7f010013 }
			public static int[] CustomTextView = new int[] {
				2130771987};
			
			// aapt resource value: { 0x7f010010,0x7f010011,0x7f010012 }
			public static int[] LoadingImageView = new int[] {
				2130771984,
				2130771985,
				2130771986};
			
			// aapt resource value: { 0x7f010000,0x7f010001,0x7f010002,0x7f010003,0x7f010004,0x7f010005,0x7f010006,0x7f010007,0x7f010008,0x7f010009,0x7f01000a,0x7f01000b,0x7f01000c,0x7f01000d,0x7f01000e,0x7f01000f }
			public static int[] MapAttrs = new int[] {
				2130771968,
				2130771969,
				2130771970,
				2130771971,
				2130771972,
				2130771973,
				2130771974,
				2130771975,
				2130771976,
				2130771977,
				2130771978,
				2130771979,
				2130771980,
				2130771981,
				2130771982,
				2130771983};
			
			// aapt resource value: { 0x7f010014 }
			public static int[] ViewPagerIndicator = new int[] {
				2130771988};
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
