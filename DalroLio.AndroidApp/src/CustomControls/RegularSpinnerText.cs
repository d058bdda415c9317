/*
 * A TextView in Roboto Regular from the app's assets, with a spinner drawable at its right edge.
 * This gives it the look of a spinner's selected item. Both are set in every constructor that
 * takes a Context, and the JNI handle constructor leaves the view as it is.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using System;

namespace DalroLio.AndroidApp.CustomControls
{
    public class RegularSpinnerText : TextView
    {
        public RegularSpinnerText(Context context) : base(context)
        {
            InitTypeface(context);
        }

        public RegularSpinnerText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitTypeface(context);
        }

        public RegularSpinnerText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitTypeface(context);
        }

        public RegularSpinnerText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InitTypeface(context);
        }

        /// <summary>
        /// Wraps a Java object that already exists, so neither the font nor the drawable is
        /// applied.
        /// </summary>
        public RegularSpinnerText(IntPtr handle, global::Android.Runtime.JniHandleOwnership owner) : base(handle, owner)
        {

        }

        private void InitTypeface(Context context)
        {
            var font = Typeface.CreateFromAsset(context.Assets, "fonts/Roboto-Regular.ttf");
            SetTypeface(font, TypefaceStyle.Normal);

            // This runs after the base constructor, so it replaces any compound drawables set
            // through XML attributes, including the left, top and bottom ones, which become null.
            SetCompoundDrawablesWithIntrinsicBounds(null, null, ResourcesCompat.GetDrawable(context.Resources, Resource.Drawable.spinner, null), null);
        }
    }
}
