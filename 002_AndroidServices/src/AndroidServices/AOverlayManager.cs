using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Contracts;
using Model;
using Utils;

namespace AndroidServices
{


/// <summary>
/// This class provides functionality for displaying and updating system overlays. It does not require
/// GPS service or data about current positions, it is independent.
/// </summary>
public abstract class AOverlayManager
{
	/// <summary>
	/// Positions in overlaySettings are fractions of the free space, (display - overlay size), not
	/// pixels. 0 puts an overlay at the top or left edge and 1 at the bottom or right edge. For
	/// example, with X = 0.5, a 1080 px wide display and a 302 px overlay, the left offset is 0.5 *
	/// 778 = 389 px.
	/// </summary>
	protected ContextWrapper serviceContext;

	// system service for displaying views on top of application
	private readonly IWindowManager windowManager;

	// provides view inflation, to create new view instances
	private readonly LayoutInflater layoutInflater;

	// handler posting actions on UI thread
	private readonly Handler uiHandler;

	// 'globals'
	private View speedOverlayLayout;
	private View speedlimitOverlayLayout;
	private View speedcamWarningOverlayLayout;
	private View reportOverlayLayout;
	private View toggleOverlayLayout;

	private int speedOverlaySizePx;
	private int speedlimitOverlaySizePx;
	private int reportOverlaySizePx;

	protected IOverlaySettings overlaySettings;

	private bool speedOverlayActive;
	private bool speedlimitOverlayActive;
	private bool warningOverlayActive;

	private Point displaySize;

	private bool overlaysHiddenByUser;


	public AOverlayManager(ContextWrapper context, IOverlaySettings overlaySettings)
	{
		serviceContext = context;
		windowManager = context.GetSystemService("window").JavaCast<IWindowManager>();
		layoutInflater = context.GetSystemService("layout_inflater") as LayoutInflater;
		this.overlaySettings = overlaySettings;
		uiHandler = new Handler(context.MainLooper);
	}


	/// <summary>
	/// Occurs when on speed limit overlay clicked.
	/// </summary>
	public event OverlayClick OnSpeedlimitClick;


	/// <summary>
	/// Occurs when on speed overlay clicked.
	/// </summary>
	public event OverlayClick OnSpeedClick;


	/// <summary>
	/// Occurs when report button overlay clicked.
	/// </summary>
	public event OverlayClick OnReportClick;


	/// <summary>
	/// Derives all overlay pixel sizes from the shorter display side, so the sizes stay the same in
	/// portrait and landscape. It also fills in default positions for any overlay whose stored Y is
	/// negative. Must run before an overlay's layout params are built.
	/// </summary>
	private void RecomputeUiSize(string sizeCode)
	{
		// The display size is measured only once here. After that, only ConfigurationChanged
		// refreshes it.
		if (displaySize == null) // one time init
		{
			displaySize = new Point();
			windowManager.DefaultDisplay.GetSize(displaySize);
		}

		int minWH = Math.Min(displaySize.X, displaySize.Y);
		// The ratio comes from the stored overlay size setting.
		double ratio = GetSizeRatio(overlaySettings.OverlaySize);

		// For example, on a 1080x1920 display with ratio 0.28, this gives 1080 * 0.28 = 302 px.
		speedOverlaySizePx = (int) (minWH * ratio);
		// if speed overlay position is negative (this happens after factory reset or missing settings), initialize it to default values
		if (overlaySettings.OverlaySpeedLayoutY < 0)
		{
			// These defaults leave a gap of a quarter overlay between the overlay and the right
			// and top edges. With W = 1080, H = 1920 and s = 302: X = (1080 - 377.5) / 778 ≈
			// 0.903, so left ≈ 702 and the right edge is at 1004 px, 76 px from the edge. Y = 75.5
			// / 1618 ≈ 0.047, so top ≈ 75 px.
			overlaySettings.OverlaySpeedLayoutX = (displaySize.X - speedOverlaySizePx * 1.25f) / (displaySize.X - speedOverlaySizePx);
			overlaySettings.OverlaySpeedLayoutY = speedOverlaySizePx * 0.25f / (displaySize.Y - speedOverlaySizePx);
		}
		// The speed limit sign is 60 % of the speed overlay. The product is truncated once, so
		// with the numbers above 181.44 becomes 181 px.
		speedlimitOverlaySizePx = (int) (minWH * ratio * 0.6);
		// if speedlimit overlay position is negative (this happens after factory reset or missing settings), initialize it to default values
		if (overlaySettings.OverlaySpeedLimitLayoutY < 0)
		{
			// The speed limit sign defaults to the top-right corner.
			overlaySettings.OverlaySpeedLimitLayoutY = 0;
			overlaySettings.OverlaySpeedLimitLayoutX = 1;
		}
		// The report button has the same size as the speed limit sign.
		reportOverlaySizePx = speedlimitOverlaySizePx;
		// if report overlay position is negative (this happens after factory reset or missing settings), initialize it to default values
		if (overlaySettings.OverlayReportLayoutY < 0)
		{
			// The report button defaults to the bottom-left corner.
			overlaySettings.OverlayReportLayoutX = 0;
			overlaySettings.OverlayReportLayoutY = 1;
		}
	}


