/*
 * A WebView with three added behaviours. It calls a listener when a scroll brings the bottom of
 * the content within a set distance. It runs a callback once, from Invalidate, when the page first
 * reports a positive content height. It also reports whether the content is taller than the view.
 * ContentHeight is multiplied by the display density in each check so that it can be compared with
 * the pixel Height and scroll offset.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Webkit;

namespace DalroLio.AndroidApp.CustomControls
{
    public class DalroLioWebView : WebView
    {
        private Action _onFinishedLoadingContent;
        /// <summary>
        /// Only Invalidate sets this, and nothing resets it, so the load callback fires at most
        /// once for each view.
        /// </summary>
        private bool _finishedLoading;
        public IOnBottomReachedListener OnBottomReachedListener;
        private int _minDistance;

        public DalroLioWebView(Context context) : base(context)
        {
        }

        public DalroLioWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DalroLioWebView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// allowedDifference is a pixel distance from the bottom of the content. A value of 0 fires
        /// only when the view is scrolled fully to the end.
        /// </summary>
        public void SetOnBottomReachedListener(IOnBottomReachedListener bottomReachedListener, int allowedDifference)
        {
            OnBottomReachedListener = bottomReachedListener;
            _minDistance = allowedDifference;
        }

        protected override void OnScrollChanged(int left, int top, int oldLeft, int oldTop)
        {
            if (OnBottomReachedListener != null)
            {
                // Example: ContentHeight 1000 at density 2 gives 2000 px. With top 1200 and Height
                // 780, the gap is 20, so the listener fires when allowedDifference is 30. It fires
                // again on each scroll that stays inside that band.
                if (ContentHeight * Resources.DisplayMetrics.Density - (top + Height) <= _minDistance)
                {
                    OnBottomReachedListener.OnBottomReached();
                }
            }

            base.OnScrollChanged(left, top, oldLeft, oldTop);
        }

        /// <summary>
        /// Register this before the content gets a height. An Invalidate that runs earlier, with no
        /// callback set, still sets _finishedLoading, and the callback would then never run.
        /// </summary>
        public void OnLoadFinish(Action onFinishedLoadingContent)
        {
            _onFinishedLoadingContent = onFinishedLoadingContent;
        }

        public override void Invalidate()
        {
            base.Invalidate();

            if (ContentHeight > 0 && !_finishedLoading)
            {
                _onFinishedLoadingContent?.Invoke();
                _finishedLoading = true;
            }
        }

        public bool ContentScrollable()
        {
            return ContentHeight * Resources.DisplayMetrics.Density > Height;
        }

        public interface IOnBottomReachedListener
        {
            void OnBottomReached();
        }
    }
}
