/*
 * Returns a rounded-corner copy of a bitmap, or null for a null input. It draws a rounded
 * rectangle of the given radius onto a transparent ARGB canvas, then draws the source over it so
 * only the pixels inside that shape remain.
 */
using Android.Graphics;

namespace SpeedcamApp.AndroidComponents
{
    public class ImageHelper
    {
        public static Bitmap GetRoundedCornerBitmap(Bitmap bitmap, int pixels)
        {
            if (bitmap == null)
            {
                return null;
            }

            Bitmap output = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(output);

            Paint paint = new Paint();
            Rect rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
            RectF rectF = new RectF(rect);
            float roundPx = (float)pixels;

            paint.AntiAlias = true;
            canvas.DrawARGB(0, 0, 0, 0);
            paint.Color = Color.Red;
            canvas.DrawRoundRect(rectF, roundPx, roundPx, paint);

            // With SrcIn, source pixels are kept only where the rounded rectangle was painted, so
            // the red fill itself never shows.
            paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
            canvas.DrawBitmap(bitmap, rect, rect, paint);
            return output;

        }
    }
}
