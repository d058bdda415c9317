/*
 * Runs a two-step PIN setup on a custom keypad. One instance collects four characters, then hands
 * them to a fresh instance in confirm mode, which compares its own four characters with the first
 * entry. Each step is a new ChangePinFragment built by ShowPinView, and state travels in the
 * arguments bundle (IsConfirmPin, PinNumber, IsFromPinPrompt, passwordKey) rather than in the old
 * instance. A matching PIN is sent with the stored password to Authorize.UpdatePin, or forwarded
 * to EnterPasswordFragment when no password was passed in. A successful update turns on PIN use in
 * the application object and then leads to either a push notification prompt or the landing page.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DalroLio.Core.ServiceAccessLayer.API;
using Object = Java.Lang.Object;

namespace DalroLio.AndroidApp.Fragments
{
    public class ChangePinFragment : BaseFragment
    {
        /// <summary>
        /// Set only in confirm mode, from the PinNumber argument; it stays empty in entry mode.
        /// </summary>
        private string _pinNumberToConfirm = string.Empty;
        private string _pinNumberTyped = string.Empty;
        private bool _isConfirmPin;
        /// <summary>
        /// Carried through every ShowPinView call so BaseFragment keeps the toolbar hidden and the
        /// drawer locked on each step.
        /// </summary>
        private bool _isFromPinPrompt;
        private List<TextView> _pinBoxes;
        /// <summary>
        /// Read from passwordKey. When it is null or empty, a confirmed PIN goes to
        /// EnterPasswordFragment instead of the API.
        /// </summary>
        private string _password;

        public ChangePinFragment()
        {
            Title = "Change Pin";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.ChangePinFragmentLayout, null);

            // Without arguments the fragment starts in entry mode, with an empty target PIN and no
            // password.
            if (Arguments != null) {
                _isFromPinPrompt = Arguments.GetBoolean("IsFromPinPrompt", false);
                _isConfirmPin = Arguments.GetBoolean("IsConfirmPin", false);
                _pinNumberToConfirm = Arguments.GetString("PinNumber", string.Empty);
                _password = Arguments.GetString("passwordKey");
            }

            TextView tvConfirmPin = view.FindViewById<TextView>(Resource.Id.tvConfirmPin);
            tvConfirmPin.Text = _isConfirmPin ? "CONFIRM PIN" : "ENTER NEW PIN"; 

            SetupButtonEvents(view);

            return view;
        }

        private void SetupButtonEvents(View view)
        {
            TextView pinBox1 = view.FindViewById<TextView>(Resource.Id.pinBox1);
            TextView pinBox2 = view.FindViewById<TextView>(Resource.Id.pinBox2);
            TextView pinBox3 = view.FindViewById<TextView>(Resource.Id.pinBox3);
            TextView pinBox4 = view.FindViewById<TextView>(Resource.Id.pinBox4);
            _pinBoxes        = new List<TextView> {pinBox1, pinBox2, pinBox3, pinBox4};

            View button0     = view.FindViewById(Resource.Id.button0);
            View button1     = view.FindViewById(Resource.Id.button1);
            View button2     = view.FindViewById(Resource.Id.button2);
            View button3     = view.FindViewById(Resource.Id.button3);
            View button4     = view.FindViewById(Resource.Id.button4);
            View button5     = view.FindViewById(Resource.Id.button5);
            View button6     = view.FindViewById(Resource.Id.button6);
            View button7     = view.FindViewById(Resource.Id.button7);
            View button8     = view.FindViewById(Resource.Id.button8);
            View button9     = view.FindViewById(Resource.Id.button9);
            View backSpace   = view.FindViewById(Resource.Id.button_backspace);
            View button      = view.FindViewById(Resource.Id.buttonFinger);

            // The buttonFinger key stays hidden on this screen.
            button.Visibility = ViewStates.Gone;

            // Every digit button shares one click handler and carries its string resource in Tag.
            // NumberButtonClick appends that tag text to the typed PIN.
            button0.Click += NumberButtonClick;
            button0.Tag = GetString(Resource.String.number_0);
            button1.Click += NumberButtonClick;
            button1.Tag = GetString(Resource.String.number_1);
            button2.Click += NumberButtonClick;
            button2.Tag = GetString(Resource.String.number_2);
            button3.Click += NumberButtonClick;
            button3.Tag = GetString(Resource.String.number_3);
            button4.Click += NumberButtonClick;
            button4.Tag = GetString(Resource.String.number_4);
            button5.Click += NumberButtonClick;
            button5.Tag = GetString(Resource.String.number_5);
            button6.Click += NumberButtonClick;
            button6.Tag = GetString(Resource.String.number_6);
            button7.Click += NumberButtonClick;
            button7.Tag = GetString(Resource.String.number_7);
            button8.Click += NumberButtonClick;
            button8.Tag = GetString(Resource.String.number_8);
            button9.Click += NumberButtonClick;
            button9.Tag = GetString(Resource.String.number_9);

            backSpace.Click += (sender, args) => BackSpaceClicked();
        }

        private void NumberButtonClick(object sender, System.EventArgs e)
        {
            View buttonView = sender as View;
            if (buttonView != null)
            {
                UpdateForNumberButton(buttonView.Tag.ToString());
            }
        }

        /// <summary>
        /// Presses after four characters are ignored. The fourth character triggers the next step
        /// at once, with no confirm button: in entry mode it opens the confirm screen with the
        /// typed PIN, and in confirm mode it runs the comparison. For example, three characters
        /// plus one press gives length 4 and moves on.
        /// </summary>
        private void UpdateForNumberButton(string number)
        {
            if (_pinNumberTyped.Length < 4)
            {
                _pinNumberTyped += number;
                UpdatePinDisplay();

                if (_pinNumberTyped.Length == 4)
                {
                    if (!_isConfirmPin)
                    {
                        ShowPinView(true);
                    }
                    else
                    {
                        VerifyPinMatch();
                    }
                }
            }
        }

        /// <summary>
        /// Boxes fill from the left: with two characters typed, boxes 1 and 2 show a dot and boxes
        /// 3 and 4 are blank. The characters themselves are never shown.
        /// </summary>
        private void UpdatePinDisplay()
        {
            int typedLength = _pinNumberTyped.Length;
            for (int i = 0; i < _pinBoxes.Count; i++)
            {
                _pinBoxes[i].Text = i < typedLength ?  "●" : "";
            }
        }

        /// <summary>
        /// Removes only the last character; an empty PIN is left as it is.
        /// </summary>
        private void BackSpaceClicked()
        {
            if (_pinNumberTyped.Length > 0)
            {
                _pinNumberTyped = _pinNumberTyped.Substring(0, _pinNumberTyped.Length - 1);
                UpdatePinDisplay();
            }
        }

        /// <summary>
        /// Always builds and swaps in a new fragment. Passing false starts entry over without a
        /// PinNumber, so a retry after a mismatch asks for both entries again. The prompt flag and
        /// the password go along in both cases.
        /// </summary>
        private void ShowPinView(bool showConfirmPinView)
        {
            var fragment = new ChangePinFragment();
            Bundle bundle = new Bundle();

            if(showConfirmPinView)
            {
                bundle.PutBoolean("IsConfirmPin", true);
                bundle.PutString("PinNumber", _pinNumberTyped);
            }
            bundle.PutBoolean("IsFromPinPrompt", _isFromPinPrompt);
            bundle.PutString("passwordKey", _password);
            fragment.Arguments = bundle;

            ShowFragmentView(fragment, "SETTINGS");
        }
        
        /// <summary>
        /// An exact string comparison of the two entries. On a mismatch, the alert's dismiss
        /// handler restarts from entry mode.
        /// </summary>
        private void VerifyPinMatch()
        {
            if (_pinNumberTyped != _pinNumberToConfirm)
            {
                ShowAlertDialog("PIN doesn't match. Please try again.", (sender, args) => ShowPinView(false));
            }
            else
            {
                if (!string.IsNullOrEmpty(_password))
                {
                    ShowProgressDialog("Submitting...");
                    Authorize.UpdatePin(_pinNumberTyped, _password, SubmitCompleted, SubmitFailed);
                }
                else
                {
                    ShowEnterPasswordView();
                }
            }
        }

        /// <summary>
        /// Turns PIN use on and stores the current API username. After the alert is dismissed, it
        /// checks the shared preferences file for the push_token_sent key. The push prompt appears
        /// only when that key is absent; otherwise the landing page opens directly.
        /// </summary>
        private void SubmitCompleted(string response)
        {
            this.DalroLioApplication.UsePin = true;
            this.DalroLioApplication.Username = ApiRequest.Username;
            ShowAlertDialog("PIN setup is successful. You can change PIN options from the Settings screen.", (sender, args) =>
            {
                if (!DalroLioApplication.GetSharedPreferences("DalroLioPreferences", FileCreationMode.Private).Contains(Resources.GetString(Resource.String.push_token_sent)))
                    ShowPushNotificationsPrompt();
                else
                    ShowFragmentView(new LandingPageFragment(), "HOME");
            });
        }

        /// <summary>
        /// The API's message is shown unchanged, and dismissing it restarts PIN entry. Returning
        /// true is the value this failure callback hands back to Authorize.
        /// </summary>
        private bool SubmitFailed(System.Exception ex, string message)
        {
            ShowAlertDialog(message, (sender, args) => ShowPinView(false));
            return true;
        }

        /// <summary>
        /// Only the typed PIN is passed on. EnterPasswordFragment then collects the password and
        /// makes the UpdatePin call itself.
        /// </summary>
        private void ShowEnterPasswordView()
        {
            var fragment = new EnterPasswordFragment();
            Bundle bundle = new Bundle();
            bundle.PutString("PinNumber", _pinNumberTyped);
            fragment.Arguments = bundle;

            ShowFragmentView(fragment, "SETTINGS");
        }

        /// <summary>
        /// Notifications start off and are switched on only from RegisterForPush's completion
        /// callback. The first handler starts registration and opens the landing page without
        /// waiting for that callback. The second handler opens the landing page and leaves
        /// notifications off.
        /// </summary>
        private void ShowPushNotificationsPrompt()
        {
            this.DalroLioApplication.NotificationsEnabled = false;
            this.BaseActivity.ShowPrompt("\"DalroLio\" Would Like to Send You Push Notifications", "Notifications may include alerts, sounds and icon badges. These can be configured in Settings", (sender2, e2) =>
            {
                this.BaseActivity.RegisterForPush(() =>
                {
                    this.DalroLioApplication.NotificationsEnabled = true;
                });
                ShowFragmentView(new LandingPageFragment(), "HOME");
            }, (sender2, e2) =>
            {
                ShowFragmentView(new LandingPageFragment(), "HOME");
            }, "OK", "Don't Allow");
        }
    }
}
