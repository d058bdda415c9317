/*
 * Picks the first screen on launch: the terms of use if this is the first launch, then PIN login
 * if a PIN is enabled, otherwise the normal login. If the application object is not a
 * DalroLioApplication, it falls through to the normal login.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using DalroLio.AndroidApp.Helper;

namespace DalroLio.AndroidApp
{
    [Activity(Theme = "@style/DalroLioTheme.Splash", Label = "DalroLio", MainLauncher = true, Exported = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            var application = ApplicationContext as DalroLioApplication;
            // IsFirstLaunch stays true until the terms screen stores false.
            if (application != null && application.IsFirstLaunch)
            {
                StartActivity(typeof(TermOfUseStartActivity));
                return;
            }

            if (application != null && application.UsePin)
            {
                StartActivity(typeof(LoginPinActivity));
                return;
            }
            StartActivity(typeof(LoginActivity));
        }
    }
}
