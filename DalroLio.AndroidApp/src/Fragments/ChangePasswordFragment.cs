/*
 * Shows a change-password form with existing, new and confirm fields and sends the change to
 * Authorize.ChangePassword. The submit button and the Done action on the confirm field both run
 * ExecuteSubmit. ExecuteSubmit checks the fields in order, shows a progress dialog, and calls the
 * API with ChangeSuccess and the inherited HandleException as callbacks. On success the fields are
 * cleared and a non-cancelable PasswordSuccessfulFragment dialog is added.
 */
using System;
using System.Runtime;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using DalroLio.Core.ServiceAccessLayer.API;

namespace DalroLio.AndroidApp.Fragments
{
    public class ChangePasswordFragment: BaseFragment
    {
        private EditText _existingPasswordTexbox;
        private EditText _newPasswordTexbox;
        private EditText _confirmPasswordTexbox;

        public ChangePasswordFragment()
        {
            // This title is not "Change Pin", so BaseFragment.OnCreateView keeps the toolbar
            // visible and the drawer unlocked.
            Title = "Change Password";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.ChangePasswordFragmentLayout, null);

            Button submitButton = view.FindViewById<Button>(Resource.Id.submitButton);
            _existingPasswordTexbox = view.FindViewById<EditText>(Resource.Id.existingPasswordTextbox);
            _newPasswordTexbox = view.FindViewById<EditText>(Resource.Id.newPasswordTextbox);
            _confirmPasswordTexbox = view.FindViewById<EditText>(Resource.Id.confirmPasswordTextbox);

            // Lets the keyboard's Done key on the last field submit without a tap on the button.
            _confirmPasswordTexbox.EditorAction += ConfirmPasswordTexbox_EditorAction;

            // All three fields take the submit button's typeface.
            _existingPasswordTexbox.Typeface = submitButton.Typeface;
            _newPasswordTexbox.Typeface = submitButton.Typeface;
            _confirmPasswordTexbox.Typeface = submitButton.Typeface;

            submitButton.Click += (sender, args) => ExecuteSubmit();
            var changePasswordLayout = view.FindViewById<View>(Resource.Id.changePasswordLayout);
            // BaseFragment passes this layout, together with the host activity, to
            // EventHelper.SetupTouchListener.
            SetupTouchListener(changePasswordLayout);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so the keyboard opens on the existing-password field whenever
            // the screen comes back.
            ShowKeyboard(_existingPasswordTexbox);
        }

        /// <summary>
        /// The API's result string is not used; reaching this callback counts as success.
        /// </summary>
        private void ChangeSuccess(string result)
        {
            HideProgressDialog();
            ClearAllTextFields();
            ShowSuccessfulFragment();
        }

        private void ConfirmPasswordTexbox_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId.Equals(ImeAction.Done))
            {
                ExecuteSubmit();
            }
        }

        /// <summary>
        /// The empty-field checks come first. Only when all three fields are filled is the new
        /// password compared with its confirmation, as an exact, case-sensitive string match. A
        /// mismatch clears and focuses just the confirm field and keeps the other two entries.
        /// </summary>
        private void ExecuteSubmit()
        {
            string message;
            EditText editText = GetMissingField(out message);

            if (editText != null) { 
                ShowToastMessage(message, editText); 
                editText.RequestFocus(); 
                return; 
            }

            if (!_newPasswordTexbox.Text.Equals(_confirmPasswordTexbox.Text))
            {
                ShowToastMessage("New password doesn't match", _confirmPasswordTexbox);
                _confirmPasswordTexbox.Text = string.Empty;
                _confirmPasswordTexbox.RequestFocus();
                return; 
            }

            ShowProgressDialog("Submitting...");
            Authorize.ChangePassword(_existingPasswordTexbox.Text, _newPasswordTexbox.Text, ChangeSuccess, HandleException);
        }

        private void ClearAllTextFields()
        {
            _existingPasswordTexbox.Text = string.Empty;
            _newPasswordTexbox.Text = string.Empty;
            _confirmPasswordTexbox.Text = string.Empty;
            _existingPasswordTexbox.RequestFocus();
        }

        /// <summary>
        /// Checks the fields top to bottom and returns the first empty one with its prompt, so when
        /// two fields are empty only the upper one is reported. Returns null with an empty message
        /// when all three are filled.
        /// </summary>
        private EditText GetMissingField(out string message)
        {
            if (string.IsNullOrEmpty(_existingPasswordTexbox.Text))
            {
                message = "Please enter your existing password";
                return _existingPasswordTexbox;
            }

            if (string.IsNullOrEmpty(_newPasswordTexbox.Text))
            {
                message = "Please enter a new password";
                return _newPasswordTexbox;
            }
            if (string.IsNullOrEmpty(_confirmPasswordTexbox.Text))
            {
                message = "Please re-enter your new password";
                return _confirmPasswordTexbox;
            }
            message = string.Empty;
            return null;
        }

        public void ShowSuccessfulFragment()
        {
            // Uses the activity's platform FragmentManager, not the support one, and adds the
            // dialog under a tag instead of calling Show. Setting Cancelable to false stops back
            // presses and outside taps from dismissing it.
            var transaction = BaseActivity.FragmentManager.BeginTransaction();
            var successfulFragment = new PasswordSuccessfulFragment();
            successfulFragment.Cancelable = false;
            transaction.Add(successfulFragment, "change_password");
            transaction.Commit();
        }

        public void ShowUnSuccessfulFragment()
        {
            var transaction = BaseActivity.FragmentManager.BeginTransaction();
            var unsuccessfulFragment = new PasswordUnSuccessfulFragment();
            // DialogFragment.Show with a transaction adds the dialog and commits that transaction
            // itself, so no separate Commit follows.
            unsuccessfulFragment.Show(transaction, "change_password");
        }
    }
}