	/// <summary>
	/// Any code other than "S" or "L", including null, uses the medium ratio.
	/// </summary>
	private double GetSizeRatio(string sizeCode)
	{
		switch(sizeCode)
		{
			case "S":
				return 0.22;
			case "L":
				return 0.34;
			default:
				return 0.28;
		}
	}

	/// <summary>
	/// Adds the hide/show toggle pinned to the right edge. Unlike the other overlays, it has no
	/// drag handling and no saved position.
	/// </summary>
	public void ShowToggleEarOverlay()
	{
		// This check runs on the calling thread, before the posted creation has run.
		if (toggleOverlayLayout != null)
			return;

		uiHandler.Post(() => 
			{
				toggleOverlayLayout = layoutInflater.Inflate(ResourceId_Layout_ToggleOverlay, null);

				WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams(
					ViewGroup.LayoutParams.WrapContent, // width, height
					ViewGroup.LayoutParams.WrapContent,
					WindowManagerTypes.Phone, // phone = always on top
					WindowManagerFlags.NotFocusable, // don't let the focus
					Android.Graphics.Format.Translucent) // default, alpha
				{
					Gravity = GravityFlags.CenterVertical | GravityFlags.Right // init the layout on the right edge, vertically centered
				};

				using (View toggleBtn = toggleOverlayLayout.FindViewById(ResourceId_ToggleButton))
				{
					// Flips the visibility of every overlay at once.
					toggleBtn.Click += overlayLayout_Click;
				}

				windowManager.AddView(toggleOverlayLayout, layoutParams);
			});
	}


	/// <summary>
	/// Creates the report button only once. Later, ShowReportOverlay and HideReportOverlay change
	/// only its visibility.
	/// </summary>
	public void CreateReportOverlay()
	{
		if (reportOverlayLayout != null)
			return;
		uiHandler.Post(() =>
			{
				RecomputeUiSize(overlaySettings.OverlaySize);

				reportOverlayLayout = layoutInflater.Inflate(ResourceId_Layout_ReportButtonOverlay, null); 

				WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams(
					reportOverlaySizePx, reportOverlaySizePx, // width, height
					(int)(overlaySettings.OverlayReportLayoutX * (displaySize.X - reportOverlaySizePx)), // left and top
					(int)(overlaySettings.OverlayReportLayoutY * (displaySize.Y - reportOverlaySizePx)),
					WindowManagerTypes.Phone, // phone = always on top
					WindowManagerFlags.NotFocusable, // don't let the focus
					Android.Graphics.Format.Translucent) // default
				{
					// Top|Left gravity makes x and y absolute offsets from the top-left corner.
					// This is what the fractional position math relies on.
					Gravity = GravityFlags.Top | GravityFlags.Left // init the layout on the left edge - (X:0, Y:0) are dimensions with gravity center..
				};

				using (View reportBtn = reportOverlayLayout.FindViewById(ResourceId_ReportButton))
				{
					reportBtn.Click += (sender, args) =>
					{
						if (OnReportClick != null)
							OnReportClick();
					};
				} 

				// The inflated root must be an OverlayLayout, which supplies the drag start and
				// drag finish events.
				OverlayLayout draggingLayout = reportOverlayLayout.JavaCast<OverlayLayout>(); // need to register underlying layout to enable moving
				draggingLayout.OnLayoutStartMove += () => reportOverlayLayout.SetBackgroundResource(ResourceId_Drawable_DragRect);

				draggingLayout.OnLayoutFinishMove += (x, y) => 
				{
					reportOverlayLayout.SetBackgroundResource(0);
					// Converts the dropped pixel position back into a fraction of the free space,
					// so it scales if the display size changes.
					overlaySettings.OverlayReportLayoutX = x / (displaySize.X - reportOverlaySizePx);
					overlaySettings.OverlayReportLayoutY = y / (displaySize.Y - reportOverlaySizePx);
				};

				windowManager.AddView(reportOverlayLayout, layoutParams);
				// Respects the user's hide toggle if it was pressed before this posted creation
				// ran.
				reportOverlayLayout.Visibility = overlaysHiddenByUser ? ViewStates.Gone : ViewStates.Visible;		
			});
	}


