/*
 * Shows the full terms of use in a web view and records acceptance. The terms live in an HTML
 * constant of numbered clauses. Accept is enabled once the page finishes loading. Accepting clears
 * the first-launch flag and routes to PIN or normal login using the same rule as the splash
 * screen. Back just closes the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using DalroLio.AndroidApp.CustomControls;

namespace DalroLio.AndroidApp
{
    [Activity(Label = "TermOfUseContentActivity", Exported = false, ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true, Theme = "@style/DalroLioTheme.Splash")]
    public class TermOfUseContentActivity : AndroidX.AppCompat.App.AppCompatActivity, View.IOnClickListener
    {
        /// <summary>
        /// A complete HTML page holding the clause text, each clause followed by a break; a font
        /// tag is prepended to it when it is loaded.
        /// </summary>
        private const string TermOfUseHtml =
            "<!DOCTYPE html>\n<html>\n<body>\n<font size=\"2\" color=\"#596679\">\n" +
            "1. By installing and using the DalroLio mobile app you agree to these terms. We may occasionally update them and, if we do, we will make every effort to let you know. Your continued use of the DalroLio app after any changes will mean that you agree to the amended terms.\n<br></br>\n" +
            "2. This app is owned and provided by Selvavan Solutions Limited (Selvavan Payroll).\n<br></br>\n" +
            "3. You also agree to the Selvavan Group privacy policy as published on our website at <a href =\"https://selvavan.example/nz/en/legal/privacy-policy\">https://selvavan.example/nz/en/legal/privacy-policy</a>. We will comply with all applicable privacy laws and regulations and will take care to protect your data.\n<br></br>\n" +
            "4. We may suspend, modify or withdraw the operation of this app or any of its functionality at any time at our discretion. This may be necessary if any threat is posed to the app or any of the systems which support it, or for maintenance. Where we can, we will give you advanced notice of any modification or suspension.\n<br></br>\n" +
            "5. You are responsible for your device security settings and you must take every possible care to prevent unauthorised or fraudulent use of your device or this app. We recommend that you regularly change your device passcode and DalroLio app login details. You must immediately stop using this app if you become aware that your login credentials have been compromised in any way and inform your Payroll Administrator. Selvavan Payroll does not accept any liability for any information loss or any other occurrence resulting from a breach of device security. Selvavan Payroll cannot warrant the security of any information transmitted or received through this app.\n<br></br>\n" +
            "6. Selvavan Payroll may collect and use information about your use of this app to improve its functionality. The app may send you push notifications about the content, features, services or other information. You may opt out of receiving these notifications at any time by changing the settings on your device.\n<br></br>\n" +
            "7. Selvavan Payroll endeavours to ensure that content provided via this app is complete, accurate and up-to-date but does not give any warranty or guarantee that it is. All information displayed on the app is provided by you or your employer. If you consider that any details are incorrect, or if you have any questions, please contact your Payroll Administrator.\n<br></br>\n" +
            "8. The DalroLio app may contain links to third party websites or services that are not controlled or provided by Selvavan Payroll. We have no control over, and do not take any responsibility for, the content, privacy policies, or practices of any third-party websites or services.\n<br></br>\n" +
            "9. Selvavan Payroll does not accept any liability in connection with the use of the DalroLio mobile app, whether in respect of any content or the display of, or failure to display, any content, or otherwise, however it arises. Selvavan Payroll will not be liable for any indirect, consequential or special loss or damage of any nature in connection with the use of this app, whether arising in contract, tort (including negligence) or otherwise.\n<br></br>\n" +
            "10. If you are an employee of a New Zealand-based customer of Selvavan Payroll, New Zealand law applies to these terms. Alternatively, if you are an employee of an Australian-based customer of Selvavan Payroll, Australian law applies to these terms. These terms set out the complete agreement between us in relation to your use of the DalroLio mobile app.\n" +
            "</font>\n</body>\n</html>";

        /// <summary>
        /// Enabled from the web view's load-finished callback.
        /// </summary>
        private Android.Widget.TextView _tvAccept;
        private DalroLioWebView _webview;

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                // Acceptance only counts when the application object is a DalroLioApplication.
                case Resource.Id.termofuse_accept:
                    {
                        // If the application is not DalroLioApplication, the accept tap does nothing.
                        var application = Application as DalroLioApplication;
                        if (application == null)
                        {
                            return;
                        }
                        // Cleared before navigating, so the splash screen skips the terms on later
                        // launches.
                        application.IsFirstLaunch = false;
                        // The same PIN-or-password choice as in SplashActivity.
                        if (application.UsePin)
                        {
                            StartActivity(typeof(LoginPinActivity));
                            return;
                        }
                        StartActivity(typeof(LoginActivity));
                        break;
                    }
                case Resource.Id.termofuse_back:
                    {
                        Finish();
                        break;
                    }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // On Lollipop and later, the status bar is drawn by the app and coloured to match the
            // background; older versions keep the default.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window window = Window;
                window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                window.SetStatusBarColor(new Color(ContextCompat.GetColor(this, Resource.Color.dalrolio_background_color)));
            }

            SetContentView(Resource.Layout.activity_term_of_use_content);
            _webview = FindViewById<DalroLioWebView>(Resource.Id.betaTermOfUseWebView);
            // A null base URL and a UTF-8 mime type are used. The extra font tag is placed before
            // the document's own markup, outside its html element.
            _webview.LoadDataWithBaseURL(null, "<font face='SFUIDisplay-Regular' size='2'>" + TermOfUseHtml, "text/html; charset=utf-8", "UTF-8", null);

            // The lambda reads _tvAccept when the load finishes, not when it is registered, so it
            // sees the field assigned a few lines below.
            _webview.OnLoadFinish(() =>
            {
                _tvAccept.Enabled = true;
            });

            var btnBack = FindViewById<Android.Widget.TextView>(Resource.Id.termofuse_back);
            btnBack.SetOnClickListener(this);

            _tvAccept = FindViewById<Android.Widget.TextView>(Resource.Id.termofuse_accept);
            _tvAccept.SetOnClickListener(this);
        }
    }
}
