/*
 * Shows a titleless dialog confirming a password change; its OK button dismisses it and, when the
 * host is the home activity, replaces the content with a new settings screen.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace DalroLio.AndroidApp.Fragments
{
    public class PasswordSuccessfulFragment : DialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.layout_change_password_successful, container, false);

            Dialog.RequestWindowFeature((int) WindowFeatures.NoTitle);
            Button btn = view.FindViewById<Button>(Resource.Id.btnOk);

            btn.Click += delegate
            {
                // The host is read before Dismiss, so navigation still has the activity to work
                // with after the dialog closes.
                HomeActivity homeActivity = (Activity as HomeActivity);
                Dismiss();
                if (homeActivity != null)
                    homeActivity.UpdateContentFragment(new SettingsFragment(),
                        "SETTINGS");
            };
            return view;
        }
    }
}
