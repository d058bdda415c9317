/*
 * Draws a two-slice pie in a square as tall as the view. A light grey slice starts at 12 o'clock
 * and runs clockwise for the given share, and a dark grey slice fills the rest. SetData takes a
 * fraction, keeps its absolute value as a percentage and posts a redraw. Until SetData is first
 * called, the sentinel -1 stops anything being drawn.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using Math = Java.Lang.Math;

namespace DalroLio.AndroidApp.CustomControls
{
    public class SimplePieChart : View
    {
        private Paint piePaint;
        private RectF rectF;
        /// <summary>
        /// -1 means no data. SetData always stores a value of 0 or more, so the sentinel only holds
        /// before the first call.
        /// </summary>
        float data = -1f;

        public SimplePieChart(Context context) : base(context)
        {
            Initialize();
        }

        public SimplePieChart(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SimplePieChart(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            piePaint = new Paint();
            piePaint.AntiAlias = true;
            piePaint.Dither = true;
            piePaint.SetStyle(Paint.Style.Fill);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (!data.Equals(-1f))
            {
                // Define the boundaries of the oval
                int top = 0;
                int left = 0;
                int bottom = Height;
                // The right edge equals the height, so the pie's diameter is the view's height
                // whatever its width. For example, a height of 120 gives the oval (0, 0, 120,
                // 120), anchored at the left.
                int right = bottom;

                rectF = new RectF(left, top, right, bottom);

                // Calculate the angle for each slice of the pie chart
                var dataAngle = (data / 100) * 360;

                // The colours are resolved again on every draw.
                piePaint.Color = new Color(ContextCompat.GetColor(Context, Resource.Color.light_grey));
                canvas.DrawArc(rectF, -90, dataAngle, true, piePaint);

                //Draw the remaining amount in dark grey
                piePaint.Color = new Color(ContextCompat.GetColor(Context, Resource.Color.dalrolio_grey));
                // Example: data 25 sweeps 90 degrees from -90. The dark slice then starts at 0 and
                // sweeps the remaining 270 degrees.
                canvas.DrawArc(rectF, dataAngle - 90, ((100 - data) / 100) * 360, true, piePaint);
            }

        }

        public void SetData(float data)
        {
            // For example, 0.25 and -0.25 both become 25. A fraction above 1 gives a sweep larger
            // than a full circle.
            this.data = Math.Abs(data) * 100;
            // PostInvalidate queues the redraw, so this can be called from a thread other than the
            // UI thread.
            PostInvalidate();
        }
    }
}
