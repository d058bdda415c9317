/*
 * A LinearLayout that inflates a header text and a content area that can be collapsed, and starts
 * with the content hidden. A click on the header toggles it. Opening makes the content visible,
 * measures its natural height and animates the content's height from 0 up to that value. Closing
 * animates the current height down to 0 and sets Gone when the slide ends. At the end of each
 * slide, OnExpandingAnimationEndEvent is raised with Opened or Closed, decided by the content's
 * visibility at that moment.
 */
using System;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Interop;

namespace DalroLio.AndroidApp.CustomControls
{
    public class ExpandableLayout : LinearLayout, View.IOnClickListener
    {
        private Context _context;
        public LinearLayout ContentLayout { get; set; }
        public TextView HeaderTextView;

        /// <summary>
        /// This event is raised when a slide animation ends. If nothing has subscribed, an ending
        /// animation does nothing more.
        /// </summary>
        public event OnExpandingAnimationEnd OnExpandingAnimationEndEvent;

        public ExpandableLayout(Context context) : base(context)
        {
            _context = context;
            InitializeLayout();
        }

        /// <summary>
        /// The header is shown in upper case. The other constructors leave the header text as the
        /// layout resource sets it.
        /// </summary>
        public ExpandableLayout(Context context, string header) : base(context)
        {
            _context = context;
            InitializeLayout(header);
        }

        public ExpandableLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
            InitializeLayout();
        }

        public ExpandableLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _context = context;
            InitializeLayout();
        }

        public ExpandableLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            _context = context;
            InitializeLayout();
        }

        private void InitializeLayout(string header = null)
        {
            // Inflate attaches the layout to this view, so the FindViewById calls below only work
            // after it.
            Inflate(_context, Resource.Layout.customlayout_expandable, this);
            HeaderTextView = FindViewById<TextView>(Resource.Id.expand_text_view);

            if (header != null)
                HeaderTextView.Text = header.ToUpper();

            ContentLayout = FindViewById<LinearLayout>(Resource.Id.expandableLayout);
            ContentLayout.Visibility = ViewStates.Gone;
            HeaderTextView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // The direction is chosen only from visibility: Gone opens, and any other state
            // closes.
            if(ContentLayout.Visibility.Equals(ViewStates.Gone))
            {
                ContentLayout.Visibility = ViewStates.Visible;
                // Unspecified specs let the content report its full natural height whatever its
                // parent allows. For example, rows that total 240 px give a slide from 0 to 240.
                int widthSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
                int heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
                ContentLayout.Measure(widthSpec, heightSpec);

                var mAnimator = slideAnimator(0, ContentLayout.MeasuredHeight);
                mAnimator.Start();

                HeaderTextView.SetCompoundDrawablesWithIntrinsicBounds(null, null,
                    ContextCompat.GetDrawable(_context, Resource.Drawable.arrow_up_orange), null);

                return;
            }
            else
            {
                // The current laid-out height is used, so a close starts from exactly what is on
                // screen.
                var finalHeight = ContentLayout.Height;
                var mAnimator = slideAnimator(finalHeight, 0);
                mAnimator.Start();

                HeaderTextView.SetCompoundDrawablesWithIntrinsicBounds(null, null,
                            ContextCompat.GetDrawable(_context, Resource.Drawable.arrow_down_orange), null);

                // Gone is set only when the shrink ends, so the content stays drawn while it
                // slides shut, and before the end is reported, so it is reported as Closed.
                mAnimator.AnimationEnd -= Animator_AnimationEnd;
                mAnimator.AnimationEnd += (sender, arg) =>
                {
                    ContentLayout.Visibility = ViewStates.Gone;
                };
                mAnimator.AnimationEnd += Animator_AnimationEnd;
                return;
            }
        }

        private ValueAnimator slideAnimator(int start, int end)
        {
            ValueAnimator animator = ValueAnimator.OfInt(start, end);

            // Each frame writes the animated value into the layout params and assigns them back,
            // which requests a new layout. After an opening slide, the height stays fixed at the
            // final measured value.
            animator.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs e) =>
            {
                int value = (int)animator.AnimatedValue;
                ViewGroup.LayoutParams layoutParams = ContentLayout.LayoutParameters;
                layoutParams.Height = value;
                ContentLayout.LayoutParameters = layoutParams;
            };
            // A closing slide attaches this handler again after its Gone handler.
            animator.AnimationEnd += Animator_AnimationEnd;

            return animator;
        }

        private void Animator_AnimationEnd(object sender, EventArgs e)
        {
            // On an opening slide the content is Visible, so the result is Opened. On a closing
            // slide the Gone handler runs first, so the result is Closed.
            if (OnExpandingAnimationEndEvent == null)
                return;

            if (ContentLayout.Visibility == ViewStates.Gone)
                OnExpandingAnimationEndEvent?.Invoke(this, new OnAnimationEndEvent(OnAnimationEndEvent.States.Closed));
            else
                OnExpandingAnimationEndEvent?.Invoke(this, new OnAnimationEndEvent(OnAnimationEndEvent.States.Opened));
        }

        /// <summary>
        /// Hides the holiday_line view from the inflated layout.
        /// </summary>
        public void RemoveLine()
        {
            FindViewById(Resource.Id.holiday_line).Visibility = ViewStates.Gone;
        }

        public delegate void OnExpandingAnimationEnd(object sender, OnAnimationEndEvent e);

        /// <summary>
        /// Event data that tells subscribers whether the content ended opened or closed.
        /// </summary>
        public class OnAnimationEndEvent : EventArgs
        {
            public OnAnimationEndEvent(OnAnimationEndEvent.States state)
            {
                this.CurrentState = state;
            }

            public enum States
            {
                Opened,
                Closed
            }

            public OnAnimationEndEvent.States CurrentState { get; private set; }
        }
    }
}
