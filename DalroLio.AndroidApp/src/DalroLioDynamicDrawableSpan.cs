/*
 * Draws a span of text inside a rounded outline in the app's primary blue, with the text filled in
 * the same blue. GetSize reserves exactly the measured text width, and Draw reuses that
 * measurement for its box, so outline and text line up. Draw changes the paint it is given and
 * leaves it filled, blue, with stroke width 0.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text.Style;
using AndroidX.Core.Content;
using Java.Lang;
using System;

namespace DalroLio.AndroidApp
{
    public class DalroLioDynamicDrawableSpan : ReplacementSpan
    {
        private readonly Context _context;
        public DalroLioDynamicDrawableSpan(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// The box runs from x across the measured text width and from the line's top to its
        /// bottom, so its height follows the line and not the glyphs.
        /// </summary>
        public override void Draw(Canvas canvas, ICharSequence text, int start, int end, float x, int top, int y, int bottom, Paint paint)
        {
            // Rect get coordinate
            RectF rect = new RectF(x, (float)top, x + paint.MeasureText(text, start, end), (float)bottom);

            // Draw the background
            paint.SetStyle(Paint.Style.Stroke);
            paint.Color = new Android.Graphics.Color(ContextCompat.GetColor(_context, Resource.Color.primaryBlue));

            paint.StrokeWidth = 3;
            RectF stroke = new RectF();
            // Each edge is moved inward by half the stroke width because a stroke is centred on
            // its path. With width 3 this is 1.5 on each side, so the whole 3-pixel line stays
            // inside the span's box.
            stroke.Left = rect.Left + paint.StrokeWidth / 2;
            stroke.Top = rect.Top + paint.StrokeWidth / 2;
            stroke.Right = rect.Right - paint.StrokeWidth / 2;
            stroke.Bottom = rect.Bottom - paint.StrokeWidth / 2;
            canvas.DrawRoundRect(stroke, 20, 20, paint);

            // Draw text
            paint.StrokeWidth = 0;
            // The text is filled in the same blue.
            paint.SetStyle(Paint.Style.Fill);
            canvas.DrawText(text, start, end, x, (float)y, paint);
        }

        /// <summary>
        /// Returns only the width. The font metrics object is left untouched, so the line's height
        /// and ascent stay those of the font.
        /// </summary>
        public override int GetSize(Paint paint, ICharSequence text, int start, int end, Paint.FontMetricsInt fm)
        {
            return Java.Lang.Math.Round(paint.MeasureText(text, start, end));
        }
    }
}
