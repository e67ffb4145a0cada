/*
 * Draws one camera blip on a radar view and eases it toward a new distance and bearing. SetTarget
 * records the goal and splits the remaining bearing and distance change into ten equal steps. Each
 * Animate call then moves CurrentBearingDiff and CurrentDistance by one step. CalculateDrawArea
 * stores the pixel anchor, refills DrawRect and sets the fade level that Draw reads, so it has to
 * run before Draw for the item to show. The camera bitmaps are static and shared by every
 * instance, while the distance info image comes from each subclass's GetImage.
 */
using Android.Views;
using Android.Content;
using Android.Graphics;
using Model;
using Java.Lang;
using Utils;
using Android.Widget;
using Resource = SpeedcamApp.Resource;


namespace A
{
    abstract class RadarItem
    {
        /// <summary>
        /// SetTarget sets IsNewTarget but never clears it within this class; HasFlashed decides in
        /// Draw whether only the icon is drawn at reduced opacity, or also the distance text and
        /// info image at full opacity.
        /// </summary>
        public bool     IsNewTarget;
        public bool     IsTargetChanged;
        public bool     HasFlashed;
        public bool     IsHolding;

        private int _itemId;
        
        // Pixel coordinates, within the radar view:
        private int _radarPositionX;
        private int _radarPositionY;

        // temp area, which contains enough rendering to set invalidate to particular part of screen
        private Rect _drawRect;

        /// <summary>
        /// Distance to point in metres
        /// </summary>
        private double _targetDistance;
        /// <summary>
        /// Bearing to point in degrees.
        /// </summary>
        private double _targetBearingDiff;

        /// <summary>
        /// Bearing to point in degrees.
        /// </summary>
        private double _currentBearingDiff;

        /// <summary>
        /// Distance to point in metres
        /// </summary>
        private double _currentDistance;

        /// <summary>
        /// Distances in metres: up to INNER_RING_LIMIT an item keeps full size, and toward
        /// OUTER_RING_LIMIT its scale falls linearly to 0.5. For example, 17500 m gives 1 - 0.5 *
        /// 12500 / 25000 = 0.75, and 40000 m keeps shrinking it to 0.3.
        /// </summary>
        private const int      INNER_RING_LIMIT = 5000;
        private const int      OUTER_RING_LIMIT = 30000;

        /// <summary>
        /// degrees that the indicator is moved per frame
        /// </summary>
        protected double _degreesPerTick = 0;

        /// <summary>
        /// metres that the indicator is moved closed to a target per frame
        /// </summary>
        protected double _distancePerTick = 0;

        /// <summary>
        /// Fade factor set by CalculateDrawArea and read by Draw; it starts at 0, so an item drawn
        /// before its first CalculateDrawArea call gets alpha 0.
        /// </summary>
        private float _alphaValue = 0f;

        /// <summary>
        /// Supplies the distance info bitmap drawn above the distance text; CalculateDrawArea
        /// measures the unmirrored one.
        /// </summary>
        protected abstract Bitmap GetImage(bool isMirrored);

        private static Android.Util.Pair _speedcamPair = null;


        /// <summary>
        /// The camera and mirrored camera bitmaps are decoded on the first construction only, then
        /// reused by every item of any subclass.
        /// </summary>
        protected RadarItem(LayoutInflater layoutInflater, ViewGroup viewGroup)
        {
            _drawRect = new Rect();

            if (_speedcamPair == null)
            {
                var aaaaa = BitmapFactory.DecodeResource(layoutInflater.Context.Resources, Resource.Drawable.item_camera);
                var aaaaa2 = BitmapFactory.DecodeResource(layoutInflater.Context.Resources, Resource.Drawable.item_camera_mirrored);
                _speedcamPair = new Android.Util.Pair(aaaaa,aaaaa2);
            }
        }

        public int ItemId { get { return _itemId; } protected set { _itemId = value; } }