	/// <summary>
	/// Not posted to the UI thread, so it must be called from the UI thread because it touches a
	/// view.
	/// </summary>
	public void ShowReportOverlay()
	{
		if (reportOverlayLayout == null)
			return;

		reportOverlayLayout.Visibility = overlaysHiddenByUser ? ViewStates.Gone : ViewStates.Visible;

	}


	public void HideReportOverlay()
	{
		if (reportOverlayLayout == null)
			return;

		reportOverlayLayout.Visibility = ViewStates.Gone;
	}


	/// <summary>
	/// Creates the speed overlay on first use. Each later call only makes it visible again.
	/// </summary>
	public void ShowSpeedOverlay()
	{
		uiHandler.Post(() => 
			{
				if (speedOverlayLayout == null)
				{
					RecomputeUiSize(overlaySettings.OverlaySize);

					speedOverlayLayout = layoutInflater.Inflate(ResourceId_Layout_SpeedOverlay, null);
					WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams(
						speedOverlaySizePx, speedOverlaySizePx, // width, height
						(int)(overlaySettings.OverlaySpeedLayoutX * (displaySize.X - speedOverlaySizePx)), // left and top
						(int)(overlaySettings.OverlaySpeedLayoutY * (displaySize.Y - speedOverlaySizePx)),
						WindowManagerTypes.Phone, // phone = always on top
						WindowManagerFlags.NotFocusable, // don't let the focus
						Android.Graphics.Format.Translucent) // default, alpha
					{
						Gravity = GravityFlags.Top | GravityFlags.Left // init the layout on the left edge - (X:0, Y:0) are dimensions with gravity center..
					};

					// background is supported to be resized, other content isnt
					using (View background = speedOverlayLayout.FindViewById(ResourceId_SpeedOverlayBackground))
					using (TextView value = speedOverlayLayout.FindViewById<TextView>(ResourceId_textSpeed))
					using (TextView units = speedOverlayLayout.FindViewById<TextView>(ResourceId_textSpeedUnits))
					{
						// Only the background scales with the overlay size. The text sizes are
						// computed from the overlay size below.
						background.LayoutParameters.Width = speedOverlaySizePx;
						background.LayoutParameters.Height = speedOverlaySizePx;
						// For example, s = 302 gives text 151 px, bottom padding 15 px and units
						// text 37 px.
						int textsize = speedOverlaySizePx / 2;
						value.SetTextSize(ComplexUnitType.Px, textsize);
						value.SetPadding(0, 0, 0, textsize / 10);

						// get text metrics to position speed units, which differ in height for "km/h" and "mph"
						Rect metrics = new Rect();
						// The units label is placed below the digits using half the measured digit
						// height, because the glyph height differs from the nominal text size.
						value.Paint.GetTextBounds("0", 0, 1, metrics);
						units.SetTextSize(ComplexUnitType.Px, textsize / 4);
						units.SetPadding(0, textsize + metrics.Height() / 2, 0, 0);
						units.Text = UnitSystem == UnitSystem.Metric ? Lang_speedunits_Kmh : Lang_speedunits_Mph;
					}
					windowManager.AddView(speedOverlayLayout, layoutParams);

					speedOverlayLayout.Click += (sender, args) =>
					{
						if (OnSpeedClick != null)
							OnSpeedClick();
					};

					OverlayLayout draggingLayout = speedOverlayLayout.JavaCast<OverlayLayout>(); // need to register underlying layout to enable moving
					draggingLayout.OnLayoutStartMove += () => speedOverlayLayout.SetBackgroundResource(ResourceId_Drawable_DragRect);
					draggingLayout.OnLayoutFinishMove += (x, y) => 
					{
						speedOverlayLayout.SetBackgroundResource(0);
						overlaySettings.OverlaySpeedLayoutX = x / (displaySize.X - speedOverlaySizePx);
						overlaySettings.OverlaySpeedLayoutY = y / (displaySize.Y - speedOverlaySizePx);
					};

				} // == null

				// Visibility is set directly here, without checking the user's hide toggle.
				if (!speedOverlayActive)
				{
					speedOverlayLayout.Visibility = ViewStates.Visible;
					speedOverlayActive = true;
				}

			});

	}


