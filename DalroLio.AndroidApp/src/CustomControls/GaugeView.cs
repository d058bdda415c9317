/*
 * Draws a semicircular dial bitmap, nine text labels placed on an arc and a needle bitmap for an
 * annual leave balance. OnSizeChanged works out the centre and label radius from the padded size,
 * and then rebuilds the scale. The scale needs these values, so labels built before a size is
 * known all sit at the origin. UpdateData stores the leave summary, rebuilds the labels and
 * pointer, sets the pointer's minimum and maximum from the outer numeric labels, and redraws.
 * MoveGaugePointer then passes the balance to the pointer. OnDraw expects _gaugeScale and _pointer
 * to exist already.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content.Resources;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.Summary;
using Math = System.Math;

namespace DalroLio.AndroidApp.CustomControls
{
    public class GaugeView : View
    {
        private float _gaugeWidth;
        private float _gaugeHeight;
        private float _gaugeCenterX;
        private float _gaugeCenterY;
        private float _gaugeRadius;

        private const float DefaultWidthDp = 300;
        private const float DefaultHeightDp = 300;
        private const float TextSizeDp = 16;
        /// <summary>
        /// Nine positions: the first shows MinText, the last shows MaxText, and the seven between
        /// them show numbers.
        /// </summary>
        private const int ScaleSize = 9;

        private List<GaugeLabel> _gaugeScale;

        private const string MinText = "LOW";
        private const string MaxText = "HIGH";
        /// <summary>
        /// The angles run -54, -18, 18, …, 234, which spans 288 degrees. With Left = cx − r·cos and
        /// Top = cy − r·sin, -54 falls at the lower left, 90 at the top and 234 at the lower right,
        /// so the labels go clockwise over the top.
        /// </summary>
        private const float StartAngle = -54;
        private const float AngleIncrement = 36;
        private const string DefaultDialValue = "-";

        private List<Paint> _paintList;
        private AnnualLeaveGaugePointer _pointer;
        private Bitmap _gaugeImage;
        private Bitmap _needleImage;
        private AnnualLeaveInfo _annualLeaveSummary;

        /// <summary>
        /// Without the dial bitmap the default dp size is used; the padding, already in pixels, is
        /// added after the dp conversion.
        /// </summary>
        protected override int SuggestedMinimumHeight
        {
            // With a padding of 10 px on each side and a dial bitmap 600 px high, the result is
            // 620.
            get
            {
                if (_gaugeImage == null)
                    return (int)GetPxFromDp(DefaultHeightDp) + PaddingTop + PaddingBottom;
                return _gaugeImage.Height + PaddingTop + PaddingBottom;
            }
        }

        protected override int SuggestedMinimumWidth
        {
            get
            {
                if (_gaugeImage == null)
                    return (int)GetPxFromDp(DefaultWidthDp) + PaddingRight + PaddingLeft;
                return _gaugeImage.Width + PaddingRight + PaddingLeft;
            }
        }

        #region Constructor

        /// <summary>
        /// The JNI constructor also loads the paints and bitmaps, unlike the constructors of the
        /// text controls.
        /// </summary>
        protected GaugeView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialise();
        }

        public GaugeView(Context context) : base(context)
        {
            Initialise();
        }

        public GaugeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialise();
        }

        public GaugeView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialise();
        }

        #endregion

        private void Initialise()
        {
            _paintList = GetPaintList();
            // CreateScale may later replace this bitmap with the dark variant.
            _gaugeImage = BitmapHelper.GetResource(Resources, Resource.Drawable.semi_circle);
            _needleImage = BitmapHelper.GetResource(Resources, Resource.Drawable.needle_icon);
        }

        #region Scale

        private void Rescale()
        {
            CreateScale(_paintList);
        }

        private void CreateScale(List<Paint> paintList)
        {
            var angle = StartAngle;
            _gaugeScale = new List<GaugeLabel>();

            // With no summary, both values stay 0. Every inner label then shows DefaultDialValue,
            // and every label takes the first paint because currentVal stays at 0.
            decimal steps = default(decimal);
            decimal entitlement = default(decimal);

            if (_annualLeaveSummary != null)
            {
                entitlement = _annualLeaveSummary.Entitlement;
                // Example: an entitlement of 24 gives steps of 8, and the labels read LOW, -8, 0,
                // 8, 16, 24, 32, 40, HIGH. An entitlement of 0 uses steps of 32 and the dark dial.
                // Values at or below 0 take the first paint, values up to the entitlement take the
                // second, and larger values take the last.
                steps = entitlement != 0 ? entitlement / 3 : 32;
                _gaugeImage = BitmapHelper.GetResource(Resources,
                    entitlement != 0 ? Resource.Drawable.semi_circle : Resource.Drawable.semi_circle_dark);
            }

            var currentVal = -steps; //Start scale from this value;

            for (var i = 0; i < ScaleSize; i++)
            {
                var gaugeLabel = new GaugeLabel();

                if (currentVal <= 0)
                    gaugeLabel.TextPaint = paintList.FirstOrDefault();
                else if (currentVal <= entitlement)
                    gaugeLabel.TextPaint = paintList[1].IsNotNullValue() ? paintList[1] : paintList.FirstOrDefault();
                else
                    gaugeLabel.TextPaint = paintList.Last();

                //Center of the label.
                gaugeLabel.Left = _gaugeCenterX - (float)(_gaugeRadius * Math.Cos(angle * Math.PI / 180));
                gaugeLabel.Top = _gaugeCenterY - (float)(_gaugeRadius * Math.Sin(angle * Math.PI / 180));

                // Only the inner positions set a value and advance currentVal, so the first label
                // is painted with the same value as the second. Decimal Math.Round rounds a
                // midpoint to even, and 8.333… shows as "8".
                if (i > 0 && i < (ScaleSize - 1))
                {
                    gaugeLabel.Value = steps != 0 ? Math.Round(currentVal, 0).ToString() : DefaultDialValue;
                    currentVal += steps;
                }

                _gaugeScale.Add(gaugeLabel);

                angle += AngleIncrement;
            }

            _gaugeScale[0].Value = MinText;
            _gaugeScale[_gaugeScale.Count - 1].Value = MaxText;

            // The pointer object is replaced on every rescale, and StepValue gives UpdateData one
            // step of headroom beyond the outer labels.
            _pointer = new AnnualLeaveGaugePointer(_needleImage, _gaugeCenterX, _gaugeCenterY, 8, -144, AngleIncrement);
            _pointer.StepValue = (float)steps;
        }

        #endregion

        private List<Paint> GetPaintList()
        {
            var textSizeInPx = GetPxFromDp(TextSizeDp);

            var paintOrange = new Paint(PaintFlags.AntiAlias);
            paintOrange.TextSize = textSizeInPx;

            paintOrange.Color = Resources.GetColor(Resource.Color.dalrolio_orange);
            paintOrange.SetStyle(Paint.Style.Fill);
            paintOrange.SetTypeface(Typeface.CreateFromAsset(Context.Assets, "fonts/Roboto-Regular.ttf"));
            paintOrange.TextAlign = Paint.Align.Center;

            var paintGrey = new Paint(paintOrange);
            paintGrey.Color = Resources.GetColor(Resource.Color.grey);

            var paintGreen = new Paint(paintOrange);
            paintGreen.Color = Resources.GetColor(Resource.Color.green);

            return new List<Paint> { paintOrange, paintGrey, paintGreen };
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            canvas.DrawBitmap(_gaugeImage, Matrix, null);

            foreach (var gaugeLabel in _gaugeScale)
            {
                canvas.DrawText(
                    gaugeLabel.Value,
                    gaugeLabel.Left,
                    gaugeLabel.Top,
                    gaugeLabel.TextPaint
                );
            }
            canvas.DrawBitmap(_pointer.Bitmap, _pointer.Matrix, null);
            canvas.Dispose();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            //Account for the label padding
            _gaugeHeight = h - (PaddingTop + PaddingBottom);
            // Example: w = h = 600 with no padding gives a diameter of 600, a centre of (300, 300)
            // and a label radius of 180.
            _gaugeWidth = w - (PaddingLeft + PaddingRight);

            //Find out how big our circle should be
            var diameter = Math.Min(_gaugeWidth, _gaugeHeight);

            //Set the center of the circle
            _gaugeCenterX = PaddingLeft + diameter / 2;
            _gaugeCenterY = PaddingTop + diameter / 2;

            // Labels sit on a circle of 0.6 times half the smaller side.
            _gaugeRadius = ((0.6f * diameter) / 2);

            // When data is present, the scale is rebuilt for the new size and the needle is moved
            // again with animation. Without data, only empty labels are laid out.
            if(_annualLeaveSummary != null)
            {
                UpdateData(_annualLeaveSummary);
                MoveGaugePointer(true);
            }
            else
            {
                Rescale();
            }

        }

        public void UpdateData(AnnualLeaveInfo leaveInfo)
        {
            _annualLeaveSummary = leaveInfo;
            Rescale();

            if (_pointer != null)
            {
                Decimal endConvertedValue;

                // The second-to-last label holds the highest number. With steps of 8, 40 gives
                // MaxBalance 48, and -8 below gives MinBalance -16. A "-" label fails to parse,
                // and the matching bound is left unset.
                if (Decimal.TryParse(_gaugeScale[_gaugeScale.Count - 2].Value, out endConvertedValue))
                    _pointer.MaxBalance = (float)endConvertedValue + _pointer.StepValue;

                if (Decimal.TryParse(_gaugeScale[1].Value, out endConvertedValue))
                    _pointer.MinBalance = (float)endConvertedValue - _pointer.StepValue;

            }

            Invalidate();
        }

        /// <summary>
        /// Does nothing until UpdateData has supplied a summary. After that, the balance is
        /// converted to float and given to RotatePointer together with this view.
        /// </summary>
        public void MoveGaugePointer(bool animate)
        {
            if (_pointer != null && _annualLeaveSummary != null)
            {
                _pointer.RotatePointer((float)_annualLeaveSummary.Balance, animate, this);
            }
        }

        /// <summary>
        /// Only Exactly specs use the given size; AtMost and Unspecified fall back to the suggested
        /// minimum.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // In wrap_content, an AtMost spec of 1080 is ignored in favour of the suggested
            // minimum, so the view can measure larger than its parent allows.
            var finalWidth = MeasureSpec.GetSize(widthMeasureSpec);
            var finalHeight = MeasureSpec.GetSize(heightMeasureSpec);

            //must call this to save width and height attributes
            SetMeasuredDimension(
                MeasureSpec.GetMode(widthMeasureSpec) != MeasureSpecMode.Exactly
                    ? SuggestedMinimumWidth
                    : finalWidth,
                MeasureSpec.GetMode(heightMeasureSpec) != MeasureSpecMode.Exactly
                    ? SuggestedMinimumHeight
                    : finalHeight
            );
        }

        /// <summary>
        /// Converts dp to pixels with the display density. For example, 16 dp at density 2 is 32
        /// px.
        /// </summary>
        private float GetPxFromDp(float dp)
        {
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, Resources.DisplayMetrics);
        }
    }

    /// <summary>
    /// Left and Top are passed straight to DrawText. With centre alignment, Left is the horizontal
    /// centre of the text and Top is its baseline.
    /// </summary>
    public class GaugeLabel
    {
        public string Value { get; set; }
        public float Top { get; set; }
        public float Left { get; set; }
        public Paint TextPaint { get; set; }
    }
}
