/*
 * A dialog that shows the incorrect-password popup layout without a title bar and closes when its
 * OK button is tapped. OnCreateView inflates the layout and wires the button. OnResume stretches
 * the dialog window to fill the screen each time the dialog returns to the foreground.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
namespace DalroLio.AndroidApp.Fragments
{
    public class IncorrectPasswordFragment : DialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Passing false for attachToRoot leaves it to DialogFragment to place the returned
            // view in the dialog.
            var view = inflater.Inflate(Resource.Layout.IncorrectPasswordPopUp, container, false);

            // set properties of dialog box
            Dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            // initialise dialog buttons and event listeners
            var buttonOk = view.FindViewById<Button>(Resource.Id.ButtonOk);
            buttonOk.Click += delegate
            {
                Dismiss();
            };

            return view;
        }

        public override void OnResume()
        {
            // set properties for dialog
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            base.OnResume();
        }
    }
}