	/// <summary>
	/// Shared click handler of the toggle button. It inverts overlaysHiddenByUser and applies the
	/// result to every existing overlay.
	/// </summary>
	private void overlayLayout_Click(object sender, EventArgs e)
	{
		overlaysHiddenByUser = !overlaysHiddenByUser;

		if (overlaysHiddenByUser == false)
		{
			// enable showing overlays back
			if (speedOverlayActive && speedOverlayLayout != null)
				speedOverlayLayout.Visibility = ViewStates.Visible;
			if (speedlimitOverlayActive && speedlimitOverlayLayout != null)
				speedlimitOverlayLayout.Visibility = ViewStates.Visible;
			if (reportOverlayLayout != null)
				reportOverlayLayout.Visibility = ViewStates.Visible;

			if (toggleOverlayLayout != null)
			{
				using (ImageView toggleButton = toggleOverlayLayout.FindViewById<ImageView>(ResourceId_ToggleButton))
				{
					toggleButton.SetImageResource(ResourceId_Darawable_ToggleButtonHide);
				}
			}
		}
		else
		{
			// disable showing overlays
			if (speedOverlayLayout != null)
				speedOverlayLayout.Visibility = ViewStates.Gone;
			if (speedlimitOverlayLayout != null)
				speedlimitOverlayLayout.Visibility = ViewStates.Gone;
			if (reportOverlayLayout != null)
				reportOverlayLayout.Visibility = ViewStates.Gone;

			if (toggleOverlayLayout != null)
			{
				using (ImageView toggleButton = toggleOverlayLayout.FindViewById<ImageView>(ResourceId_ToggleButton))
				{
					toggleButton.SetImageResource(ResourceId_Darawable_ToggleButtonShow);
				}
			}
		}
	}


	/// <summary>
	/// Removes every overlay from the window manager and nulls the fields, so the next Show or
	/// Create call rebuilds from scratch.
	/// </summary>
	public void StopAllOverlays()
	{
		uiHandler.Post( () =>
			{
				if (speedOverlayLayout != null)
				{
					windowManager.RemoveView(speedOverlayLayout);
					speedOverlayLayout = null;
					speedOverlayActive = false;
				}

				if (reportOverlayLayout != null)
				{
					windowManager.RemoveView(reportOverlayLayout);
					reportOverlayLayout = null;
				}

				if (speedlimitOverlayLayout != null)
				{
					windowManager.RemoveView(speedlimitOverlayLayout);
					speedlimitOverlayLayout = null;
					speedlimitOverlayActive = false;
				}

				if (speedcamWarningOverlayLayout != null)
				{
					windowManager.RemoveView(speedcamWarningOverlayLayout);
					speedcamWarningOverlayLayout = null;
					warningOverlayActive = false;
				}

				if (toggleOverlayLayout != null)
				{
					windowManager.RemoveView(toggleOverlayLayout);
					toggleOverlayLayout = null;
				}

				// Resets the toggle so a new session starts with the overlays visible.
				overlaysHiddenByUser = false;
			}
		);
	}


	public bool SpeedOverlayActive
	{
		get { return speedOverlayActive; }
	}


	public bool WarningOverlayActive
	{
		get { return warningOverlayActive; }
	}


	/// <summary>
	/// A negative speed means no valid reading and shows "-".
	/// </summary>
	public void UpdateSpeed(float speed)
	{
		uiHandler.Post( () =>
			{
				if (speedOverlayActive && speedOverlayLayout != null)
				{
					using (TextView value = speedOverlayLayout.FindViewById<TextView>(ResourceId_textSpeed))
					using (TextView units = speedOverlayLayout.FindViewById<TextView>(ResourceId_textSpeedUnits))
					{
						if (speed >= 0)
						{
							if (UnitSystem == UnitSystem.Metric)
								value.Text = UnitConversionUtils.MsToKmH(speed, true).ToString("N0");
							else
								value.Text = UnitConversionUtils.MsToMpH(speed, true).ToString("N0");
						}
						else // invalid speed (for example no GPS)
							value.Text = "-";

						// Refreshed on every update so a change to UnitSystem shows without
						// recreating the overlay.
						units.Text = UnitSystem == UnitSystem.Metric ? Lang_speedunits_Kmh : Lang_speedunits_Mph;

					}
				}
			}
		);
	}


	//
	// abstract members
	//
	protected abstract int ResourceId_Layout_SpeedOverlay { get; }

	protected abstract int ResourceId_SpeedOverlayBackground { get; }

	protected abstract int DrawableId_SpeedOverlayBackground { get; }

	protected abstract int DrawableId_SpeedOverlayBackground_Speedalert { get; }

