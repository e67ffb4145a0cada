/*
 * Lets the user drag the window holding this layout by keeping a finger down past the system
 * long-press timeout and then moving it. DispatchTouchEvent records the starting window position
 * on Down. On each later Move it shifts that position by the finger's raw movement and pushes it
 * to the window manager. On Up or Cancel it reports the final position through OnLayoutFinishMove.
 * OnLayoutStartMove fires once per drag, on the first Move after the timeout. The position and
 * time fields carry state from a Down to the later events of the same gesture.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidServices
{
    public delegate void LayoutStartMove();
    public delegate void LayoutFinishMove(float x, float y);

    public sealed class OverlayLayout : FrameLayout
    {
        /// <summary>
        /// Public delegate fields rather than events; a null field means nobody listens, and each
        /// call site checks for null before invoking.
        /// </summary>
        public LayoutStartMove OnLayoutStartMove;
        public LayoutFinishMove OnLayoutFinishMove;

        private DateTime layoutClickTime;
        private bool layoutMoved;
        /// <summary>
        /// Window coordinates relative to the visible display frame. They are kept as floats so
        /// sub-pixel finger movement accumulates across Move events instead of being lost to
        /// rounding.
        /// </summary>
        private readonly PointF layoutPosition = new PointF();
        private readonly PointF lastTouchPosition = new PointF();

        public OverlayLayout(Context context) : base(context)
        {
        }

        public OverlayLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public OverlayLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public OverlayLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public override bool DispatchTouchEvent(Android.Views.MotionEvent e)
        {
            var result = false;

            switch (e.Action)
            {
                case Android.Views.MotionEventActions.Down:
                    layoutClickTime = DateTime.Now;

                    lastTouchPosition.X = e.RawX;
                    lastTouchPosition.Y = e.RawY;

                    var displayFrame = new Rect();
                    GetWindowVisibleDisplayFrame(displayFrame);

                    var startPosition = new int[2];
                    GetLocationOnScreen(startPosition);
                    // Converts the screen location into frame-relative coordinates, e.g. a view
                    // drawn at screen (100, 300) in a frame whose top is 75 starts the drag at
                    // (100, 225).
                    layoutPosition.X = startPosition[0] - displayFrame.Left;
                    layoutPosition.Y = startPosition[1] - displayFrame.Top;
                    layoutMoved = false;
                    break;

                case Android.Views.MotionEventActions.Move:
                    // Moves that arrive before the long-press timeout are left entirely to the
                    // child views, so a short tap or scroll does not move the window.
                    if ((DateTime.Now - layoutClickTime).TotalMilliseconds > Android.Views.ViewConfiguration.LongPressTimeout)
                    {
                        if (!layoutMoved)
                        {
                            if (OnLayoutStartMove != null)
                            {
                                OnLayoutStartMove();
                            }
                        }

                        // Uses the change since the previous event rather than since Down, e.g.
                        // RawX going from 500 to 520 adds 20 to the window X.
                        var deltaX = e.RawX - lastTouchPosition.X;
                        var deltaY = e.RawY - lastTouchPosition.Y;
                        lastTouchPosition.X = e.RawX;
                        lastTouchPosition.Y = e.RawY;

                        layoutPosition.X += deltaX;
                        layoutPosition.Y += deltaY;

                        var mgr = Context.GetSystemService(Context.WindowService).JavaCast<Android.Views.IWindowManager>();
                        var layoutParams = LayoutParameters as Android.Views.WindowManagerLayoutParams;

                        // If the layout parameters are not window parameters the window stays put,
                        // but the drag is still marked as moved and the finish callback still
                        // fires.
                        if (layoutParams != null)
                        {
                            // The casts truncate, so a position of 120.7 is sent as 120 while the
                            // stored float keeps the fraction.
                            layoutParams.X = (int)layoutPosition.X;
                            layoutParams.Y = (int)layoutPosition.Y;
                            mgr.UpdateViewLayout(this, layoutParams);
                        }

                        layoutMoved = true;
                    }
                    break;

                case Android.Views.MotionEventActions.Up:
                case Android.Views.MotionEventActions.Cancel:
                    if (layoutMoved)
                    {
                        if (OnLayoutFinishMove != null)
                        {
                            OnLayoutFinishMove(layoutPosition.X, layoutPosition.Y);
                        }
                        // Returning true without calling the base method means child views never
                        // receive the Up or Cancel that ends a drag.
                        result = true;
                    }
                    layoutMoved = false;
                    break;
            }

            // Down, Move and any Up that ends a non-drag all still reach the child views.
            return result || base.DispatchTouchEvent(e);
        }
    }
}
