/*
 * Runs PIN and fingerprint login for a user whose username is already stored in
 * DalroLioApplication.Username. Digits collect in _pinNumberTyped and show as dots in four boxes,
 * and the fourth digit submits on its own. Both paths go through Login, which clears the base URL
 * and looks up the user's environment by username. It then passes the URL to LoginWithPin or
 * LoginWithTouchId, which call the matching LoginHelper method; on success the helper runs
 * NavigateToDalroLio to open HomeActivity. The ATM and forgot-PIN buttons open LoginActivity with
 * a userRole extra (Employee or Main), and help shows a dialog. A toolbar that starts hidden is
 * revealed from the menu button.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using DalroLio.AndroidApp.Fragments;
using DalroLio.AndroidApp.Helper;
using DalroLio.AndroidApp.Helper.Fingerprint;
using DalroLio.AndroidApp.Helper.Fingerprint.UI;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.ServiceAccessLayer.API;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DalroLio.AndroidApp
{
    [Activity(Label = "Login With Pin", MainLauncher = false, Theme = "@style/DalroLioTheme.Login", Exported = false, LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginPinActivity : BaseActivity
    {
        /// <summary>
        /// Holds the digits typed so far, 0 to 4 characters. It is cleared on every resume, so
        /// returning to the screen always starts with an empty PIN.
        /// </summary>
        string _pinNumberTyped = string.Empty;
        /// <summary>
        /// The four dot boxes in display order. UpdatePinDisplay fills the first N of them, where N
        /// is the number of digits typed.
        /// </summary>
        List<TextView> _pinBoxes;

        /// <summary>
        /// Made again for each attempt in Login. OnActivityResult uses the helper from the attempt
        /// that led to the MFA screen.
        /// </summary>
        LoginHelper _loginHelper;

        Toolbar _menuActionToolbar;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.LoginPinLayout);
            // Clears the shared API token each time the screen is created, before any PIN or
            // fingerprint login starts.
            ApiRequest.Token = string.Empty;

            // The login UI is shown and the loading overlay hidden from the start.
            FindViewById(Resource.Id.loginRootView).Visibility = ViewStates.Visible;

            FindViewById(Resource.Id.loadingContainerRootView).Visibility = ViewStates.Gone;

            // Setup toolbar for the action menu
            _menuActionToolbar = FindViewById<Toolbar>(Resource.Id.menu_action_toolbar);
            _menuActionToolbar.Visibility = ViewStates.Visible;
            // Attaching the layout to the toolbar object
            SetSupportActionBar(_menuActionToolbar);
            // Setting the close icon
            _menuActionToolbar.NavigationIcon = ContextCompat.GetDrawable(this, Resource.Drawable.icon_close);
            _menuActionToolbar.NavigationClick += delegate
            {
                DismissToolbar();
            };

            // The action bar starts hidden and without a title. The first press of the menu button
            // shows it, and later presses slide it instead.
            SupportActionBar.Title = null;
            SupportActionBar.Hide();

            SetupButtonEvents();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Forwards permission results to the shared fingerprint helper after the base
            // handling.
            FingerprintHelper.GetInstance().OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnStop()
        {
            base.OnStop();
            try
            {
                // Dismisses any open fingerprint dialog when the screen stops. Any exception from
                // the lookup or the dismissal is swallowed.
                if (SupportFragmentManager.FindFragmentByTag(FingerprintDialogFragment.TAG) is FingerprintDialogFragment fragment)
                    fragment.Dismiss();
            }
            catch
            {
                // ignored
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Reaching the PIN screen implies a PIN already exists, so the role is Main;
            // LoginActivity then shows the reset prompt, not setup.
            DalroLioApplication.UserRole = UserRoles.Main;

            // Any partly typed PIN is discarded whenever the screen resumes.
            ClearPin();
            SendGAScreenHit(Title);
            SendAppCenterScreenHit(Title);
        }

        protected override void OnResumeFragments()
        {
            // With fingerprint enabled, the dialog is offered every time fragments resume. A
            // recognised finger submits through SubmitOnTouchIdRecognized.
            if (DalroLioApplication.UseFingerprint)
            {
                FingerprintHelper.GetInstance().ShowAuthenticateFingerDialog(this, SubmitOnTouchIdRecognized);
            }

            base.OnResumeFragments();
        }

        /// <summary>
        /// Animates the Y offset to Height minus the current offset, so each call flips between two
        /// positions. For example, with a height of 56, an offset of 0 goes to 56 and 56 goes back
        /// to 0.
        /// </summary>
        private void ToggleToolbarVisibility()
        {
            // Toggle Toolbar visibility
            _menuActionToolbar?.Animate()
                .TranslationY(_menuActionToolbar.Height - _menuActionToolbar.TranslationY)
                .SetInterpolator(new AccelerateInterpolator(2f));
        }

        void DismissToolbar()
        {
            // Acts only while the toolbar sits at offset 0, so repeated calls move it away once
            // and never bring it back.
            if (_menuActionToolbar != null && _menuActionToolbar.TranslationY == 0)
            {
                ToggleToolbarVisibility();
            }
        }

        private void SetupButtonEvents()
        {
            var pin1 = FindViewById<TextView>(Resource.Id.pin_code_1);
            var pin2 = FindViewById<TextView>(Resource.Id.pin_code_2);
            var pin3 = FindViewById<TextView>(Resource.Id.pin_code_3);
            var pin4 = FindViewById<TextView>(Resource.Id.pin_code_4);
            // The order of this list matches the display order UpdatePinDisplay relies on.
            _pinBoxes = new List<TextView> { pin1, pin2, pin3, pin4 };

            var numberButtonOne = FindViewById(Resource.Id.number_button_one);
            var numberButtonTwo = FindViewById(Resource.Id.number_button_two);
            var numberButtonThree = FindViewById(Resource.Id.number_button_three);
            var numberButtonFour = FindViewById(Resource.Id.number_button_four);
            var numberButtonFive = FindViewById(Resource.Id.number_button_five);
            var numberButtonSix = FindViewById(Resource.Id.number_button_six);
            var numberButtonSeven = FindViewById(Resource.Id.number_button_seven);
            var numberButtonEight = FindViewById(Resource.Id.number_button_eight);
            var numberButtonNine = FindViewById(Resource.Id.number_button_nine);
            var numberButtonZero = FindViewById(Resource.Id.number_button_zero);

            var deleteButton = FindViewById(Resource.Id.backspace_button);

            var menuButton = FindViewById(Resource.Id.menu_button);
            menuButton.Visibility = ViewStates.Visible;

            // All ten digit buttons share NumberButtonClick. Each carries its digit as its Tag
            // string, and the handler reads that Tag back.
            numberButtonOne.Click += NumberButtonClick;
            numberButtonOne.Tag = GetString(Resource.String.textOne);

            numberButtonTwo.Click += NumberButtonClick;
            numberButtonTwo.Tag = GetString(Resource.String.textTwo);

            numberButtonThree.Click += NumberButtonClick;
            numberButtonThree.Tag = GetString(Resource.String.textThree);

            numberButtonFour.Click += NumberButtonClick;
            numberButtonFour.Tag = GetString(Resource.String.textFour);

            numberButtonFive.Click += NumberButtonClick;
            numberButtonFive.Tag = GetString(Resource.String.textFive);

            numberButtonSix.Click += NumberButtonClick;
            numberButtonSix.Tag = GetString(Resource.String.textSix);

            numberButtonSeven.Click += NumberButtonClick;
            numberButtonSeven.Tag = GetString(Resource.String.textSeven);

            numberButtonEight.Click += NumberButtonClick;
            numberButtonEight.Tag = GetString(Resource.String.textEight);

            numberButtonNine.Click += NumberButtonClick;
            numberButtonNine.Tag = GetString(Resource.String.textNine);

            numberButtonZero.Click += NumberButtonClick;
            numberButtonZero.Tag = GetString(Resource.String.textZero);

            // These three buttons share ActionButtonClicked, which tells them apart by view Id.
            FindViewById(Resource.Id.atmPageButton).Click += ActionButtonClicked;
            FindViewById(Resource.Id.helpTextView).Click += ActionButtonClicked;
            FindViewById(Resource.Id.forgotPinPageButton).Click += ActionButtonClicked;

            menuButton.Click += delegate
            {
                // The first press shows the hidden action bar. After that, presses toggle the
                // toolbar's slide offset.
                if (!SupportActionBar.IsShowing)
                {
                    SupportActionBar.Show();
                }
                else
                {
                    ToggleToolbarVisibility();
                }
            };

            deleteButton.Click += delegate
            {
                BackSpaceClicked();
            };
        }
        private void ActionButtonClicked(object sender, System.EventArgs e)
        {
            Android.Views.View v = sender as Android.Views.View;
            // A sender that is not a View is ignored.
            if (v == null)
            {
                return;
            }
            Bundle bundle = new Bundle();
            switch (v.Id)
            {
                case Resource.Id.atmPageButton:
                    // The ATM button opens password login as Employee, so after login the user goes
                    // straight home.
                    bundle.PutInt("userRole", (int)UserRoles.Employee);
                    GoToMainLogin(bundle);
                    break;
                case Resource.Id.helpTextView:
                    // Help does not navigate. DismissToolbar still runs after the switch for all
                    // three buttons.
                    ShowWhatIsDalroLioDialog();
                    break;
                case Resource.Id.forgotPinPageButton:
                    // Forgot PIN opens password login as Main, so the stored username is locked in
                    // and after login the user is offered a PIN reset.
                    bundle.PutInt("userRole", (int)UserRoles.Main);
                    GoToMainLogin(bundle);
                    break;
            }

            DismissToolbar();
        }
        #region Key events
        private void NumberButtonClick(object sender, System.EventArgs e)
        {
            DismissToolbar();

            var senderButton = sender as Android.Views.View;
            // Appends the tapped button's Tag, the digit string set in SetupButtonEvents.
            if (senderButton != null)
                UpdateForNumberButton(senderButton.Tag.ToString());
        }

        private void UpdateForNumberButton(string number)
        {
            // Taps after four digits are ignored. Example: with "12" typed, tapping 3 gives "123"
            // and three dots; tapping 4 gives "1234", four dots, and an immediate submit.
            if (_pinNumberTyped.Length < 4)
            {
                _pinNumberTyped = _pinNumberTyped + number;
                UpdatePinDisplay();

                if (_pinNumberTyped.Length == 4)
                {
                    SubmitOnPinCompleted();
                }
            }
        }
        private void SubmitOnPinCompleted()
        {
            // Starts the shared Login flow with LoginWithPin as the handler that receives the
            // environment URL.
            Login(LoginWithPin);
        }

        private void SubmitOnTouchIdRecognized()
        {
            Login(LoginWithTouchId);
        }

        private void Login(System.Action<string> handler)
        {
            // A new helper is made for each attempt, and its success path runs NavigateToDalroLio.
            // Environment lookup failures go to the helper's own LoginFailed.
            _loginHelper = new LoginHelper(this, NavigateToDalroLio, null);

            ShowProgressDialog("Logging in...");
            ApiRequest.BaseUrl = null;

            var username = GetUsernameWithCheck();
            // With no stored username the environment lookup never starts, because
            // GetUsernameWithCheck has already reported the error.
            if (username != string.Empty)
                Authorize.GetEnvironment(username, handler, _loginHelper.LoginFailed);
        }

        private void LoginWithPin(string url)
        {
            ApiRequest.BaseUrl = url;
            // The username is read and checked again after the asynchronous lookup, before the
            // credentials are sent.
            var username = GetUsernameWithCheck();
            if (username != string.Empty)
            {
                // Sends the four typed digits. The PIN is not cleared here; only the next resume
                // or backspace clears it.
                _loginHelper.LoginWithPin(username, _pinNumberTyped);
            }
        }

        private void LoginWithTouchId(string url)
        {
            ApiRequest.BaseUrl = url;
            var username = GetUsernameWithCheck();
            if (username != string.Empty)
            {
                // Authenticates with the stored TouchIdToken instead of a typed PIN.
                _loginHelper.LoginWithTouchId(username, DalroLioApplication.TouchIdToken);
            }
        }

        private string GetUsernameWithCheck()
        {
            var username = DalroLioApplication.Username;
            // The comparison is with string.Empty, so only an empty string is rejected here.
            if (username == string.Empty)
            {
                HandleException(null, "No username matches with the PIN.");
                return string.Empty;
            }
            return username;
        }

        private void ClearPin()
        {
            _pinNumberTyped = string.Empty;
            UpdatePinDisplay();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only an accepted MFA declaration continues, by registering the device through the
            // current attempt's helper.
            if (resultCode == Result.Ok && requestCode == MfaDeclarationActivity.ACTIVITY_CODE)
            {
                _loginHelper.RegisterDevice();
            }
        }

        private void UpdatePinDisplay()
        {
            var numberOfPinEntered = _pinNumberTyped.Length;

            for (var i = 0; i < _pinBoxes.Count; i++)
            {
                // Example: with "12" typed, boxes 0 and 1 show a dot and boxes 2 and 3 are blank.
                _pinBoxes[i].Text = i < numberOfPinEntered ? "●" : string.Empty;
            }
        }

        private void BackSpaceClicked()
        {
            DismissToolbar();

            // Backspace on an empty PIN does nothing. Otherwise it drops the last digit, so "123"
            // becomes "12".
            if (_pinNumberTyped.Length > 0)
            {
                _pinNumberTyped = _pinNumberTyped.Substring(0, _pinNumberTyped.Length - 1);
                UpdatePinDisplay();
            }
        }
        #endregion
        /// <summary>
        /// Starts LoginActivity with the given extras, such as userRole. This activity is not
        /// finished.
        /// </summary>
        private void GoToMainLogin(Bundle extras = null)
        {
            Intent intent = new Intent(this, typeof(LoginActivity));
            intent.PutExtras(extras);
            StartActivity(intent);
        }

        private void gotoSettings(string message, System.EventHandler<DialogClickEventArgs> onPositiveButtonClicked = null)
        {
            // Cancel only dismisses the alert. The settings button runs whatever handler is passed
            // in, if any.
            var alert = new AlertDialog.Builder(this)
                .SetMessage(message)
                .SetNegativeButton(Resource.String.alert_cancel_button,
                    (sender, args) => { (sender as AlertDialog).Dismiss(); })
                .SetPositiveButton(Resource.String.alert_settings_button, onPositiveButtonClicked)
                .Create();
            alert.Show();
        }

        /// <summary>
        /// The helper's success callback. It opens HomeActivity and passes on any push payload from
        /// this screen's launch intent.
        /// </summary>
        private void NavigateToDalroLio()
        {
            var intent = new Intent(this, typeof(HomeActivity));

            if (Intent.Extras != null)
            {
                intent.PutExtra("pushBundle", Intent.Extras.GetBundle("pushBundle"));
            }

            StartActivity(intent);
        }
    }
}
