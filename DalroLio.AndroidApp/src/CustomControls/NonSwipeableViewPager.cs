/*
 * A ViewPager that neither intercepts nor consumes touch events. Swipes therefore never change the
 * page and go to the children instead, so pages can only be changed from code.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace DalroLio.AndroidApp.CustomControls
{
    public class NonSwipeableViewPager : ViewPager
    {
        public NonSwipeableViewPager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public NonSwipeableViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }
    }
}
