/*
 * An EditText that shows its input in the Roboto Regular font from the app's assets. Each
 * constructor that takes a Context applies the font once the base constructor has finished. The
 * JNI handle constructor leaves the view as the runtime hands it over.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using System;

namespace DalroLio.AndroidApp.CustomControls
{
    public class DalroLioRegularEditText : EditText
    {
        /// <summary>
        /// This constant is public, but DalroLioRegularTextView, RegularSpinnerText and GaugeView
        /// write the same asset path as a literal instead of reading it.
        /// </summary>
        public const string TypefaceFileName = "fonts/Roboto-Regular.ttf";

        public DalroLioRegularEditText(Context context) : base(context)
        {
            InitTypeface(context);
        }

        public DalroLioRegularEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitTypeface(context);
        }

        public DalroLioRegularEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitTypeface(context);
        }

        public DalroLioRegularEditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InitTypeface(context);
        }

        public DalroLioRegularEditText(IntPtr handle, global::Android.Runtime.JniHandleOwnership owner) : base(handle, owner)
        {

        }

        private void InitTypeface(Context context)
        {
            // A new Typeface is loaded from assets for each instance, and the style is set to
            // Normal.
            var font = Typeface.CreateFromAsset(context.Assets, TypefaceFileName);
            this.SetTypeface(font, TypefaceStyle.Normal);
        }
    }
}
