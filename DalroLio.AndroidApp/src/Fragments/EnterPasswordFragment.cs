/*
 * Collects the account password needed to save a PIN chosen in ChangePinFragment, which passes the
 * PIN in the PinNumber argument. Submitting, from the button or the Done key, checks both values
 * and calls Authorize.UpdatePin. Success returns to SettingsFragment, and failure shows the API's
 * message.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using DalroLio.Core.ServiceAccessLayer.API;

namespace DalroLio.AndroidApp.Fragments
{
    public class EnterPasswordFragment: BaseFragment
    {
        private EditText _passwordTextbox;
        private string _pinNumber;

        public EnterPasswordFragment()
        {
            Title = "Enter Password";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.EnterPasswordFragmentLayout, null);

            if (Arguments != null)
                _pinNumber = Arguments.GetString("PinNumber", string.Empty);

            _passwordTextbox = view.FindViewById<EditText>(Resource.Id.passwordTextbox);
            _passwordTextbox.EditorAction += PasswordTextbox_EditorAction;
            Button submitButton = view.FindViewById<Button>(Resource.Id.submitButton);
            submitButton.Click += (sender, args) => ExecuteSubmit();

            _passwordTextbox.Typeface = submitButton.Typeface;
            var mainMenuLayout = view.FindViewById<View>(Resource.Id.mainMenuLayout);
            SetupTouchListener(mainMenuLayout);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Opens the keyboard on the password field each time the fragment resumes.
            ShowKeyboard(_passwordTextbox);
        }

        private void PasswordTextbox_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId.Equals(ImeAction.Done))
            {
                ExecuteSubmit();
            }
        }

        private void ExecuteSubmit()
        {
            if (string.IsNullOrEmpty(_passwordTextbox.Text))
            {
                ShowToastMessage("Password is required", _passwordTextbox);
                _passwordTextbox.RequestFocus();
                return;
            }

            // A missing PIN cannot be recovered here, so the user is sent back to a fresh
            // ChangePinFragment. Having no arguments, it starts in entry mode and is not treated
            // as coming from the PIN prompt.
            if (string.IsNullOrEmpty(_pinNumber))
            {
                ShowAlertDialog("PIN number error. Please try again.", (sender, args) => ShowFragmentView(new ChangePinFragment(), "SETTINGS"));
                return;              
            }

            ShowProgressDialog("Submitting...");
            Authorize.UpdatePin(_pinNumber, _passwordTextbox.Text, SubmitCompleted, SubmitFailed);
        }

        /// <summary>
        /// When the message mentions a password, dismissing the alert reopens the keyboard and
        /// selects the field's text so it can be retyped. The test on "assword" matches either
        /// capitalisation of the word's first letter.
        /// </summary>
        private bool SubmitFailed(System.Exception ex, string message)
        {
            ShowAlertDialog(message, (sender, args) => {
                if (message.Contains("assword"))
                {
                    ShowKeyboard(_passwordTextbox);
                    _passwordTextbox.SelectAll();
                }
            });
            return true;
        }

        /// <summary>
        /// The API's message is not shown; a fixed confirmation leads back to SettingsFragment.
        /// </summary>
        private void SubmitCompleted(string message)
        {
            ShowAlertDialog("You have successfully saved the PIN.", (sender, args) => ShowFragmentView(new SettingsFragment(), "SETTINGS"));
        }
    }
}
