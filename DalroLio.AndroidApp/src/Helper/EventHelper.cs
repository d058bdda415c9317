/*
 * Walks a view tree depth-first and attaches one touch listener to every view except EditText
 * instances, so text fields keep their own touch handling.
 */
using Android.Views;
using Android.Widget;

namespace DalroLio.AndroidApp.Helper
{
    public static class EventHelper
    {
        public static void SetupTouchListener(View view, View.IOnTouchListener listener)
        {
            if (!(view is EditText))
            {
                view.SetOnTouchListener(listener);
            }
            // Recursion reaches every descendant; an EditText is not a ViewGroup, so the walk
            // stops there.
            if (view is ViewGroup)
            {
                for (int i = 0; i < ((ViewGroup)view).ChildCount; i++)
                {
                    View innerView = ((ViewGroup)view).GetChildAt(i);
                    SetupTouchListener(innerView, listener);
                }
            }
        }
    }
}