	protected abstract int ResourceId_textSpeed { get; }

	protected abstract int ResourceId_textSpeedUnits { get; }

	protected abstract string Lang_speedunits_Kmh { get; }

	protected abstract string Lang_speedunits_Mph { get; }


	protected abstract int ResourceId_Layout_SpeedlimitOverlay { get; }

	protected abstract int ResourceId_textSpeedLimit { get; }

	protected abstract int ResourceId_Drawable_speed_limit_usa { get; }

	protected abstract int ResourceId_Drawable_speed_limit_eu { get; }

	protected abstract int ResourceId_Drawable_speed_limit_lock_usa { get; }

	protected abstract int ResourceId_Drawable_speed_limit_lock_eu { get; }

	protected abstract int ResourceId_SignSpeedLimit { get; }


	protected abstract int ResourceId_Layout_ReportButtonOverlay { get; }

	protected abstract int ResourceId_ReportButton { get; }


	protected abstract int ResourceId_Layout_ToggleOverlay { get; }

	protected abstract int ResourceId_ToggleButton { get; }

	protected abstract int ResourceId_Darawable_ToggleButtonHide { get; }

	protected abstract int ResourceId_Darawable_ToggleButtonShow { get; }


	protected abstract int ResourceId_Drawable_DragRect { get; }


	protected abstract int ResourceId_Layout_SpeedcamWarningOverlay { get; }

	protected abstract int ResourceId_imageWarningIcon { get; }

	protected abstract int ResourceId_textWarningStreet { get; }

	protected abstract int ResourceId_textWarningDistance { get; }

	protected abstract string GetSpeedcamTypeTranslation(SpeedcamDistance speedcam);

	protected abstract int GetSpeedcamTypeImageIconId(SpeedcamDistance speedcam);


	/// <summary>
	/// Creates the sign if needed, marks it active and shows the value. Showing still respects the
	/// user's hide toggle.
	/// </summary>
	public void ShowSpeedlimit(float speed, SpeedLimitSignType signType)
	{
		uiHandler.Post( () =>
			{
				if (speedlimitOverlayLayout == null)
				{
					// only create if its not created
					RecomputeUiSize(overlaySettings.OverlaySize);

					speedlimitOverlayLayout = layoutInflater.Inflate(ResourceId_Layout_SpeedlimitOverlay, null);
					WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams(
						speedlimitOverlaySizePx, speedlimitOverlaySizePx, // width, height
						(int)(overlaySettings.OverlaySpeedLimitLayoutX * (displaySize.X - speedlimitOverlaySizePx)), // left and top
						(int)(overlaySettings.OverlaySpeedLimitLayoutY * (displaySize.Y - speedlimitOverlaySizePx)),
						WindowManagerTypes.Phone, // phone = always on top
						WindowManagerFlags.NotFocusable, // don't let the focus
						Android.Graphics.Format.Translucent)
					{
						Gravity = GravityFlags.Top | GravityFlags.Left // init the layout on the left edge - (X:0, Y:0) are dimensions with gravity center..
					};

					// background is supported to be resized, other content isnt
					using (TextView speedlimit = speedlimitOverlayLayout.FindViewById<TextView>(ResourceId_textSpeedLimit))
					{
						speedlimit.SetTextSize(ComplexUnitType.Px, speedlimitOverlaySizePx * 0.4f); // precomputed for this design of sqaure sign
					}

					windowManager.AddView(speedlimitOverlayLayout, layoutParams);

					speedlimitOverlayLayout.Click += (sender, args) =>
					{
						if (OnSpeedlimitClick != null)
							OnSpeedlimitClick();
					};

					OverlayLayout draggingLayout = speedlimitOverlayLayout.JavaCast<OverlayLayout>(); // need to register underlying layout to enable moving
					draggingLayout.OnLayoutStartMove += () => speedlimitOverlayLayout.SetBackgroundResource(ResourceId_Drawable_DragRect);

					draggingLayout.OnLayoutFinishMove += (x, y) => 
					{
						speedlimitOverlayLayout.SetBackgroundResource(0);
						overlaySettings.OverlaySpeedLimitLayoutX = x / (displaySize.X - speedlimitOverlaySizePx);
						overlaySettings.OverlaySpeedLimitLayoutY = y / (displaySize.Y - speedlimitOverlaySizePx);
					};
				}

				if (speedlimitOverlayActive == false)
				{
					speedlimitOverlayActive = true;
					speedlimitOverlayLayout.Visibility = overlaysHiddenByUser ? ViewStates.Gone : ViewStates.Visible;
				}

				// Runs inside the posted action, so UpdateSpeedlimit always executes on the UI
				// thread after the layout exists.
				UpdateSpeedlimit(speed, signType);
			}
		);
	}


