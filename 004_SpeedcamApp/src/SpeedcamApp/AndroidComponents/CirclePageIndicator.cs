using System;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace SpeedcamApp.AndroidComponents
{
    /// <summary>
    /// A row of dots for a ViewPager: one dot per page, the current page drawn white and the
    /// others grey. It follows the pager's page changes. A tap on the left or right part of the
    /// row moves one page back or forward, unless DisableTouch is set.
    /// </summary>
    public class CirclePageIndicator : View, PageIndicator
    {
        /// <summary>
        /// Dot radius in dp; the dots are three radii apart, centre to centre.
        /// </summary>
        private const float RadiusDip = 3f;

        private readonly Paint pagePaint = new Paint();
        private readonly Paint currentPagePaint = new Paint();
        private float radius;
        private ViewPager viewPager;
        private int currentPage;

        /// <summary>
        /// When set, taps on the indicator are ignored and pages change only through the pager.
        /// </summary>
        public bool DisableTouch { get; set; }

        public CirclePageIndicator(Context context)
            : this(context, null)
        {
        }

        public CirclePageIndicator(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            radius = RadiusDip * context.Resources.DisplayMetrics.Density;

            pagePaint.AntiAlias = true;
            pagePaint.SetStyle(Paint.Style.Fill);
            pagePaint.Color = Color.Gray;

            currentPagePaint.AntiAlias = true;
            currentPagePaint.SetStyle(Paint.Style.Fill);
            currentPagePaint.Color = Color.White;
        }

        /// <summary>
        /// Binds the indicator to the pager. The pager must already have its adapter, since the
        /// dots are counted from it.
        /// </summary>
        public void SetViewPager(ViewPager view)
        {
            if (viewPager == view)
            {
                return;
            }
            if (view.Adapter == null)
            {
                throw new InvalidOperationException("ViewPager does not have an adapter instance.");
            }
            if (viewPager != null)
            {
                viewPager.PageSelected -= OnPageSelected;
            }
            viewPager = view;
            viewPager.PageSelected += OnPageSelected;
            currentPage = viewPager.CurrentItem;
            Invalidate();
        }

        public void SetViewPager(ViewPager view, int initialPosition)
        {
            SetViewPager(view);
            SetCurrentItem(initialPosition);
        }

        public void SetCurrentItem(int item)
        {
            if (viewPager == null)
            {
                throw new InvalidOperationException("ViewPager has not been bound.");
            }
            viewPager.CurrentItem = item;
            currentPage = item;
            Invalidate();
        }

        /// <summary>
        /// Redraws the dots after the pager's adapter changed its page count.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            Invalidate();
        }

        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            currentPage = e.Position;
            Invalidate();
        }

        private int PageCount
        {
            get { return viewPager == null || viewPager.Adapter == null ? 0 : viewPager.Adapter.Count; }
        }

        /// <summary>
        /// Draws the dots centred in the view: with 3 pages and a 3 px radius they sit 9 px apart,
        /// the middle one at the view's centre.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            int count = PageCount;
            if (count == 0)
            {
                return;
            }
            float spacing = radius * 3f;
            float startX = (Width - spacing * (count - 1)) / 2f;
            float centerY = Height / 2f;
            for (int i = 0; i < count; i++)
            {
                canvas.DrawCircle(startX + i * spacing, centerY, radius, i == currentPage ? currentPagePaint : pagePaint);
            }
        }

        /// <summary>
        /// A tap left of the middle third goes one page back and one right of it one page forward;
        /// the middle third does nothing. With DisableTouch the event is not consumed.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (DisableTouch)
            {
                return false;
            }
            int count = PageCount;
            if (count == 0)
            {
                return false;
            }
            if (e.Action == MotionEventActions.Up)
            {
                float halfWidth = Width / 2f;
                float sixthWidth = Width / 6f;
                if (currentPage > 0 && e.GetX() < halfWidth - sixthWidth)
                {
                    SetCurrentItem(currentPage - 1);
                }
                else if (currentPage < count - 1 && e.GetX() > halfWidth + sixthWidth)
                {
                    SetCurrentItem(currentPage + 1);
                }
            }
            return true;
        }
    }
}
