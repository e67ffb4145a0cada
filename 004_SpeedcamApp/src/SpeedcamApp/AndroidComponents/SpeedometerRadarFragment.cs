/*
 * Draws a radar-style speedometer whose stick image is a coloured dial bitmap cut down to an arc
 * that grows with speed. It also scales the central texts and the speed limit sign to the smaller
 * side of the root view. OnCreate decodes the source bitmaps once and allocates the mask and
 * result buffers. ShowCurrentSpeed and ShowSpeedAlert go through GetSpeedmeterDrawable, which
 * redraws into the shared result bitmap only when the alert state or the picture number changes.
 * Sizing runs from SetupViewSizes through a posted callback and again from OnLayoutChange when the
 * view's size or position changes.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using SpeedcamApp.Activities;
using Utils;
using View = Android.Views.View;


namespace SpeedcamApp.AndroidComponents
{
    public class SpeedometerRadarFragment : SpeedometerFragment, View.IOnLayoutChangeListener
    {
        /// <summary>
        /// Degrees as taken by Canvas.DrawArc, clockwise from the three o'clock direction; the dial
        /// spans 290 degrees starting at 125.
        /// </summary>
        private const int ArcStartAngle = 125;
        private const int ArcSweepAngle = 290;
        /// <summary>
        /// Degrees revealed per picture number; for picture 10 the mask starts at 125 + 40 = 165
        /// and sweeps 290 - 40 = 250, leaving the first 40 degrees of the dial visible.
        /// </summary>
        private const float AngleStep = 4f;
        private Bitmap normalStickBitmap;
        private Bitmap alertStickBitmap;
        /// <summary>
        /// Mask and result match the normal bitmap's size and are reused on every redraw, so
        /// callers always receive the same result instance.
        /// </summary>
        private Bitmap maskBitmap;
        private Bitmap resultBitmap;
        
        /// <summary>
        /// False when decoding or allocation failed, in which case GetSpeedmeterDrawable returns
        /// null.
        /// </summary>
        private bool bitmapsReady;
        /// <summary>
        /// Cache key for the last drawn stick; because these start as false and 0, a first request
        /// with no alert and picture 0 returns resultBitmap before anything is drawn into it.
        /// </summary>
        private bool lastSpeedAlert;
        private int lastPictureNumber;
        
        /// <summary>
        /// Last non-zero size handled by OnLayoutChange, used to skip repeated layout passes.
        /// </summary>
        private int lastHeight;
        private int lastWidth;

        public SpeedometerRadarFragment()
        {
        }
        
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            bitmapsReady = InitBitmaps();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_speedometer_radar, container, false);
            // Keeps the fragment instance across configuration changes, so the bitmaps decoded in
            // OnCreate are kept too.
            RetainInstance = true;
            view.AddOnLayoutChangeListener(this);
            return view;
        }

        protected override void SetupViewSizes(View rootView)
        {
            // Posting defers the work until after layout, when Height and Width hold measured
            // values instead of 0.
            rootView.Post(() =>
            {
                // For a 900 by 600 view h is 600, so the tachometer text is 200 px with 50 px
                // bottom padding, and the limit text is 50 px with 210 px top padding.
                var h = Math.Min(rootView.Height, rootView.Width);
                using (var tv1 = rootView.FindViewById<TextView>(Resource.Id.tachometerRadar))
                {
                    using var tv2 = rootView.FindViewById<TextView>(Resource.Id.speedLimitRadar);
                    var tsTach = h / 3;
                    tv1.SetTextSize(ComplexUnitType.Px, tsTach);
                    tv1.SetPadding(0, 0, 0, tsTach / 4);
                    var bounds = new Rect();
                    tv1.Paint.GetTextBounds(A.XF.K(5514), 0, 1, bounds);
                    tv2.SetTextSize(ComplexUnitType.Px, tsTach/4);
                    tv2.SetPadding(0, tsTach + tsTach/20, 0, 0);
                }
                
                // The sign takes 30% of the smaller side, e.g. 180 px for h = 600.
                speedLimitSignSize = (int) (h * 0.3f);
                using (var v1 = rootView.FindViewById<View>(Resource.Id.speedLimitVeryContainer))
                {
                    v1.LayoutParameters.Width = speedLimitSignSize;
                    v1.LayoutParameters.Height = speedLimitSignSize;
                }
                
                using (var kmh = View.FindViewById<TextView>(Resource.Id.kmh_veryTextView))
                {
                    // Longer texts get the smaller factor: with a 180 px sign, three characters
                    // give 90 px and two give 108 px; the small negative bottom padding nudges the
                    // text down.
                    int s = (int) (speedLimitSignSize * (kmh.Text.Length > 2 ? 0.5f : 0.6f));
                    kmh.SetTextSize(ComplexUnitType.Px, s);
                    kmh.SetPadding(0, 0, 0, -s/20);   
                }
                
                using (var tv3 = View.FindViewById<TextView>(Resource.Id.speedLimitTextView))
                {
                    // Same scheme for the limit number: 81 px for three characters, 90 px
                    // otherwise with a 180 px sign.
                    int s = (int) (speedLimitSignSize * (tv3.Text.Length > 2 ? 0.45f : 0.5f));
                    tv3.SetTextSize(ComplexUnitType.Px, s);
                    tv3.SetPadding(0, 0, 0, (int)(-s*0.04f));    
                }
            });
        }
        
        
        public override void OnResume()
        {
            base.OnResume();
            InitLayout();
        }

        protected override void SetupUnlock()
        {
            // View is null before OnCreateView and after the view is destroyed.
            if (View == null)
                return;
            
            using var speedLimit = View.FindViewById(Resource.Id.speedLimitContainer);
            using var speedLimitVery = View.FindViewById(Resource.Id.speedLimitVeryContainer);
            
            // Both sign containers share one handler, so tapping either starts the unlock.
            speedLimit.Click += SpeedLimitUnlock;
            speedLimitVery.Click += SpeedLimitUnlock;
        }

        
        protected override void ShowSpeedAlert(bool show) 
        {
            if (View == null)
                return;
            
            using var img1 = View.FindViewById<ImageView>(Resource.Id.backgroundImageView);
            using var img2 = View.FindViewById<ImageView>(Resource.Id.speedmeterStickImageView);
            
            // The stick resource set here is replaced at once by the generated bitmap from
            // ShowCurrentSpeed below.
            img1.SetImageResource(show ? Resource.Drawable.VeryPink_Background : Resource.Drawable.Reddish_Background);
            img2.SetImageResource(show ? Resource.Drawable.VeryPinkSpeedmeter : Resource.Drawable.ReddishSpeedmeter);
            // Requires the host activity to be MainActivity.
            ShowCurrentSpeed(((MainActivity) Activity).LastSpeed);

        }
        
        
        protected override void ShowCurrentSpeed(float speed) 
        {
            base.ShowCurrentSpeed(speed);

            if (View == null)
                return;
            using var speedmeterStickIV = View.FindViewById<ImageView>(Resource.Id.speedmeterStickImageView);
            // Alert colouring is used only once the service is ready; otherwise the normal bitmap
            // is chosen.
            var speedAlert = MainService.Ready && MainService.Instance.SpeedalertVisible;
            speedmeterStickIV.SetImageBitmap(GetSpeedmeterDrawable(speed, speedAlert));
        }
        
        private bool InitBitmaps()
        {
            this.normalStickBitmap = BitmapFactory.DecodeResource(Resources, Resource.Drawable.speedometer_color);
            this.alertStickBitmap = BitmapFactory.DecodeResource(Resources, Resource.Drawable.speedometer_speed_alert_color);
            
            if (normalStickBitmap == null || alertStickBitmap == null)
                return false;
            
            // Argb4444 stores 4 bits per channel, halving memory against Argb8888.
            this.maskBitmap = Bitmap.CreateBitmap(normalStickBitmap.Width, normalStickBitmap.Height, Bitmap.Config.Argb4444);
            this.resultBitmap = Bitmap.CreateBitmap(normalStickBitmap.Width, normalStickBitmap.Height, Bitmap.Config.Argb4444);
            
            return maskBitmap != null && resultBitmap != null;
        }


        protected Bitmap GetSpeedmeterDrawable(float speed, bool speedAlert) 
        {
            if (!bitmapsReady) 
                return null;
            
            var speedmeter = SpeedmeterUtils.GetTachometerPictureNumber(speed);
            // Reuses the previous drawing when neither input changed.
            if (lastSpeedAlert == speedAlert && lastPictureNumber == speedmeter) 
                return resultBitmap;
            
            lastSpeedAlert = speedAlert;
            lastPictureNumber = speedmeter;
            Bitmap bitmap = speedAlert ? alertStickBitmap : normalStickBitmap;
            // Both buffers are cleared first so that no wedge or stick from the previous picture
            // remains.
            maskBitmap.EraseColor((int) Color.Transparent);
            resultBitmap.EraseColor((int) Color.Transparent);
            using (var paint = new Paint()) 
            {
                paint.SetStyle(Paint.Style.FillAndStroke);
                paint.Color = (Color.Black);
                // A square sized from the bitmap width and extended 10 px past each edge, so the
                // pie wedge reaches the bitmap's corners.
                var rectF = new RectF(-10.0f, -10.0f, (float)(this.maskBitmap.Width + 10), (float)(this.maskBitmap.Width + 10));
                using var maskCanvas = new Canvas(this.maskBitmap);
                using var paint2 = new Paint();
                using var resultCanvas = new Canvas(this.resultBitmap);
                // The wedge runs from the current speed angle to the end of the dial, covering the
                // part that should stay hidden.
                maskCanvas.DrawArc(rectF, ArcStartAngle + AngleStep * speedmeter, ArcSweepAngle - AngleStep * speedmeter, true, paint);
                paint2.FilterBitmap = false;
                resultCanvas.DrawBitmap(bitmap, 0f, 0f, paint2);
                // DstOut erases result pixels wherever the mask is opaque, leaving only the dial
                // up to the current speed.
                paint2.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.DstOut));
                resultCanvas.DrawBitmap(this.maskBitmap, 0f, 0f, paint2);
                // Clears the transfer mode after the masked draw.
                paint2.SetXfermode(null);
            }

            return resultBitmap;
        }

        public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            if (v == null) 
                return;
            
            var width = right - left;
            var height = bottom - top;
            
            // Skips passes where the view has no area yet.
            if (width == 0 || height == 0) 
                return;
            
            // Skips the pass when both size and top-left position are unchanged.
            if ((width == lastWidth && height == lastHeight) && (oldTop == top && oldLeft == left)) 
                return;
            
            lastWidth = width;
            lastHeight = height;
        
            var rootView = v;
            // Same sizing as SetupViewSizes, but run directly, because the listener fires after
            // layout with measured dimensions.
            var h = Math.Min(rootView.Height, rootView.Width);
            using (var tv1 = rootView.FindViewById<TextView>(Resource.Id.tachometerRadar))
            using (var tv2 = rootView.FindViewById<TextView>(Resource.Id.speedLimitRadar))
            {
                var tsTach = h / 3;
                tv1.SetTextSize(ComplexUnitType.Px, tsTach);
                tv1.SetPadding(0, 0, 0, tsTach / 4);
                var bounds = new Rect();
                tv1.Paint.GetTextBounds(A.XF.K(5514), 0, 1, bounds);
                tv2.SetTextSize(ComplexUnitType.Px, tsTach/4);
                tv2.SetPadding(0, tsTach + tsTach/20, 0, 0);
            }                

            speedLimitSignSize = (int) (h * 0.3f);
            using (var v1 = rootView.FindViewById<View>(Resource.Id.speedLimitVeryContainer))
            {
                v1.LayoutParameters.Width = speedLimitSignSize;
                v1.LayoutParameters.Height = speedLimitSignSize;
            }
            
            using (var kmh = rootView.FindViewById<TextView>(Resource.Id.kmh_veryTextView))
            {
                int s = (int) (speedLimitSignSize * (kmh.Text.Length > 2 ? 0.5f : 0.6f));
                kmh.SetTextSize(ComplexUnitType.Px, s);
                kmh.SetPadding(0, 0, 0, -s/20);   
            }
            
            using (var tv3 = rootView.FindViewById<TextView>(Resource.Id.speedLimitTextView))
            {
                int s = (int) (speedLimitSignSize * (tv3.Text.Length > 2 ? 0.45f : 0.5f));
                tv3.SetTextSize(ComplexUnitType.Px, s);
                tv3.SetPadding(0, 0, 0, (int)(-s*0.04f));    
            }
        }

    }
}
