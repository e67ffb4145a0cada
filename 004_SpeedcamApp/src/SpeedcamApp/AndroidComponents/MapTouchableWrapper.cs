/*
 * Wraps a map view so touches can be watched and, near two edges, left unconsumed. Each Down and
 * Up raises OnFrameTouch with the new Touched state, and the decision made at Down applies to the
 * rest of that gesture.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;

namespace SpeedcamApp.AndroidComponents
{
    public class MapTouchableWrapper : FrameLayout
    {
        public delegate void FrameTouch(bool isTouching);

        public bool Touched { get; private set; }

        private FrameTouch onFrameTouch;

        public event FrameTouch OnFrameTouch
        {
            add { onFrameTouch += value; }
            remove { onFrameTouch -= value; }
        }

        private bool ShouldDispatchEventToParent;
        private int mRectWidth;
        private int mRectHeight;

        public MapTouchableWrapper(Context context) : base(context)
        {
            IWindowManager mManager = context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
            Android.Util.DisplayMetrics mDisplay = new Android.Util.DisplayMetrics();
            mManager.DefaultDisplay.GetMetrics(mDisplay);

            // The edge band is a sixth of the shorter display side, for example 180 px on a
            // 1080x1920 display.
            mRectWidth = Math.Min(mDisplay.WidthPixels, mDisplay.HeightPixels) / 6;
            mRectHeight = Math.Min(mDisplay.WidthPixels, mDisplay.HeightPixels) / 6;
        }  
             
        public override bool DispatchTouchEvent(MotionEvent e)
        {           
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    Touched = true;

                    if (onFrameTouch != null)
                        onFrameTouch(Touched);

                    // RawX and RawY are screen coordinates. A press left of the band, or lower
                    // than Height minus mRectHeight, makes DispatchTouchEvent return false, so the
                    // children never see it. Up clears the flag.
                    if(e.RawX < mRectWidth || e.RawY > (Height - mRectHeight))                   
                        ShouldDispatchEventToParent = true;
                    else
                        ShouldDispatchEventToParent = false;

                    break;
                case MotionEventActions.Up:
                    Touched = false;

                    if (onFrameTouch != null)
                        onFrameTouch(Touched);

                    ShouldDispatchEventToParent = false;
                    break;
            }
            
            if (ShouldDispatchEventToParent)
                return false;
            else
                return base.DispatchTouchEvent(e);
        }
    }
}
