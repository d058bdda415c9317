/*
 * A full-screen dialog with no title bar and an exit button that dismisses it.
 */
using Android.Views;
using DialogFragment = Android.App.DialogFragment;

namespace DalroLio.AndroidApp.Fragments
{
    public class WhatIsDalroLioFragment : DialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.WhatIsDalroLioFragment, container, false);           

            // Removes the dialog's title bar so only the inflated layout shows.
            Dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            var exitButton = view.FindViewById<Android.Widget.Button>(Resource.Id.exit_button);
            exitButton.Click += (sender, args) => Dismiss();

            return view;
        }

        public override void OnResume()
        {
            // Stretches the window to match its parent in both directions, so the dialog fills the
            // screen.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            base.OnResume();
        }
    }
}