	/// <summary>
	/// Not posted, so it must be called from the UI thread.
	/// </summary>
	public void HideSpeedlimitOverlay()
	{
		if (speedlimitOverlayLayout != null && speedlimitOverlayActive)
		{
			speedlimitOverlayLayout.Visibility = ViewStates.Gone;
			speedlimitOverlayActive = false;
		}
	}


	/// <summary>
	/// Requires speedlimitOverlayLayout to be non-null and must run on the UI thread.
	/// </summary>
	private void UpdateSpeedlimit(float speedLimit, SpeedLimitSignType signType)
	{
		// While locked, the speed value is ignored. Only the lock variant of the sign is drawn,
		// and the active flag is left as it is.
		if (SpeedlimitLock == true)
		{
			if (!overlaysHiddenByUser)
			{
				speedlimitOverlayLayout.Visibility = ViewStates.Visible;
			}

			// UI thread
			using (var signLayout = speedlimitOverlayLayout.FindViewById<LinearLayout>(ResourceId_SignSpeedLimit))
			{
				// Sign types not listed here keep their current background.
				switch (signType)
				{
					case SpeedLimitSignType.US:
					case SpeedLimitSignType.Canada:
						signLayout.SetBackgroundResource(ResourceId_Drawable_speed_limit_lock_usa);
						break;
					case SpeedLimitSignType.Europe:
						signLayout.SetBackgroundResource(ResourceId_Drawable_speed_limit_lock_eu);
						break;
				}
			}
		}
		else
		{
			// A limit of zero or below means no known limit. The sign is hidden and marked
			// inactive.
			if (speedLimit <= 0)
			{
				speedlimitOverlayLayout.Visibility = ViewStates.Gone;
				speedlimitOverlayActive = false;
				return;
			}

			speedlimitOverlayActive = true;
			speedlimitOverlayLayout.Visibility = overlaysHiddenByUser ? ViewStates.Gone : ViewStates.Visible;

			double displayedLimit;
			if (UnitSystem == UnitSystem.Metric)
				displayedLimit = UnitConversionUtils.MsToKmH(speedLimit, true);
			else
				displayedLimit = UnitConversionUtils.MsToMpH(speedLimit, true);

			// Snaps the converted limit to a multiple of 5, with midpoints rounded to the even
			// multiple. For example, 48.24 km/h becomes 9.648 * 5 = 50, and 62.5 becomes 12 * 5 =
			// 60.
			displayedLimit = System.Math.Round(displayedLimit / 5, 0, MidpointRounding.ToEven) * 5;

			switch (signType)
			{
				case SpeedLimitSignType.US:
				case SpeedLimitSignType.Canada:
					using (LinearLayout sign = speedlimitOverlayLayout.FindViewById<LinearLayout>(ResourceId_SignSpeedLimit))
					{
						sign.SetBackgroundResource(ResourceId_Drawable_speed_limit_usa);
						sign.SetGravity(GravityFlags.CenterHorizontal | GravityFlags.Bottom);
					}
					using (TextView speedlimit = speedlimitOverlayLayout.FindViewById<TextView>(ResourceId_textSpeedLimit))
					{
						speedlimit.Text = displayedLimit.ToString("N0");
						// Three-digit limits get smaller text so they fit the sign. With s = 181,
						// that is 81 px instead of 90 px.
						int textheight = (int) (speedlimitOverlaySizePx * (speedlimit.Text.Length > 2 ? 0.45f : 0.5f));
						speedlimit.SetTextSize(ComplexUnitType.Px, textheight);
						// The negative bottom padding pulls the digits slightly down into the
						// sign's lower area.
						speedlimit.SetPadding(0, 0, 0, -textheight / 20);
					}
					break;
				case SpeedLimitSignType.Europe:
					using (LinearLayout sign = speedlimitOverlayLayout.FindViewById<LinearLayout>(ResourceId_SignSpeedLimit))
					{
						sign.SetBackgroundResource(ResourceId_Drawable_speed_limit_eu);
						sign.SetGravity(GravityFlags.Center);
					}
					using (TextView speedlimit = speedlimitOverlayLayout.FindViewById<TextView>(ResourceId_textSpeedLimit))
					{
						speedlimit.Text = displayedLimit.ToString("N0");
						// On the EU sign, two digits use 60 % of the sign size and three digits
						// use 50 %.
						int textheight = (int) (speedlimitOverlaySizePx * (speedlimit.Text.Length > 2 ? 0.5f : 0.6f));
						speedlimit.SetTextSize(ComplexUnitType.Px, textheight);
						speedlimit.SetPadding(0, 0, 0, (int) (-textheight * 0.04f));
					}

					break;
			}
		}
	}