        public int RadarPositionX { get { return _radarPositionX; } private set { _radarPositionX = value; } }
        public int RadarPositionY { get { return _radarPositionY; } private set { _radarPositionY = value; } }

        public Rect DrawRect { get { return _drawRect; } private set { _drawRect = value; } }

        public double TargetDistance { get { return _targetDistance; } protected set { _targetDistance = value; } }
        public double TargetBearingDiff { get { return _targetBearingDiff; } protected set { _targetBearingDiff = value; } }

        public double CurrentBearingDiff { get { return _currentBearingDiff; } protected set { _currentBearingDiff = value; } }

        public double CurrentDistance { get { return _currentDistance; } protected set { _currentDistance = value; } }

        /// <summary>
        /// Builds layers upward from the anchor (RadarPositionX, RadarPositionY): the camera icon
        /// with its bottom centre on the anchor, then the distance text, then the info image.
        /// isMirrored picks the mirrored bitmaps and the text colour.
        /// </summary>
        public void Draw(Canvas canvas, bool isMirrored, UnitSystem unitSystem)
        {            
            Bitmap itemBmp = (Bitmap) (isMirrored ? _speedcamPair.Second : _speedcamPair.First);
            
            // Paint alpha is 255 or 127 times the fade factor. At 15000 m the factor is 1 - 12000
            // / 30000 = 0.6, giving 153 once flashed and 76 before; a negative factor clamps to 0.
            using (Matrix iconMatrix = new Matrix(), distInfoMatrix = new Matrix())
            using (Paint alphaPaint = new Paint() { Alpha = (int)(byte)((HasFlashed ? 255 : 127) * System.Math.Max(0f, _alphaValue))})
            {
                float currentScaleFactor = 1f;

                if(CurrentDistance > INNER_RING_LIMIT)
                {
                    // target is between inner and outer radar cicle, scalingfactor interval would be decreased from 1.0 to 0.5
                    currentScaleFactor = (float)(1.0 - 0.5 * (CurrentDistance - INNER_RING_LIMIT) / (OUTER_RING_LIMIT - INNER_RING_LIMIT));                    
                    iconMatrix.SetScale(currentScaleFactor, currentScaleFactor);
                }

                float width = itemBmp.Width * currentScaleFactor;
                float height = itemBmp.Height * currentScaleFactor;

                // Moves the scaled icon so its bottom centre sits on the anchor: a 60x80 icon at
                // scale 0.75 becomes 45x60 and starts at (x - 22.5, y - 60).
                iconMatrix.PostTranslate(RadarPositionX - width / 2, RadarPositionY - height);

                canvas.DrawBitmap(itemBmp, iconMatrix, alphaPaint);

                // Before the item has flashed, only the icon is drawn.
                if (HasFlashed == false)
                    return;
                
                // Calculate distance text size, considering scalingfactor
                Bitmap distanceImage = GetImage(isMirrored);
                

                float distImgWidth = distanceImage.Width * currentScaleFactor;
                float distImgHeight = distanceImage.Height * currentScaleFactor;
                // Text size follows the scaled icon height, truncated to whole pixels first: a 60
                // px scaled icon gives 72 px text and 7.2 px padding.
                float distTextSize = (int)height * 1.2f;
                float distTextPaddingY = distTextSize * 0.1f;
                alphaPaint.TextSize = distTextSize;

                string distanceString = FormatDistance(CurrentDistance, unitSystem);
                float stringWidth = alphaPaint.MeasureText(distanceString);

                // Setting Color replaces the paint's alpha too, so the current alpha is passed in
                // to keep the fade.
                alphaPaint.Color = (isMirrored ? new Android.Graphics.Color(242, 101, 34, alphaPaint.Alpha) : new Android.Graphics.Color(0, 245, 245, alphaPaint.Alpha));



                // DrawText's y is the baseline, placed one padding above the icon top; the text is
                // centred by subtracting half its measured width.
                canvas.DrawText(distanceString, RadarPositionX - stringWidth / 2, RadarPositionY - (height + distTextPaddingY), alphaPaint);

                distInfoMatrix.SetScale(currentScaleFactor, currentScaleFactor);
                // The info image's bottom edge lands one padding above the text's top (baseline
                // minus text size), scaled like the icon.
                distInfoMatrix.PostTranslate(RadarPositionX - distImgWidth / 2, RadarPositionY - (height + distTextSize + 2 * distTextPaddingY + distImgHeight));

                canvas.DrawBitmap(distanceImage, distInfoMatrix, alphaPaint);
            }            
        }

