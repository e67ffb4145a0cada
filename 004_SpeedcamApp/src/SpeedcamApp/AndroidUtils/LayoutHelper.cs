/*
 * Extension methods that add one alignment rule to a view inside a RelativeLayout, using start/end
 * rules on API 17 (JellyBeanMr1) and later and left/right rules on older versions. Each reads the
 * view's layout parameters, does nothing when they are not RelativeLayout.LayoutParams, adds the
 * rule and writes the parameters back.
 */
using Android.Appwidget;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Views.Animations;
using Android.Support.V4.View;
using SpeedcamApp.Activities;

namespace SpeedcamApp.AndroidUtils
{
    public static class LayoutHelper
    {
        /// <summary>
        /// Sets AlignParentStart or AlignParentLeft depending on API level to the current view.
        /// </summary>
        public static void AlignParentStartSafe (this View view)
        {
            var lp = view.LayoutParameters as RelativeLayout.LayoutParams; if(lp == null) return;
            
            // From API 17 the start rule follows layout direction, so it means the right edge in a
            // right-to-left layout; older versions get the fixed left rule.
            if ((int)Build.VERSION.SdkInt >= Build.VERSION_CODES.JellyBeanMr1)
            {
                lp.AddRule(LayoutRules.AlignParentStart);
            }
            else
            {
                lp.AddRule(LayoutRules.AlignParentLeft);
            }
            // Assigning the parameters back makes the view request a new layout with the added
            // rule.
            view.LayoutParameters = lp;
        }


        /// <summary>
        /// Aligns start of view with the anchorId
        /// </summary>
        public static void AlignStartSafe (this View view, int anchorId)
        {
            // anchorId names a sibling in the same RelativeLayout; its start edge (API 17 and
            // later) or left edge becomes this view's.
            var lp = view.LayoutParameters as RelativeLayout.LayoutParams; if(lp == null) return;
            
            if ((int)Build.VERSION.SdkInt >= Build.VERSION_CODES.JellyBeanMr1)
            {
                lp.AddRule(LayoutRules.AlignStart, anchorId);
            }
            else
            {
                lp.AddRule(LayoutRules.AlignLeft, anchorId);
            }
            view.LayoutParameters = lp;
        }


        /// <summary>
        /// Sets AlignParentEnd or AlignParentRight depending on API level to the current view.
        /// </summary>
        public static void AlignParentEndSafe (this View view)
        {
            var lp = view.LayoutParameters as RelativeLayout.LayoutParams; if(lp == null) return;
            // Same version check as above, choosing the parent's end edge or its right edge.
            if ((int)Build.VERSION.SdkInt >= Build.VERSION_CODES.JellyBeanMr1)
            {
                lp.AddRule(LayoutRules.AlignParentEnd);
            }
            else
            {
                lp.AddRule(LayoutRules.AlignParentRight);
            }
            view.LayoutParameters = lp;
        }

        /// <summary>
        /// Aligns end of view with the anchorId
        /// </summary>
        public static void AlignEndSafe (this View view, int anchorId)
        {
            // anchorId names a sibling in the same RelativeLayout; its end edge (API 17 and later)
            // or right edge becomes this view's.
            var lp = view.LayoutParameters as RelativeLayout.LayoutParams; if(lp == null) return;
            
            if ((int)Build.VERSION.SdkInt >= Build.VERSION_CODES.JellyBeanMr1)
            {
                lp.AddRule(LayoutRules.AlignEnd, anchorId);
            }
            else
            {
                lp.AddRule(LayoutRules.AlignRight, anchorId);
            }
            view.LayoutParameters = lp;
        }
    }
}
