/*
 * A TextView that draws its text in the Roboto Medium font read from the app's assets. Each
 * constructor that takes a Context applies the font after the base constructor has run. The
 * constructor that wraps an existing JNI handle applies nothing.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using System;

namespace DalroLio.AndroidApp.CustomControls
{
    public class DalroLioMediumTextView : TextView
    {
        private const string TypefaceFileName = "fonts/Roboto-Medium.ttf";

        public DalroLioMediumTextView(Context context) : base(context)
        {
            InitTypeface(context);
        }

        public DalroLioMediumTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitTypeface(context);
        }

        public DalroLioMediumTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitTypeface(context);
        }

        public DalroLioMediumTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InitTypeface(context);
        }

        /// <summary>
        /// The runtime uses this to wrap a Java object that already exists, so no font is loaded
        /// here.
        /// </summary>
        public DalroLioMediumTextView(IntPtr handle, global::Android.Runtime.JniHandleOwnership owner) : base(handle, owner)
        {

        }

        private void InitTypeface(Context context)
        {
            // The path is relative to the assets folder, and a new Typeface is created for every
            // view that is built.
            var font = Typeface.CreateFromAsset(context.Assets, TypefaceFileName);
            SetTypeface(font, TypefaceStyle.Normal);
        }
    }
}