	/// <summary>
	/// Switches the speed overlay background to the alert drawable or back. Does nothing while the
	/// speed overlay is inactive or not created.
	/// </summary>
	public void SetSpeedalert(bool show)
	{
		uiHandler.Post( () =>
			{
				if (!speedOverlayActive || speedOverlayLayout == null)
					return;

				using (View background = speedOverlayLayout.FindViewById(ResourceId_SpeedOverlayBackground))
				{
					background.SetBackgroundResource(show ? DrawableId_SpeedOverlayBackground_Speedalert : DrawableId_SpeedOverlayBackground);
				}
			});
	}



	/// <summary>
	/// Creates the warning bar on first use, then refreshes its text and distance and shows it.
	/// </summary>
	public void ShowSpeedcamWarning(SpeedcamDistance speedcam, GpsLocation currentLocation)
	{
		uiHandler.Post( () =>
			{

			
				if (speedcamWarningOverlayLayout == null)
				{
					// create only if its not already created

					RecomputeUiSize(overlaySettings.OverlaySize);

					speedcamWarningOverlayLayout = layoutInflater.Inflate(ResourceId_Layout_SpeedcamWarningOverlay, null);
					speedcamWarningOverlayLayout.FindViewById<ImageView>(ResourceId_imageWarningIcon).SetImageResource(GetSpeedcamTypeImageIconId(speedcam));
					// A full-width bar 150 px high at the bottom.
					WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams(
						ViewGroup.LayoutParams.MatchParent, 150, 
						0, 0,// full width, fixed height, at the bottom
						WindowManagerTypes.Phone, // phone = always on top
						WindowManagerFlags.NotFocusable, // don't let the focus
						Android.Graphics.Format.Translucent) // default setting
					{
						Gravity = (GravityFlags.Bottom) 
					};

					windowManager.AddView(speedcamWarningOverlayLayout, layoutParams);

					// Tapping the bar hides it until the next ShowSpeedcamWarning call.
					speedcamWarningOverlayLayout.Click += (sender, args) =>
					{
						speedcamWarningOverlayLayout.Visibility = ViewStates.Gone;
					};
				}

				UpdateSpeedcamWarningInfo(speedcam);

				UpdateSpeedcamWarningDistance(speedcam, currentLocation);

				speedcamWarningOverlayLayout.Visibility = ViewStates.Visible;
				warningOverlayActive = true;
			});
	}


	/// <summary>
	/// Posts again, so this runs after the current UI action finishes. It does nothing if the
	/// warning layout was removed or hidden by then.
	/// </summary>
	private void UpdateSpeedcamWarningInfo(SpeedcamDistance speedcam)
	{

		uiHandler.Post( () =>
			{
				if (speedcamWarningOverlayLayout == null || !warningOverlayActive)
					return;

				speedcamWarningOverlayLayout.Visibility = ViewStates.Visible;

				using (ImageView warningIcon = speedcamWarningOverlayLayout.FindViewById<ImageView>(ResourceId_imageWarningIcon))
				using (TextView warningStreetName = speedcamWarningOverlayLayout.FindViewById<TextView>(ResourceId_textWarningStreet))
				{
					warningIcon.SetImageResource( GetSpeedcamTypeImageIconId(speedcam) );

					// Falls back to the translated camera type while the street address is not
					// resolved.
					if (speedcam.Speedcam.AddressResolved)
					{
						warningStreetName.Text = speedcam.Speedcam.AddressInfo;
					}
					else
					{
						warningStreetName.Text = GetSpeedcamTypeTranslation(speedcam);
					}
				}
			}
		);
	}


	public void UpdateSpeedcamWarningDistance(SpeedcamDistance speedcam, GpsLocation currentLocation)
	{
		uiHandler.Post( () =>
			{
				if (speedcamWarningOverlayLayout != null)
				{
					using (TextView warningDistance = speedcamWarningOverlayLayout.FindViewById<TextView>(ResourceId_textWarningDistance))
					{

						// The camera coordinates are converted from their stored format with
						// FromCyradexCoordinate before the distance is computed.
						double distance = GeoUtils.DistanceBetweenPlaces(currentLocation.Lon, currentLocation.Lat,
							GeoUtils.FromCyradexCoordinate(speedcam.Speedcam.Longitude),
							GeoUtils.FromCyradexCoordinate(speedcam.Speedcam.Latitude));

						// Imperial shows yards, and every other unit system shows meters.
						string distanceUnit = UnitSystem == UnitSystem.Imperial ? "y" : "m";
						decimal rounded = UnitConversionUtils.RoundDistance(System.Convert.ToDecimal(distance), UnitSystem);
						warningDistance.Text = string.Format("{0} {1}", rounded, distanceUnit);
					}
				}
			}
		);
	}


