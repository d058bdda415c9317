/*
 * Keeps a bitmap and a matrix that scales the bitmap to the host view's size, turns it 180 degrees
 * about the host's centre and pushes it right, off its resting place. MoveIntoPlace animates that
 * horizontal shift back to 0 over 900 ms, and redraws the host on each frame. The host must be
 * laid out with a non-zero size before construction, or the scale becomes 0.
 */
using System;
using Android.Animation;
using Android.Graphics;
using Android.Views;

namespace DalroLio.AndroidApp.CustomControls
{
    public class MoneySign
    {
        public Bitmap Bitmap { get; private set; }
        public Matrix Matrix { get; private set; }

        private View _hostView;
        private float _currentTranslation;
        private const int AnimationDurationMs = 900;

        public MoneySign(Bitmap moneySignBitmap, View hostView)
        {
            Bitmap = moneySignBitmap;
            _hostView = hostView;

            Matrix = new Matrix(_hostView.Matrix);
            // Example: a 400×200 host and a 100×50 bitmap give a scale of 4 on each axis.
            Matrix.PostScale((float)_hostView.Width / (float)Bitmap.Width, (float)_hostView.Height / (float)Bitmap.Height);
            Matrix.PostRotate(180, _hostView.Width / 2f, _hostView.Height / 2f);

            // The start offset is the host's Left plus 85% of its width. For example, Left 0 and
            // width 400 give 340.
            _currentTranslation = hostView.Left + 0.85f * _hostView.Width;
            Matrix.PostTranslate(_currentTranslation, 0);
        }

        public void MoveIntoPlace()
        {
            ValueAnimator animator = ValueAnimator.OfFloat(_currentTranslation, 0);
            animator.SetDuration(AnimationDurationMs);
            animator.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs e) =>
            {
                // The matrix is moved by the difference between frames, so the shifts add up to
                // exactly −_currentTranslation and end at offset 0. For example, a frame that
                // moves from 340 to 200 shifts it by −140.
                Matrix.PostTranslate((float)e.Animation.AnimatedValue - _currentTranslation, 0);
                _currentTranslation = (float)e.Animation.AnimatedValue;

                _hostView.Invalidate();
            };
            animator.AnimationEnd += (object sender, EventArgs e) =>
            {
                // The animator's listeners are removed once it finishes.
                animator.RemoveAllListeners();
            };
            animator.Start();
        }
    }
}
