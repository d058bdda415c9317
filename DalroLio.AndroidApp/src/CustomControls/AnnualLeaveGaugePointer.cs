/*
 * Positions and rotates a pointer bitmap on a gauge by composing rotations into one shared Matrix.
 * The constructor translates the bitmap so a pivot near its base sits on the view centre, then
 * rotates it to the gauge's start angle. ResolveAngle maps a leave balance to an angle offset from
 * that start. RotatePointer either applies the change at once or hands off to MoveTo, which
 * animates it frame by frame. _currentAngle records the offset already applied, and both paths
 * rotate only by the difference from it.
 */
using Android.Animation;
using Android.Graphics;
using Android.Views;

namespace DalroLio.AndroidApp.CustomControls
{
    public class AnnualLeaveGaugePointer
    {
        private int _numberOfSections;
        private float _stepAngle;
        private float _startAngle;
        private const long AnimationDurationMs = 800;
        private float _currentAngle;
        
        public Matrix Matrix { get; set; } //current matrix applied to the pointer - used for rotation purposes.
        public Bitmap Bitmap { get; set; }
        public float MaxBalance { get; set; } //the highest achievable leave balance value for an annual level leave
        public float MinBalance { get; set; } //the absolute minimum leave balance value for an annual leave
        public float StepValue { get; set; } //step between two consecutive balance values

        public AnnualLeaveGaugePointer(Bitmap pointerImage, float viewCenterx, float viewCentery, int numberOfSections, float startAngle, float stepAngle)
        {
            Matrix = new Matrix();
            Bitmap = pointerImage;
            // The bitmap point at half its width and 92.5% of its height lands on the view centre;
            // Rotate pivots on that same point, so the pointer turns about the gauge centre.
            Matrix.SetTranslate(viewCenterx - Bitmap.Width/2f, viewCentery - 0.925f*Bitmap.Height); //place at proper position
            Rotate(startAngle);//rotate to the start position of the gauge
            
            _stepAngle = stepAngle;
            _numberOfSections = numberOfSections;
            _startAngle = startAngle;
            _currentAngle = 0;
        }

        /// <summary>
        /// Example: MinBalance 0, StepValue 5, _stepAngle 18 and balance 12.5 give 18 * 12.5 / 5 =
        /// 45 degrees. Balances below the range clamp to 0, and balances above it clamp to the full
        /// sweep _stepAngle * _numberOfSections. Equal min and max return 0 before any division.
        /// </summary>
        public float ResolveAngle(float leaveBalance)
        {
            if (MinBalance == MaxBalance)
            {
                return 0f;
            }

            if (leaveBalance >= MinBalance && leaveBalance <= MaxBalance)
            {
                return _stepAngle * (leaveBalance - MinBalance) / StepValue;
            }

            if (leaveBalance < MinBalance)
            {
                return 0f;
            }

            return _stepAngle*_numberOfSections;
        }

        public void RotatePointer(float balance, bool animate, View view)
        {
            if (animate)
            {
                MoveTo(balance, view);
                return;
            }

            var angle = ResolveAngle(balance);
            // Matrix rotations accumulate, so only the delta is applied; going from 45 to 30
            // degrees rotates by -15.
            Rotate(angle - _currentAngle);
            _currentAngle = angle;
        }

        public void Rotate(float degrees)
        {
            // PreRotate applies the rotation in bitmap coordinates before the existing
            // translation, so the pivot stays fixed on the view centre.
            Matrix.PreRotate(degrees, Bitmap.Width/2f, 0.925f*Bitmap.Height);
        }

        public void MoveTo(float balance, View view)
        {
            // Animates from the angle already applied to the target angle.
            var pointerAnimator = ValueAnimator.OfFloat(_currentAngle, ResolveAngle(balance));
            pointerAnimator.SetDuration(AnimationDurationMs);

            pointerAnimator.Update += (sender, e) =>
            {
                // Each frame rotates by the change since the previous frame and records the new
                // value, so the sum of the frames equals the full move.
                Rotate((float) e.Animation.AnimatedValue - _currentAngle);
                _currentAngle = (float) e.Animation.AnimatedValue;                
                // Redraws the view so it picks up the updated Matrix.
                view.Invalidate();
            };

            // Detaches the update and end handlers once the animation finishes.
            pointerAnimator.AnimationEnd += (sender, e) => { pointerAnimator.RemoveAllListeners(); };
            pointerAnimator.Start();
        }

    }
}
