/*
 * Runs username-and-password login. It checks both boxes, asks Authorize.GetEnvironment for the
 * server URL that belongs to the username, then hands the credentials to a LoginHelper, which
 * reports back through LoginCallback or LoginFailed. DalroLioApplication.UserRole is set from the
 * launching intent, and it decides whether a successful login goes home, offers PIN setup or
 * offers a PIN reset. The password is kept in a field so it is still there during the asynchronous
 * callbacks and can be passed to HomeActivity for PIN setup. When MfaDeclarationActivity or
 * CodeAuthenticationActivity returns Ok, OnActivityResult picks the flow up again.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Fragments;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.ServiceAccessLayer.API;

namespace DalroLio.AndroidApp
{
    /// <summary>
    /// SingleTop means an intent that arrives while this activity is already on top reuses it
    /// instead of stacking a second copy. Exported = false means only this app can launch it.
    /// </summary>
    [Activity(Label = "Login", MainLauncher = false, Theme = "@style/DalroLioTheme.Login", Exported = false, LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : BaseActivity
    {
        EditText _usernameTextbox;
        EditText _passwordTextbox;
        Button _loginButton;

        /// <summary>
        /// A new helper is made for each attempt in ExecuteLogin. OnActivityResult and the
        /// non-password branch of LoginFailed use whichever helper the latest attempt made.
        /// </summary>
        LoginHelper _loginHelper;

        /// <summary>
        /// Holds the submitted password while the environment lookup runs, so GetEnvironmentSuccess
        /// sends exactly what was typed at submit time.
        /// </summary>
        string _password;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.LoginLayout);
            // Clears the shared API token each time this screen is created, before any login
            // request is made from it.
            ApiRequest.Token = string.Empty;

            // The caller decides the role through the "userRole" extra; without it the role falls
            // back to None, and LoginCallback then offers PIN setup.
            if (Intent.Extras != null && Intent.Extras.ContainsKey("userRole"))
                DalroLioApplication.UserRole = (UserRoles)Intent.Extras.GetInt("userRole");
            else
                DalroLioApplication.UserRole = UserRoles.None;

            _usernameTextbox = FindViewById<EditText>(Resource.Id.loginUsernameTextbox);
            _passwordTextbox = FindViewById<EditText>(Resource.Id.loginPasswordTextbox);
            // Done on the keyboard submits the same way the LOGIN button does.
            _passwordTextbox.EditorAction += new System.EventHandler<TextView.EditorActionEventArgs>(PasswordTextbox_EditorAction);
            // The password box copies the username box's typeface, so both boxes render in the
            // same font.
            _passwordTextbox.Typeface = _usernameTextbox.Typeface;

            _loginButton = FindViewById<Button>(Resource.Id.loginPageLoginButton);
            _loginButton.Click += delegate
            {
                ExecuteLogin();
            };

            var whatIsDalroLioButton = FindViewById(Resource.Id.loginPageHelpText);
            whatIsDalroLioButton.Click += delegate
            {
                ShowWhatIsDalroLioDialog();
            };

            var forgotPasswordButton = FindViewById(Resource.Id.forgotPassword);
            forgotPasswordButton.Click += delegate
            {
                ShowForgotPasswordDialog();
            };

            var rootView = FindViewById<Android.Views.View>(Resource.Id.loginRootView);
            EventHelper.SetupTouchListener(rootView, this);

            // A Main user reaching this screen from the PIN screen keeps the stored username,
            // locked, so the password login cannot switch to another account.
            if (DalroLioApplication.UserRole == UserRoles.Main && !string.IsNullOrEmpty(DalroLioApplication.Username))
            {
                _usernameTextbox.Text = DalroLioApplication.Username;
                _usernameTextbox.Enabled = false;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            _passwordTextbox.Text = string.Empty;
            // Opens the keyboard on the first box that still needs input. When the username is
            // already filled, for example locked in for a Main user, focus goes to the password
            // box.
            ShowKeyboard(string.IsNullOrEmpty(_usernameTextbox.Text) ? _usernameTextbox : _passwordTextbox);
            SendGAScreenHit(Title);
            SendAppCenterScreenHit(Title);
        }

        private void PasswordTextbox_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Done action submits. Any other IME action is ignored here.
            if (e.ActionId.Equals(Android.Views.InputMethods.ImeAction.Done))
            {
                ExecuteLogin();
            }
        }

        private void ExecuteLogin()
        {
            // The password is captured here, for the LOGIN button and the keyboard's Done key alike,
            // because OnResume clears the box, while ShowHomeView still needs it for the PIN setup extra.
            _password = _passwordTextbox.Text;

            // The username is checked before the password, so with both boxes empty only the
            // username message appears.
            if (string.IsNullOrEmpty(_usernameTextbox.Text))
            {
                ShowToastMessage("Username is required", _usernameTextbox);
                _usernameTextbox.RequestFocus();
                return;
            }

            if (string.IsNullOrEmpty(_passwordTextbox.Text))
            {
                ShowToastMessage("Password is required", _passwordTextbox);
                _passwordTextbox.RequestFocus();
                return;
            }

            ShowProgressDialog("Logging in...");

            // BaseUrl stays empty until GetEnvironmentSuccess sets it from the lookup for this
            // username.
            ApiRequest.BaseUrl = null;
            _loginHelper = new LoginHelper(this, LoginCallback, LoginFailed);
            // The environment is looked up by username alone. A failure goes straight to
            // LoginFailed, and a success continues in GetEnvironmentSuccess with the URL.
            Authorize.GetEnvironment(_usernameTextbox.Text, GetEnvironmentSuccess, LoginFailed);
        }

        private void GetEnvironmentSuccess(string url)
        {
            ApiRequest.BaseUrl = url;
            // Sends the password captured in ExecuteLogin rather than reading the box again, but
            // reads the username from its box.
            _loginHelper.LoginWithPassword(_usernameTextbox.Text, _password);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only Ok results continue the login. Any other result leaves the user on this screen.
            if (resultCode == Result.Ok)
            {
                // An accepted MFA declaration resumes the login by registering the device through
                // the current helper.
                if (requestCode == MfaDeclarationActivity.ACTIVITY_CODE)
                {
                    _loginHelper.RegisterDevice();
                }

                // A passed code authentication is handled like any other successful login.
                if (requestCode == CodeAuthenticationActivity.ACTIVITY_CODE)
                {
                    LoginCallback();
                }
            }
        }

        private void ShowHomeView(bool setupPin)
        {
            var intent = new Intent(this, typeof(HomeActivity));

            if (setupPin)
            {
                // Choosing to set a PIN makes the user Main, the role LoginPinActivity also sets,
                // so later logins take the PIN path.
                DalroLioApplication.UserRole = UserRoles.Main;

                intent.PutExtra("SetupPin", true);
                intent.PutExtra("passwordKey", _password);
            }

            // Passes on any push payload this screen was launched with, so HomeActivity receives
            // it.
            if (Intent.Extras != null)
            {
                intent.PutExtra("pushBundle", Intent.Extras.GetBundle("pushBundle"));
            }

            StartActivity(intent);
        }

        private void ShowForgotPasswordDialog()
        {
            var transaction = FragmentManager.BeginTransaction();
            var forgotPasswordDialog = new ForgotPasswordFragment();

            forgotPasswordDialog.Show(transaction, "forgot_password");
        }

        private void SetupPinHandler(object sender, DialogClickEventArgs dialogClickEventArgs)
        {
            ShowHomeView(true);
        }

        private void LoginCallback()
        {
            HideProgressDialog();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            // The role picks the next step: None is offered a new PIN, Main is offered a PIN
            // reset, and Employee goes straight home. Any other value does nothing.
            switch (DalroLioApplication.UserRole)
            {
                case UserRoles.None:
                    ShowSetUpPinPrompt();
                    break;
                case UserRoles.Main:
                    ShowResetPinPrompt();
                    break;
                case UserRoles.Employee:
                    ShowHomeView(false);
                    break;
            }
        }

        /// <summary>
        /// Returns true when it handles the error itself. A message containing "assword" matches
        /// both "Password" and "password"; it gets an alert whose button reopens the keyboard on
        /// the password box with its text selected for retyping. Every other error goes to
        /// LoginHelper.LoginFailed.
        /// </summary>
        public bool LoginFailed(System.Exception ex, string message)
        {
            if (message.Contains("assword"))
            {
                ShowAlertDialog(message, delegate
                {
                    if (message.Contains("assword"))
                    {
                        ShowKeyboard(_passwordTextbox);
                        _passwordTextbox.SelectAll();
                    }
                });
                return true;
            }
            else
            {
                return _loginHelper.LoginFailed(ex, message);
            }
        }

        private void ShowSetUpPinPrompt()
        {
            // Cancel does nothing, so the user stays on this screen after a successful login.
            ShowPrompt("Set up PIN", "Log in is faster and easier with a PIN", SetupPinHandler, delegate { }, "Set PIN now", "Cancel");
        }

        private void ShowResetPinPrompt()
        {
            // Declining the reset still goes home, without the PIN setup extras. Accepting goes
            // home with them.
            ShowPrompt("Reset PIN", "Would you like to reset your PIN now?", SetupPinHandler, delegate { ShowHomeView(false); }, "RESET PIN", "DON'T RESET");
        }
    }
}
