/*
 * A single-choice list dialog whose title, items and pre-checked index come from the arguments or
 * the saved state. Item taps and the OK button both go to the fragment tagged as the home screen's
 * current fragment, if it implements IDialogInterfaceOnClickListener. Cancel has no listener and
 * only closes the dialog.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using AlertDialog = Android.App.AlertDialog;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace DalroLio.AndroidApp.Fragments.Dialogs
{
    public class RadioListDialogFragment : DialogFragment
    {
        private string[] _items;
        private int _checkedItem;
        private string _title;

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            if (Arguments != null)
                GetValuesFromBundle(Arguments);
            else if (savedState != null)
                GetValuesFromBundle(savedState);

            // Stays null when there is no activity, or when the tagged fragment does not implement
            // the interface.
            IDialogInterfaceOnClickListener callback = null;
            if (Activity != null)
            {
                var frag = Activity.SupportFragmentManager.FindFragmentByTag(HomeActivity.CurrentFragmentTag);
                callback = frag as IDialogInterfaceOnClickListener;
            }

            // Build the list dialog
            var builder = new AlertDialog.Builder(Activity);

            builder.SetTitle(_title);

            // A missing RadioCheckedItem gives -1, so no item starts checked.
            builder.SetSingleChoiceItems(_items, _checkedItem, callback);

            // The same listener receives the item index for taps and the positive-button constant
            // for OK, so it tells the two apart by the which argument.
            builder.SetPositiveButton("OK", callback);
            builder.SetNegativeButton("Cancel", (IDialogInterfaceOnClickListener)null);

            var radioDialog = builder.Create();
            return radioDialog;
        }

        private void GetValuesFromBundle(Bundle bundle)
        {
            _title = bundle.GetString("DialogTitle");
            _checkedItem = bundle.GetInt("RadioCheckedItem", -1);
            _items = bundle.GetStringArray("RadioListItems");
        }
    }
}
