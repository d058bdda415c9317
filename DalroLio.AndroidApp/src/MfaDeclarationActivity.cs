/*
 * Shows the two-factor authentication declaration and hands the user's choice back to the activity
 * that started it through the activity result. The decline control sets Canceled and finishes.
 * Accept opens a confirmation prompt, and its OK button sets Ok and finishes. LoginActivity and
 * LoginPinActivity match ACTIVITY_CODE with an Ok result and then register the device.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;
using Android.Widget;
using Android.Views;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer.Constants;
using AndroidX.Core.Content;
using Android.Graphics;
using Android.Runtime;

namespace DalroLio.AndroidApp
{
    /// <summary>
    /// NoHistory drops this activity from the back stack once the user leaves it.
    /// </summary>
    [Activity(Label = "MfaDeclarationActivity", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/DalroLioTheme.Login", Exported = false, NoHistory = true)]
    public class MfaDeclarationActivity : BaseActivity, View.IOnClickListener 
    {
        /// <summary>
        /// The request code the login screens match in OnActivityResult.
        /// </summary>
        public const int ACTIVITY_CODE = 100;

        private TextView _tvAccept;

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                // The view with this id acts as the decline control.
                case Resource.Id.mfaDredeclarationActivity:
                    SetResult(Result.Canceled);
                    this.Finish();
                    break;
                case Resource.Id.mfaDredeclarationAccept:
                    RegisterDevice();
                    break;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // On Lollipop and later the app draws the status bar itself, opaque, in the purple
            // colour resource.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                var window = Window;
                window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                window.SetStatusBarColor(new Color(ContextCompat.GetColor(this, Resource.Color.purple)));
            }
            SetContentView(Resource.Layout.MfaDeclarationLayout);

            FindViewById<TextView>(Resource.Id.mfaDredeclarationActivity).SetOnClickListener(this);
            _tvAccept = FindViewById<TextView>(Resource.Id.mfaDredeclarationAccept);
            _tvAccept.SetOnClickListener(this);

            FindViewById<TextView>(Resource.Id.mfaDredeclarationPage_2Text).Typeface = FontHelper.MontserratBold(Assets);

            FindViewById<TextView>(Resource.Id.tv_mfa_dredeclaration_1).Text = "Two-factor authentication is a mandatory requirement.";

            FindViewById<TextView>(Resource.Id.tv_mfa_dredeclaration_2).Text = "Two-factor authentication will restrict access to your DalroLio account to this device only.";

            // The third line inserts text from UIConstants.GetDeclarationText into its sentence.
            FindViewById<TextView>(Resource.Id.tv_mfa_dredeclaration_3).Text = $"When you log into {UIConstants.GetDeclarationText()} applications, this device will be used to authenticate on log in.";

            FindViewById<TextView>(Resource.Id.tv_mfa_dredeclaration_4).Text = "Only one device can be registered at one time.";

            FindViewById<TextView>(Resource.Id.tv_mfa_dredeclaration_5).Text = "To login to DalroLio on another device, your first device must be deregistered.";
        }

        void RegisterDevice()
        {
          
            ShowPrompt("Enable Two-Factor Authentication", "You are registering this device for two-factor authentication."
               , (sender, args) =>
               {
                   SetResult(Result.Ok);
                   this.Finish();
               }
               , (sender, args) =>
               {
                   // Cancel sets Canceled but does not finish, so the declaration stays open. A
                   // later OK still replaces the result with Ok.
                   SetResult(Result.Canceled);
               },
                "OK", "CANCEL");
        }
    }
}
