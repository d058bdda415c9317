/*
 * Declares a portrait-only, non-exported activity titled "Forgot Password" whose creation only
 * runs the base setup and loads no layout.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace DalroLio.AndroidApp
{
    [Activity(Label = "Forgot Password", ScreenOrientation = ScreenOrientation.Portrait, Exported = false)]
    public class ForgotPasswordActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