        /// <summary>
        /// Heights are taken unscaled here, and only the summed offsets are multiplied by the scale
        /// factor. The rectangle is half the info image wide and runs from the middle of the
        /// distance text up to 30% of the image height below the image's top.
        /// </summary>
        public void CalculateDrawArea(int x, int y)
        {
            // Store the new position
            RadarPositionX = x;
            RadarPositionY = y;

            int iconHeight = ((Bitmap)(object)_speedcamPair.First).Height;
            float distTextSize = iconHeight * 1.2f;
            float distTextPaddingY = distTextSize * 0.1f;
            int distImgHeight = GetImage(false).Height;
            float infoBitmapOffsetY = iconHeight + distTextSize + 2f * distTextPaddingY + distImgHeight;

            float distInfoBitmapWidth = GetImage(false).Width * 0.5f;
            float currentScaleFactor = 1f;
            if (CurrentDistance > INNER_RING_LIMIT)
            {
                // target is between inner and outer radar cicle, scalingfactor interval would be decreased from 1.0 to 0.5
                currentScaleFactor = (float)(1.0 - 0.5 * (CurrentDistance - INNER_RING_LIMIT) / (OUTER_RING_LIMIT - INNER_RING_LIMIT));
            }

            // DrawRect is the same Rect object on every call, so anyone holding it sees these new
            // bounds.
            DrawRect.Left = (int)(RadarPositionX - distInfoBitmapWidth * 0.5f * currentScaleFactor);
            DrawRect.Right = (int)(RadarPositionX + distInfoBitmapWidth * 0.5f * currentScaleFactor);
            DrawRect.Bottom = (int)(RadarPositionY - (iconHeight + distTextPaddingY + distTextSize * 0.5f) * currentScaleFactor);
            DrawRect.Top = (int)(RadarPositionY - (infoBitmapOffsetY - distImgHeight * 0.3f) * currentScaleFactor);

            // Fade falls linearly from 1 at 0 m to 0.2 at 30000 m, for example 0.6 at 15000 m;
            // past 37500 m it turns negative and Draw clamps it to 0.
            _alphaValue = 1f - (float)(CurrentDistance * 0.8) / OUTER_RING_LIMIT;
        }

        /// <summary>
        /// recalculates viewport coordinates, considering items scaling factor
        /// </summary>
        /// <returns>right coordinate of drawn bitmap (for test purpose nescessary)</returns>
        public int RecalculateDrawArea()
        {
            float currentScaleFactor = 1f;
            if (CurrentDistance > INNER_RING_LIMIT)
            {
                // target is between inner and outer radar cicle, scalingfactor interval would be decreased from 1.0 to 0.5
                currentScaleFactor = (float)(1.0 - 0.5 * (CurrentDistance - INNER_RING_LIMIT) / (OUTER_RING_LIMIT - INNER_RING_LIMIT));
            }

            // Returns only the scaled camera width, so an 80 px wide icon at 30000 m gives 40;
            // position, DrawRect and fade are left unchanged.
            return (int)(((Bitmap)(object)_speedcamPair.First).Width * currentScaleFactor);
        }

