using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SpeedcamApp.AndroidComponents
{
    /// <summary>
    /// Linear layout that can draw its children flipped top to bottom; a click on the layout itself
    /// toggles the flip and raises OnMirrorModeChange with the new state.
    /// </summary>
    public sealed class MirrorableLayout : LinearLayout, View.IOnClickListener
    {
        private MirrorModeChange onMirrorModeChange;

        public event MirrorModeChange OnMirrorModeChange
        {
            add { onMirrorModeChange += value; }
            remove { onMirrorModeChange -= value; }
        }

        private bool _mirroredMode = false;
        public bool MirroredMode
        {
            get { return _mirroredMode; }
            set { _mirroredMode = value; }
        }
        public MirrorableLayout(Context context)
            : base(context)
        { 
            // ViewGroups skip their own draw pass by default; clearing that flag lets the draw
            // cycle run so the mirrored canvas is used.
            this.SetWillNotDraw(false);

            this.SetOnClickListener(this);
        }
        public MirrorableLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.SetWillNotDraw(false);

            this.SetOnClickListener(this);
        }

        public MirrorableLayout(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            this.SetWillNotDraw(false);

            this.SetOnClickListener(this);
        }        
        
        protected override void DispatchDraw(Android.Graphics.Canvas canvas)
        {
            // invert the canvas if in MirroredMode            
            canvas.Save(Android.Graphics.SaveFlags.Matrix);

            if (MirroredMode)
            {
                // Flips vertically around the horizontal centre line, so a point at y maps to
                // Height - y, the same mapping DispatchTouchEvent applies to touches.
                canvas.Scale(1f, -1f, this.Width, this.Height / 2f);
            }

            // draw the child widgets as normal.  Touch events and layout are
            // handled by normal Android mechanism
            base.DispatchDraw(canvas);
            // Restores the matrix saved above so the flip does not leak into drawing done after
            // the children.
            canvas.Restore();
        }


        // Need to invert the coordinates of any touch event, or we
        // will end up clicking on something on the bottom half that
        // will get mapped to the top half by the mirror image we are
        // displaying.
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // The event is changed in place, so every child and any later handler sees the flipped
            // y.
            if (MirroredMode)
                e.SetLocation(
                    e.GetX(),
                    this.Height - e.GetY());

            return base.DispatchTouchEvent(e);
        }

        // Clicks toggle mirrored mode on and off
        public void OnClick(View v)
        {
            // toggle mirrored mode
            MirroredMode = !MirroredMode;

            if (onMirrorModeChange != null)
                onMirrorModeChange(MirroredMode);

            // make the screen update with this change
            this.Invalidate();
        }
    }
}
