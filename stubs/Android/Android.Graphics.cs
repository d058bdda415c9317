// Stands in for the Android host: Android.Graphics (no rendering: drawing does nothing, a Bitmap keeps its bytes and size) and Android.Text as the app uses them.
using System;
using System.Collections.Generic;
using System.IO;
using Java.Lang;

namespace Android.Graphics
{
    public enum PaintFlags { AntiAlias = 1 }
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public struct Color
    {
        private readonly int _argb;
        public Color(int argb) { _argb = argb; }

        public static Color Transparent => new Color(0);
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));

        public static implicit operator int(Color color) => color._argb;
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Set(left, top, right, bottom); }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class Matrix : Java.Lang.Object
    {
        public Matrix() { }
        public Matrix(Matrix src) { }
        /// <summary>
        /// This stub keeps no transform, so rotations, scales and translations are ignored and each
        /// call returns true, unlike Android's Matrix, which concatenates them into its state; the
        /// copy constructor on the line above likewise drops src.
        /// </summary>
        public bool PostRotate(float degrees, float px, float py) => true;
        public bool PreRotate(float degrees, float px, float py) => true;
        public bool PostScale(float sx, float sy) => true;
        public bool PostTranslate(float dx, float dy) => true;
        public void SetTranslate(float dx, float dy) { }
    }

    public class Path : Java.Lang.Object
    {
        public enum Direction { Cw = 0, Ccw = 1 }
        public void AddCircle(float x, float y, float radius, Direction dir) { }
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string name) { Name = name; }
        public string Name { get; }
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface(path);
    }

    public class ColorMatrix : Java.Lang.Object
    {
        public void SetSaturation(float sat) { }
    }

    public class ColorMatrixColorFilter : Java.Lang.Object
    {
        public ColorMatrixColorFilter(ColorMatrix matrix) { Matrix = matrix; }
        public ColorMatrix Matrix { get; }
    }

    public class Shader : Java.Lang.Object { }

    public class SweepGradient : Shader
    {
        public SweepGradient(float cx, float cy, Color color0, Color color1) { }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Align { Left = 0, Center = 1, Right = 2 }
        public enum Style { Fill = 0, Stroke = 1, FillAndStroke = 2 }

        public class FontMetricsInt : Java.Lang.Object
        {
            public int Ascent, Bottom, Descent, Leading, Top;
        }

        public Paint() { }
        public Paint(PaintFlags flags) { AntiAlias = (flags & PaintFlags.AntiAlias) != 0; }
        public Paint(Paint paint) { }

        public bool AntiAlias { get; set; }
        public bool Dither { get; set; }
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12;
        public Align TextAlign { get; set; }
        public Typeface Typeface { get; private set; }

        public void SetStyle(Style style) { }
        public Typeface SetTypeface(Typeface typeface) { Typeface = typeface; return typeface; }
        public ColorMatrixColorFilter SetColorFilter(ColorMatrixColorFilter filter) => filter;
        public Shader SetShader(Shader shader) => shader;

        /// <summary>Text has no real font here: every character is TextSize / 2 wide.</summary>
        public float MeasureText(string text) => (text ?? string.Empty).Length * TextSize / 2;
        public float MeasureText(ICharSequence text, int start, int end) => (end - start) * TextSize / 2;

        /// <summary>
        /// Bounds here always start at 0,0 and are TextSize tall, unlike Android, which measures
        /// against the baseline so that the top is usually negative.
        /// </summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds) => bounds.Set(0, 0, (int)MeasureText(text.Substring(start, end - start)), (int)TextSize);
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }
        public Canvas(Bitmap bitmap) { }

        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
        public void DrawText(string text, float x, float y, Paint paint) { }
        public void DrawText(ICharSequence text, int start, int end, float x, float y, Paint paint) { }
        /// <summary>
        /// This stub always returns 1 and keeps no saved state, unlike Android's Canvas, where each
        /// Save raises the save count and Restore pops the matrix and clip.
        /// </summary>
        public int Save() => 1;
        public void Restore() { }
        public void Rotate(float degrees, float px, float py) { }
    }

    /// <summary>An image: the encoded bytes it was made from and its size; no pixels.</summary>
    public class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Jpeg = 0, Png = 1 }
        public enum Config { Argb8888 = 5 }

        internal Bitmap(int width, int height, byte[] bytes) { Width = width; Height = height; Bytes = bytes; }

        public int Width { get; }
        public int Height { get; }
        internal byte[] Bytes { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, Array.Empty<byte>());

        /// <summary>
        /// Format and quality are ignored: the bytes the bitmap was decoded from are written back
        /// unchanged, while Android encodes the pixels anew; a bitmap from CreateBitmap writes
        /// nothing.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(Bytes, 0, Bytes.Length);
            return true;
        }

        public void Recycle() { }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; } = 1;
            public bool InScaled { get; set; } = true;
            public int InDensity { get; set; }
            public int InTargetDensity { get; set; }
            public int OutWidth { get; internal set; }
            public int OutHeight { get; internal set; }
        }

        /// <summary>Reads the size from a PNG, GIF or JPEG header; the bytes are kept as they are.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Decode(new ReadOnlySpan<byte>(data, offset, length).ToArray(), null);
        public static Bitmap DecodeFile(string pathName, Options opts) => Decode(File.ReadAllBytes(pathName), opts);
        /// <summary>
        /// The resource id is ignored and every call gives an empty 1 by 1 bitmap, unlike Android,
        /// which decodes the drawable the id names.
        /// </summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap(1, 1, Array.Empty<byte>());

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            using var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return Decode(buffer.ToArray(), opts);
        }

        private static Bitmap Decode(byte[] bytes, Options opts)
        {
            if (!TryReadSize(bytes, out var width, out var height)) return null;
            var sample = System.Math.Max(1, opts?.InSampleSize ?? 1);
            if (opts != null) { opts.OutWidth = width / sample; opts.OutHeight = height / sample; }
            // Any sample size is divided in as given, while Android rounds it down to a power of
            // two; density scaling from InScaled, InDensity and InTargetDensity is not applied.
            return opts != null && opts.InJustDecodeBounds ? null : new Bitmap(width / sample, height / sample, bytes);
        }

        private static bool TryReadSize(byte[] b, out int width, out int height)
        {
            width = height = 0;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                return true;
            }
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                width = b[6] | (b[7] << 8);
                height = b[8] | (b[9] << 8);
                return true;
            }
            for (int i = 2; b.Length > 1 && b[0] == 0xFF && b[1] == 0xD8 && i + 9 < b.Length;)
            {
                if (b[i] != 0xFF) return false;
                int marker = b[i + 1], len = (b[i + 2] << 8) | b[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (b[i + 5] << 8) | b[i + 6];
                    width = (b[i + 7] << 8) | b[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The drawable resource it was made from, if any.</summary>
        internal int ResourceId { get; set; }
        public Drawable Mutate() => this;
        public void SetBounds(int left, int top, int right, int bottom) { }
        public virtual void Draw(Canvas canvas) { }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }
        public void SetColor(Color color) { Color = color; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape shape) { }
        public Paint Paint { get; } = new Paint();
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object { }

    public class OvalShape : Shape { }
}

namespace Android.Text
{
    public enum SpanTypes { ExclusiveInclusive = 17, ExclusiveExclusive = 33, Composing = 256 }

    [Flags]
    public enum InputTypes { ClassText = 1, TextFlagMultiLine = 131072 }

    public interface ISpanned : ICharSequence { }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text, int start, int before, int after)
        {
            Text = text; Start = start; BeforeCount = before; AfterCount = after;
        }

        public ICharSequence Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    /// <summary>Text with the spans set on it.</summary>
    public class SpannableString : Java.Lang.Object, ISpannable
    {
        private readonly string _text;
        internal readonly List<(Java.Lang.Object What, int Start, int End)> Spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string text) { _text = text ?? string.Empty; }

        public int Length() => _text.Length;
        /// <summary>
        /// Flags are ignored and nothing is checked, so an out-of-range start or end is stored, and
        /// setting the same object again adds a second entry, whereas Android throws on a bad range
        /// and moves a span already attached.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add((what, start, end));
        public override string ToString() => _text;
    }

    public class SpannableStringBuilder : SpannableString
    {
        public SpannableStringBuilder(string text) : base(text) { }
    }

    public class TextPaint : Android.Graphics.Paint { }

    public static class Html
    {
        /// <summary>The text of the HTML, its tags dropped.</summary>
        public static ISpanned FromHtml(string source) =>
            new SpannableString(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(source ?? string.Empty, "<[^>]*>", string.Empty)));
    }

    public static class TextUtils
    {
        public static bool IsDigitsOnly(string str)
        {
            foreach (var c in str) if (!char.IsDigit(c)) return false;
            return true;
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions { WebUrls = 1 }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState(TextPaint tp);
    }

    public abstract class MetricAffectingSpan : CharacterStyle
    {
        public abstract void UpdateMeasureState(TextPaint textPaint);
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Android.Graphics.Color color) { ForegroundColor = color; }
        public Android.Graphics.Color ForegroundColor { get; }
        public override void UpdateDrawState(TextPaint tp) { tp.Color = ForegroundColor; }
    }

    public class TypefaceSpan : MetricAffectingSpan
    {
        public TypefaceSpan(string family) { }
        public override void UpdateDrawState(TextPaint ds) { }
        public override void UpdateMeasureState(TextPaint paint) { }
    }

    public abstract class ReplacementSpan : MetricAffectingSpan
    {
        public abstract int GetSize(Android.Graphics.Paint paint, ICharSequence text, int start, int end, Android.Graphics.Paint.FontMetricsInt fm);
        public abstract void Draw(Android.Graphics.Canvas canvas, ICharSequence text, int start, int end, float x, int top, int y, int bottom, Android.Graphics.Paint paint);
        public override void UpdateDrawState(TextPaint ds) { }
        public override void UpdateMeasureState(TextPaint p) { }
    }
}
