/*
 * Makes a span draw and measure its text with a given Typeface object rather than only the family
 * name passed to the base span.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace DalroLio.AndroidApp
{
    public class CustomTypefaceSpan : TypefaceSpan {
        private Typeface newType;

        public CustomTypefaceSpan(string family, Typeface type) : base(family) {
            newType = type;
        }

        public override void UpdateDrawState(TextPaint ds) {
            ApplyCustomTypeFace(ds, newType);
        }

        /// <summary>
        /// Measuring with the same typeface as drawing keeps the width set aside for the span in
        /// step with the glyphs that are drawn.
        /// </summary>
        public override void UpdateMeasureState(TextPaint paint) {
            ApplyCustomTypeFace(paint, newType);
        }

        private static void ApplyCustomTypeFace(Paint paint, Typeface tf) {
            paint.SetTypeface(tf);
        }
    }
}
