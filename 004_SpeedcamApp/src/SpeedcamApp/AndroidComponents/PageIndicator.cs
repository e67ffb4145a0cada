/*
 * Contract for a page indicator bound to a ViewPager, optionally at a start page, with calls to
 * move the selection and to refresh.
 */
using Android.Support.V4.View;

namespace SpeedcamApp.AndroidComponents
{
    public interface PageIndicator
    {
        void SetViewPager(ViewPager view);

        void SetViewPager(ViewPager view, int initialPosition);

        void SetCurrentItem(int item);

        void NotifyDataSetChanged();
    }
}
