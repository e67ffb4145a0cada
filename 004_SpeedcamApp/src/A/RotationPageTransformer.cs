/*
 * Turns ViewPager paging into a rotation about the vertical axis, with each visible page swinging
 * on the edge next to the page in the centre.
 */
using System;
using Android.Support.V4.View;
using Android.Views;

namespace A
{
    class RotationPageTransformer : Java.Lang.Object, ViewPager.IPageTransformer
    {
        private const float MAX_ROTATION = 30.0f;

        public RotationPageTransformer()
        {
        }

        public void TransformPage(View view, float position)
        {
            // Pages lying more than one page width away from the centre are hidden.
            if (position < -1 || position > 1)
            {
                view.Alpha = 0;
            }
            else
            {
                view.Alpha = 1;
                // Integer division: a height of 101 puts the pivot at 50.
                view.PivotY = view.Height / 2;
                // A page moving off to the left turns about its right edge, and one to the right
                // turns about its left edge.
                if (position < 0)
                {
                    view.PivotX = view.Width;
                }
                else
                {
                    view.PivotX = 0;
                }
                // Position -0.5 gives -15 degrees; the limits ±1 give ±30.
                view.RotationY = MAX_ROTATION * position;
            }
        }
    }
}