	public void HideSpeedcamWarning()
	{
		uiHandler.Post( () =>
			{
				if (speedcamWarningOverlayLayout != null)
				{
					speedcamWarningOverlayLayout.Visibility = ViewStates.Gone;
					warningOverlayActive = false;
				}
			});
	}

	/// <summary>
	/// Re-measures the display and moves each visible overlay to its saved fractional position on
	/// the new screen size. Hidden overlays are not moved here.
	/// </summary>
	public void ConfigurationChanged(Android.Content.Res.Configuration newConfig)
	{
		if (displaySize == null)
		{
			displaySize = new Point();
		}

		windowManager.DefaultDisplay.GetSize(displaySize);

		// the overlays will move with new screen size into the right position - actually nothing else required
		if (speedOverlayLayout != null && speedOverlayLayout.Visibility == ViewStates.Visible)
		{
			uiHandler.Post( () =>
				{
					WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams(
						speedOverlaySizePx, speedOverlaySizePx, // width, height
						(int) (overlaySettings.OverlaySpeedLayoutX * (displaySize.X - speedOverlaySizePx)), // left and top
						(int) (overlaySettings.OverlaySpeedLayoutY * (displaySize.Y - speedOverlaySizePx)),
						WindowManagerTypes.Phone, // phone = always on top
						WindowManagerFlags.NotFocusable, // don't let the focus
						Android.Graphics.Format.Translucent) // default setting
					{
						Gravity = GravityFlags.Top | GravityFlags.Left // init the layout on the left edge - (X:0, Y:0) are dimensions with gravity center..
					};

					windowManager.UpdateViewLayout(speedOverlayLayout, layoutParams);

				}
			);
		}

		// the overlays will move with new screen size into the right position - actually nothing else required
		if ( speedlimitOverlayLayout != null && speedlimitOverlayLayout.Visibility == ViewStates.Visible)
		{
			uiHandler.Post( () =>
				{
					WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams(
						speedlimitOverlaySizePx, speedlimitOverlaySizePx, // width, height
						(int) (overlaySettings.OverlaySpeedLimitLayoutX * (displaySize.X - speedlimitOverlaySizePx)), // left and top
						(int) (overlaySettings.OverlaySpeedLimitLayoutY * (displaySize.Y - speedlimitOverlaySizePx)),
						WindowManagerTypes.Phone, // phone = always on top
						WindowManagerFlags.NotFocusable, // don't let the focus
						Android.Graphics.Format.Translucent)
					{
						Gravity = GravityFlags.Top | GravityFlags.Left // init the layout on the left edge - (X:0, Y:0) are dimensions with gravity center..
					};

					windowManager.UpdateViewLayout(speedlimitOverlayLayout, layoutParams);

				}
			);
		}

		// the overlays will move with new screen size into the right position - actually nothing else required
		if ( reportOverlayLayout != null && reportOverlayLayout.Visibility == ViewStates.Visible)
		{
			uiHandler.Post( () =>
				{
					WindowManagerLayoutParams layoutParams = new WindowManagerLayoutParams(
						reportOverlaySizePx, reportOverlaySizePx, // width, height
						(int) (overlaySettings.OverlayReportLayoutX * (displaySize.X - reportOverlaySizePx)), // left and top
						(int) (overlaySettings.OverlayReportLayoutY * (displaySize.Y - reportOverlaySizePx)),
						WindowManagerTypes.Phone, // phone = always on top
						WindowManagerFlags.NotFocusable, // don't let the focus
						Android.Graphics.Format.Translucent)
					{
						Gravity = GravityFlags.Top | GravityFlags.Left // init the layout on the left edge - (X:0, Y:0) are dimensions with gravity center..
					};

					windowManager.UpdateViewLayout(reportOverlayLayout, layoutParams);

				}
			);
		}
	}

	public UnitSystem UnitSystem
	{
		get;
		set;
	}

	/// <summary>
	/// When true, the speed limit sign shows the lock variant instead of a value.
	/// </summary>
	public bool SpeedlimitLock = true;
}
}
