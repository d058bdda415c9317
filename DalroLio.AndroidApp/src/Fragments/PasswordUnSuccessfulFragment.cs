/*
 * Shows a titleless dialog reporting a failed password change; its one button only dismisses it,
 * leaving the screen beneath in place.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace DalroLio.AndroidApp.Fragments
{
    public class PasswordUnSuccessfulFragment : DialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.layout_change_password_unsuccessful, container, false);

            // Requested while the view is built, before the dialog shows its content, so no title
            // bar appears.
            Dialog.RequestWindowFeature((int) WindowFeatures.NoTitle);
            Button btn = view.FindViewById<Button>(Resource.Id.btnAgain);

            btn.Click += delegate
            {
                Dismiss();
            };
            return view;
        }
    }
}
