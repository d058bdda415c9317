/*
 * Shows an untitled dialog from the dialog_forgot_password layout, stretched to fill the screen,
 * whose close button dismisses it.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DalroLio.AndroidApp.Fragments
{
    public class ForgotPasswordFragment: Android.App.DialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.dialog_forgot_password, container, false);

            // The title must be removed before the dialog's content is set, so this happens while
            // the view is still being created.
            Dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            var closeButton = view.FindViewById<Button>(Resource.Id.close_button);
            closeButton.Click += (sender, args) => Dismiss();
            return view;
        }

        public override void OnResume()
        {
            // Stretches the dialog window to full width and height each time before the fragment
            // resumes.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            base.OnResume();
        }
    }
}
