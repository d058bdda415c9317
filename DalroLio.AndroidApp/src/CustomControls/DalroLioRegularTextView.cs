/*
 * A TextView that shows its text in the Roboto Regular font from the app's assets, the same file
 * the regular EditText uses. The font is set in every constructor that takes a Context. The JNI
 * handle constructor skips it.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using System;

namespace DalroLio.AndroidApp.CustomControls
{
    public class DalroLioRegularTextView : TextView
    {
        public DalroLioRegularTextView(Context context) : base(context)
        {
            InitTypeface(context);
        }

        public DalroLioRegularTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitTypeface(context);
        }

        public DalroLioRegularTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitTypeface(context);
        }

        public DalroLioRegularTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InitTypeface(context);
        }

        /// <summary>
        /// The runtime calls this to wrap a Java object that already exists, so the font is not
        /// applied here.
        /// </summary>
        public DalroLioRegularTextView(IntPtr handle, global::Android.Runtime.JniHandleOwnership owner) : base(handle, owner)
        {

        }

        /// <summary>
        /// The font path here must match the one DalroLioRegularEditText uses.
        /// </summary>
        private void InitTypeface(Context context)
        {
            // This literal equals DalroLioRegularEditText.TypefaceFileName, but the constant is
            // not referenced.
            var font = Typeface.CreateFromAsset(context.Assets, "fonts/Roboto-Regular.ttf");
            SetTypeface(font, TypefaceStyle.Normal);
        }
    }
}