        /// <summary>
        /// set new target
        /// </summary>
        /// <param name="distance">Distance.</param>
        /// <param name="bearing">Bearing.</param>
        public void SetTarget(double distance, double bearing)
        {
            IsNewTarget = true;

            TargetDistance = distance;
            TargetBearingDiff = bearing;

            //Calculate speed of target in order to arrive there after 1 second.            
            double RANGE = bearing - CurrentBearingDiff;
            // Takes the short way round. From 170 to -170, the raw range -340 becomes -340 + 360 =
            // 20, so the blip crosses 180 instead of sweeping back through 0.
            if (System.Math.Abs(RANGE) > 180)  //keeping from the target blip to go around the radar the wrong way
            {
                RANGE = RANGE + System.Math.Sign(RANGE) * -360;
            }

            // Splits the move into ten equal steps: that 20 degree turn gives 2 degrees per
            // Animate call, and 5000 to 4000 m gives 100 m per call. Steps are absolute values;
            // Animate applies the direction.
            _degreesPerTick = System.Math.Abs(RANGE / 10);
            _distancePerTick = System.Math.Abs((TargetDistance - CurrentDistance) / 10);
        }

        //increment the direction
        public void Animate()
        {
            // The range is recomputed each call because CurrentBearingDiff is stepped without
            // wrapping. From 170 toward -170 it reaches 188, where the range -358 becomes 2, which
            // is no larger than a step, so it snaps to -170.
            double RANGE = TargetBearingDiff - CurrentBearingDiff;
            if (System.Math.Abs(RANGE) > 180)  //keeping from the target blip to go around the radar the wrong way
            {
                RANGE = RANGE + System.Math.Sign(RANGE) * -360;
            }

            if (System.Math.Abs(RANGE) > _degreesPerTick)
            {
                CurrentBearingDiff = CurrentBearingDiff + System.Math.Sign(RANGE) * _degreesPerTick;
            }
            else
            {
                CurrentBearingDiff = TargetBearingDiff;
            }

            // Distance moves one step toward the target, or lands on it exactly once the gap is
            // within one step.
            double distanceDiff = TargetDistance - CurrentDistance;

            if (System.Math.Abs(distanceDiff) > _distancePerTick)
            {
                distanceDiff = System.Math.Sign(distanceDiff) * _distancePerTick;
                CurrentDistance = CurrentDistance + distanceDiff;
            }
            else
            {
                CurrentDistance = CurrentDistance + distanceDiff;
            }
        }

        /// <summary>
        /// Below 1000, values round down to tens, so 987 m gives "980m". From 1 to 5 km one decimal
        /// in the current culture's format, so 2345 m gives "2.3km"; above 5 km, whole kilometres
        /// rounded down, so 7800 m gives "7km". Imperial converts to yards first, then follows the
        /// same steps with 1760-yard miles and a 3 mile cut-off.
        /// </summary>
        public string FormatDistance(double distance, UnitSystem unitSystem)
        {
            if (unitSystem == UnitSystem.Imperial)
            {
                double distInYards = UnitConversionUtils.MToYd(distance, false);

                if (distInYards < 1000)
                {
                    return ((System.Int32)(distInYards / 10) * 10).ToString("G") + "yd";
                }
                else
                {
                    distInYards = distInYards / 1760;
                    
                    if (distInYards > 3)
                    {
                        double roundValue = System.Math.Floor(distInYards);
                        return roundValue.ToString("G") + "mi";
                    }

                    return distInYards.ToString("N1") + "mi";
                }
            }
            else
            {
                if (distance < 1000)
                {
                    double roundedVal = (System.Int32)(distance / 10) * 10;
                    return roundedVal.ToString("G") + "m";
                }
                else
                {
                    distance = distance / 1000.0;
                    
                    if (distance > 5)
                    {
                        return (System.Math.Floor(distance)).ToString("G") + "km";
                    }

                    return distance.ToString("N1") + "km";
                }
            }
        }
    }
}
