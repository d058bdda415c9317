/*
 * Shows the first terms-of-use page with styled heading text. Its only button opens
 * TermOfUseContentActivity, where the terms are accepted. NoHistory keeps this page off the back
 * stack once it is left.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using DalroLio.AndroidApp.Helper;
using Java.Lang;
using String = System.String;

namespace DalroLio.AndroidApp
{
    [Activity(Label = "TermOfUseStartActivity", Exported = false, ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true, Theme = "@style/DalroLioTheme.Splash")]
    public class TermOfUseStartActivity : AppCompatActivity, View.IOnClickListener
    {
        public void OnClick(View v)
        {
            switch (v.Id)
            {
                // Moves on to the full terms; acceptance itself is handled in the next activity.
                case Resource.Id.termofuse_acceptbutton:
                    {
                        StartActivity(typeof(TermOfUseContentActivity));
                        break;
                    }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_term_of_use_start);

            var btnStart = FindViewById<TextView>(Resource.Id.termofuse_acceptbutton);
            btnStart.SetOnClickListener(this);
            SetupText();
        }

        /// <summary>
        /// Applies typefaces and a highlight colour by fixed character offsets into two string
        /// resources. The offsets must match the resource text: changing the wording moves the
        /// styled words, and a string shorter than an offset makes SetSpan fail.
        /// </summary>
        private void SetupText() {
            var fontLight = FontHelper.RobotoLight(Assets);
            var fontMedium = FontHelper.RobotoMedium(Assets);
            var fontRegular = FontHelper.RobotoRegular(Assets);
            var colorHighlight = new Color(ContextCompat.GetColor(this, Resource.Color.dalrolio_background_color));
            var spannableHeading1 = new SpannableStringBuilder(Resources.GetString(Resource.String.terms_of_use_heading1));
            // Characters 0 to 3 use the medium font and 5 to the end use the light one; character
            // 4 keeps the view's font.
            spannableHeading1.SetSpan(new CustomTypefaceSpan(String.Empty, fontMedium), 0, 4, SpanTypes.ExclusiveInclusive);
            // ExclusiveInclusive means text inserted at a span's end joins that span, while text
            // at its start does not.
            spannableHeading1.SetSpan(new CustomTypefaceSpan(String.Empty, fontLight), 5, spannableHeading1.Length(), SpanTypes.ExclusiveInclusive);
            FindViewById<TextView>(Resource.Id.termofuse_heading1).TextFormatted = spannableHeading1;

            var spannableSubheading1 = new SpannableStringBuilder(Resources.GetString(Resource.String.terms_of_use_subheading1));
            spannableSubheading1.SetSpan(new CustomTypefaceSpan(String.Empty, fontRegular), 0, 17, SpanTypes.ExclusiveInclusive);
            // Characters 19 to 23 are both medium weight and coloured, as are 52 to 56 below;
            // characters 17 and 18 have no span.
            spannableSubheading1.SetSpan(new CustomTypefaceSpan(String.Empty, fontMedium), 19, 24, SpanTypes.ExclusiveInclusive);
            spannableSubheading1.SetSpan(new Android.Text.Style.ForegroundColorSpan(colorHighlight), 19, 24, SpanTypes.ExclusiveInclusive);
            spannableSubheading1.SetSpan(new CustomTypefaceSpan(String.Empty,fontRegular), 24, 52, SpanTypes.ExclusiveInclusive);
            spannableSubheading1.SetSpan(new CustomTypefaceSpan(String.Empty, fontMedium), 52, 57, SpanTypes.ExclusiveInclusive);
            spannableSubheading1.SetSpan(new Android.Text.Style.ForegroundColorSpan(colorHighlight), 52, 57, SpanTypes.ExclusiveInclusive);
            spannableSubheading1.SetSpan(new CustomTypefaceSpan(String.Empty, fontRegular), 57, spannableSubheading1.Length(), SpanTypes.ExclusiveInclusive);
            FindViewById<TextView>(Resource.Id.termofuse_subheading1).TextFormatted = spannableSubheading1;
        }
    }
}
