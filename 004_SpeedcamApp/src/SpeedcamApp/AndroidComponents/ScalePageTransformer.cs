/*
 * Shrinks and fades ViewPager pages by their offset: pages more than one page away are hidden, and
 * nearer ones scale linearly toward half size and shift toward the center.
 */
using System;
using Android.Support.V4.View;
using Android.Views;

namespace SpeedcamApp.AndroidComponents
{
    public class ScalePageTransformer : Java.Lang.Object, ViewPager.IPageTransformer
    {
        float scale = 0.5f;

        public void TransformPage(View view, float position)
        {
            if (position < -1 || position > 1)
            {
                view.Alpha = 0;
            }
            else
            {
                view.Alpha = 1;
                // At position 0.5 the factor is 1 − 0.5 × 0.5 = 0.75; a 400-px page then leaves 50
                // px on each side and shifts 25 px.
                var scaleFactor = 1 - Math.Abs(position) * (1 - this.scale);
                view.ScaleX = scaleFactor;
                view.ScaleY = scaleFactor;
                var space = (view.Width * (1 - scaleFactor)) / 2;
                if (position < 0)
                {
                    view.TranslationX = space / 2;
                }
                else
                {
                    view.TranslationX = -space / 2;
                }
            }
        }
    }
}
