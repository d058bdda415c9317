/*
 * Custom view that draws a countdown wheel for a pay period. It draws a white disc with a thin
 * border, a sector sized to the share of days left, one radial divider per day and a white middle
 * circle that leaves only a ring of sector visible. On top of these come the day count with DAY or
 * DAYS, the pay group name and a money-sign bitmap. SetDays computes the target percentage and
 * prepares an animator, and StartAnimation must follow it to play that animation. The Percentage
 * and DaysLeft setters invalidate the view, so each animation frame triggers a redraw. Nothing is
 * drawn until the total number of days is positive.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Util;
using AndroidX.Core.Content;
using Java.Lang;
using DalroLio.AndroidApp.Helper;
namespace DalroLio.AndroidApp.CustomControls
{
	public class WheelView : View
	{
		ShapeDrawable _centralCircle;
		ShapeDrawable _middleCircle;
		ShapeDrawable _outerCircle;
		/// <summary>
		/// Used as the ring's inset, the middle border's stroke width and, minus one, the sector's
		/// inset.
		/// </summary>
		private const int MarginFromEdge = 2;
		int _daysLeft;
		int _totalPeriodDays;
		/// <summary>
		/// Degrees per day, for example 360 / 14 ≈ 25.7 for a 14-day period.
		/// </summary>
		float _degreeOfSlice;
		const int AnimationDuration = 900;
		/// <summary>
		/// Starts at 100, so the first animation runs from a full sector down to the target.
		/// </summary>
		float _percentage = 100f;
		string _payGroupName;
		const string Day = "DAY";
		const string Days = "DAYS";
		const string PayFrequencyLabel = "Pay Frequency";
		Color _standardTextColor;
		Paint _textPaint;
		ValueAnimator _percentAnimator;
		/// <summary>
		/// Created lazily in the first OnDraw. When an animation ends at exactly 0 percent, its
		/// MoveIntoPlace is called.
		/// </summary>
		MoneySign _moneySign;
		Bitmap _moneySignBitmap;
		Context _context;

		/// <summary>
		/// JNI constructor: Initialise receives the view's own Context property.
		/// </summary>
		protected WheelView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialise(Context);
		}

		public WheelView(Context context) : base(context)
		{
			Initialise(context);
		}

		public WheelView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialise(context);
		}

		public WheelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialise(context);
		}

		void Initialise(Context context)
		{
			_context = context;
			_centralCircle = new ShapeDrawable(new OvalShape());
			_middleCircle = new ShapeDrawable(new OvalShape());
			_outerCircle = new ShapeDrawable(new OvalShape());
			_standardTextColor = new Color(ContextCompat.GetColor(_context, Resource.Color.text_color));

			_moneySignBitmap = BitmapHelper.GetResource(Resources, Resource.Drawable.money_sign);
			_textPaint = new Paint
			{
				AntiAlias = true,
				TextAlign = Paint.Align.Center,
			};
			_textPaint.SetStyle(Paint.Style.FillAndStroke);
			SetBackgroundColor(Color.Transparent);
		}

		public void SetDays(string payGroupName, int totalPeriodDays, int daysLeft)
		{
			_payGroupName = payGroupName;
			_totalPeriodDays = totalPeriodDays;
			// The percentage equals daysLeft / totalPeriodDays × 100. For 14 days with 7 left:
			// 25.714 × 7 / 3.6 = 50.
			_degreeOfSlice = 360f / totalPeriodDays;
			var percentage = _degreeOfSlice * daysLeft / 3.6f;
			SetPercentageValue(percentage, daysLeft, true);
		}

		void SetPercentageValue(float percentage, int daysLeft, bool animate)
		{
			// The day count changes at once, while only the sector animates.
			DaysLeft = daysLeft;
			if (!animate)
			{
				Percentage = percentage;
				return;
			}


			// The animation starts from the current percentage, so a second SetDays animates from
			// wherever the wheel stands. The animator is not started here.
			_percentAnimator = ValueAnimator.OfFloat(_percentage, percentage);
			_percentAnimator.SetDuration(AnimationDuration);
			_percentAnimator.Update += (sender, e) =>
			{
				Percentage = (float)e.Animation.AnimatedValue;
			};
			_percentAnimator.AnimationEnd += (sender, e) =>
			{
				_percentAnimator.RemoveAllListeners();
				if (Percentage == 0 && _moneySign != null)
					_moneySign.MoveIntoPlace();
			};
			_percentAnimator.SetInterpolator(new AccelerateDecelerateInterpolator());
		}

		public void StartAnimation()
		{
			// Throws if SetDays has not created the animator yet.
			_percentAnimator.Start();
		}

		public float Percentage
		{
			get { return _percentage; }
			set
			{
				_percentage = value;
				Invalidate();
			}
		}

		public int DaysLeft
		{
			get { return _daysLeft; }
			set
			{
				_daysLeft = value;
				Invalidate();
			}
		}

		protected override void OnDraw(Canvas canvas)
		{
			try
			{
				base.OnDraw(canvas);
				// Created here because it needs the bitmap and this view; it is built even when
				// nothing else is drawn.
				if (_moneySign == null)
					_moneySign = new MoneySign(_moneySignBitmap, this);
				if (_totalPeriodDays <= 0)
					return;

				// Drawing order matters: the middle circle covers the inner parts of the sector
				// and dividers drawn before it, and the text sits on top.
				DrawRing(canvas);
				DrawDivider(canvas);
				var middleRadius = DrawMiddleCircle(canvas);
				var centralRadius = DrawCentralCircle(canvas);
				DrawPayFrequency(canvas, middleRadius, centralRadius);

				canvas.DrawBitmap(_moneySign.Bitmap, _moneySign.Matrix, _textPaint);

				if (Build.VERSION.SdkInt < BuildVersionCodes.M)
					canvas.Restore();
			}
			catch (System.Exception)
			{
				// ignored
			}
		}

		/// <summary>
		/// The Y offsets reuse the X offset in this and the other circle methods, so the layout
		/// assumes a square view. Example for width 400: diameter 200, offset 100, text centre x
		/// 200, label baseline 250, count baseline 190.
		/// </summary>
		int DrawCentralCircle(Canvas canvas)
		{
			Typeface fontRobotoRegular = Typeface.CreateFromAsset(_context.Assets, "fonts/Roboto-Regular.ttf");
			var circleDiameter = Width / 2;
			var circleHeight = circleDiameter;
			var circleX = GetCircleX(circleDiameter);
			var radius = GetRadius(circleDiameter);
			var circleY = circleX;
			_centralCircle.SetBounds(circleX, circleY, circleX + circleDiameter, circleY + circleHeight);
			Paint labelPaint = new Paint
			{
				AntiAlias = true,
				TextAlign = Paint.Align.Center,
			};
			labelPaint.SetStyle(Paint.Style.FillAndStroke);
			labelPaint.Color = new Color(ContextCompat.GetColor(_context, Resource.Color.accent_color_1));
			labelPaint.SetTypeface(fontRobotoRegular);
			var x = circleX + radius;
			var y = circleY + (int)(circleDiameter * 0.75f);
			var maxWidth = (int)(circleDiameter * 0.7f);
			var text = _daysLeft == 1 ? Day : Days;
			// The label is sized to fit "DAYS" in 70% of the diameter, so DAY and DAYS use the
			// same size.
			SetMaxTextSize(Days, maxWidth, labelPaint);
			canvas.DrawText(text, x, y, labelPaint);

			Paint countPaint = new Paint
			{
				AntiAlias = true,
				TextAlign = Paint.Align.Center,
			};
			countPaint.SetStyle(Paint.Style.FillAndStroke);
			countPaint.Color = new Color(ContextCompat.GetColor(_context, Resource.Color.divider_color));
			countPaint.SetTypeface(fontRobotoRegular);
			countPaint.TextSize = 44;
			x = circleX + radius;
			y = (int)(circleY + (circleDiameter * 0.45f));
			maxWidth = (int)(circleDiameter * 0.25f);
			// The count is sized from a single "8" fitted into 25% of the diameter, replacing the
			// fixed 44. Counts with more digits come out wider.
			SetMaxTextSize("8", maxWidth, countPaint);
			canvas.DrawText(_daysLeft.ToString(), x, y, countPaint);
			return radius;
		}

		int DrawMiddleCircle(Canvas canvas)
		{
			// The middle circle spans 80% of the width. Its radius is returned for
			// DrawPayFrequency.
			var circleDiameter = (int)(Width * 0.8);
			var circleHeight = circleDiameter;
			var radius = GetRadius(circleDiameter);
			var circleX = GetCircleX(circleDiameter);
			var circleY = circleX;
			_middleCircle.SetBounds(circleX, circleY, circleX + circleDiameter, circleY + circleHeight);
			_middleCircle.Paint.Color = Color.White;
			_middleCircle.Draw(canvas);
			ShapeDrawable border = new ShapeDrawable(new OvalShape());
			border.SetBounds(circleX, circleY, circleX + circleDiameter, circleY + circleHeight);
			border.Paint.SetStyle(Paint.Style.Stroke);
			border.Paint.Color = new Color(ContextCompat.GetColor(_context, Resource.Color.divider_color));
			border.Paint.AntiAlias = true;
			border.Paint.StrokeWidth = MarginFromEdge;
			border.Draw(canvas);
			return radius;
		}

		void DrawDivider(Canvas canvas)
		{
			Paint paint = new Paint() { Color = Color.White, StrokeWidth = 3, AntiAlias = true };
			paint.SetStyle(Paint.Style.Stroke);
			var middle = Width / 2f;
			// This is where the sector begins when measured counter-clockwise from the top: 50
			// percent gives 180 degrees.
			float startAngle = (360f * (1 - (Percentage / 100)));
			for (int n = 0; n < _totalPeriodDays; n++)
			{
				// Each pass turns the canvas one more slice counter-clockwise, so divider n sits
				// at (n+1) slices. Dividers beyond startAngle lie inside the filled sector and are
				// drawn white; the rest use the divider colour. After all passes the turns add up
				// to 360 degrees, which returns the canvas to its starting orientation.
				if (startAngle < (n + 1) * _degreeOfSlice)
				{
					paint.Color = Color.White;
				}
				else
				{
					paint.Color = new Color(ContextCompat.GetColor(_context, Resource.Color.divider_color));
				}
				canvas.Rotate(-_degreeOfSlice, middle, middle);
				canvas.DrawLine(middle, 0, middle, middle, paint);
			}
		}

		void DrawPayFrequency(Canvas canvas, int middleRadius, int centralRadius)
		{
			// The text size is chosen so that "Pay Frequency" fits in half of the gap between the
			// middle and central radii. The pay group name is then drawn at that size.
			var area = middleRadius - centralRadius;
			var distanceFromCentralRadiusToStartPayFrequency = (int)(area * 0.25f);
			var maxReachableHeightSpace = (int)(area * 0.5f);
			SetMaxTextSizeFromHeight(PayFrequencyLabel, maxReachableHeightSpace, _textPaint);

			_textPaint.Color = new Color(ContextCompat.GetColor(_context, Resource.Color.accent_color_2));
			_textPaint.TextAlign = Paint.Align.Center;
			_textPaint.SetTypeface(Typeface.CreateFromAsset(_context.Assets, "fonts/Roboto-Regular.ttf"));
			// The name is centred horizontally, with its baseline 5 px above the bottom of the
			// central area.
			canvas.DrawText(_payGroupName, Width / 2f, (Height / 2f) + (float)centralRadius - 5, _textPaint);
			canvas.Rotate(-180, Width / 2f, Height / 2f);
			Path path = new Path();
			path.AddCircle(Width / 2f, Height / 2f, (float)(centralRadius + distanceFromCentralRadiusToStartPayFrequency), Path.Direction.Cw);
			// Restores the shared text paint's standard colour after the accent colour was used.
			_textPaint.Color = _standardTextColor;
		}

		void DrawRing(Canvas canvas)
		{
			var circleDiameter = Width - MarginFromEdge;
			var circleHeight = circleDiameter;
			var radiusX = circleDiameter / 2;
			var radius = GetRadius(circleDiameter);
			var circleX = GetCircleX(circleDiameter);
			var circleY = circleX;
			Paint fillPaint = new Paint { Color = Color.White, AntiAlias = true };
			fillPaint.SetStyle(Paint.Style.Fill);

			_outerCircle.SetBounds(circleX, circleY, circleX + circleDiameter, circleY + circleHeight);
			_outerCircle.Paint.SetStyle(Paint.Style.Stroke);
			_outerCircle.Paint.Color = new Color(ContextCompat.GetColor(_context, Resource.Color.divider_color));
			_outerCircle.Paint.AntiAlias = true;
			_outerCircle.Paint.StrokeWidth = 1.5f;

			canvas.DrawCircle(radiusX, radiusX, radius, fillPaint);
			_outerCircle.Draw(canvas);
			var percentMarkerHeight = 1;
			var padding = percentMarkerHeight / 2;
			// Integer division makes padding 0, so the sector's bounds are inset by 1 px on every
			// side.
			int sweepInnerCircleRightBottom = MarginFromEdge + padding - 1;
			RectF rectF = new RectF();
			rectF.Set(sweepInnerCircleRightBottom, sweepInnerCircleRightBottom, Width - sweepInnerCircleRightBottom,
					Height - sweepInnerCircleRightBottom);

			Paint paintPercentage = new Paint
			{
				StrokeWidth = percentMarkerHeight,
				AntiAlias = true,
			};
			paintPercentage.SetStyle(Paint.Style.Fill);
			paintPercentage.AntiAlias = true;
			Color startPointColor = new Color(ContextCompat.GetColor(_context, Resource.Color.divider_color));
			SweepGradient shader = new SweepGradient(radiusX, radiusX, startPointColor, startPointColor);
			paintPercentage.SetShader(shader);
			// Android measures arc angles clockwise from three o'clock. Turning the canvas by -90
			// makes the sector start at the top, and 3.6 × percentage turns 100 percent into a
			// full 360-degree sweep. useCenter makes it a filled wedge, and the SweepGradient with
			// equal start and end colours paints it one solid colour.
			canvas.Rotate(-90, Width / 2f, Height / 2f);
			canvas.DrawArc(rectF, 0, 3.6f * _percentage, true, paintPercentage);
			canvas.Rotate(90, Width / 2f, Height / 2f);
		}

		/// <summary>
		/// Left offset that centres a circle of this width. For width 400 and a circle of 320 the
		/// offset is 40.
		/// </summary>
		int GetCircleX(int circleWidth)
		{
			return (Width - circleWidth) / 2;
		}

		int GetRadius(int circleWidth)
		{
			return circleWidth / 2;
		}

		/// <summary>
		/// Grows the size one unit at a time from 0 until the measured width reaches maxWidth, so
		/// the text ends up equal to or slightly wider than the limit. A blank string leaves the
		/// paint untouched, and a limit of 0 or less leaves the size at 0.
		/// </summary>
		void SetMaxTextSize(string str, float maxWidth, Paint paint)
		{
			if (string.IsNullOrEmpty(str) || str.Trim().Length == 0)
				return;

			var level = 0;
			paint.TextSize = level;
			while (paint.MeasureText(str) < maxWidth)
				paint.TextSize = ++level;
		}

		/// <summary>
		/// Same search as SetMaxTextSize, but it compares the height of the text's bounding box
		/// against maxHeight.
		/// </summary>
		void SetMaxTextSizeFromHeight(string str, float maxHeight, Paint paint)
		{
			if (string.IsNullOrEmpty(str) || str.Trim().Length == 0)
				return;

			var level = 0;
			paint.TextSize = level;
			Rect bounds = new Rect();
			paint.GetTextBounds(str, 0, str.Length, bounds);
			while (bounds.Height() < maxHeight)
			{
				paint.TextSize = ++level;
				paint.GetTextBounds(str, 0, str.Length, bounds);
			}
		}
	}
}
