/*
 * Collects a six-digit authentication code, typed on an on-screen keypad or taken from the
 * clipboard when the screen resumes, and submits it as soon as all six boxes are filled. Keypad
 * taps, backspace and the clipboard path all redraw through UpdatePinDisplay, which is also where
 * submission is triggered. The submitted code is kept on the application as PreviousCode, so the
 * same clipboard value is not sent again on the next resume. A successful MFA response saves the
 * token and loads access info through LoginHelper. The screen then either returns a result to its
 * caller or opens HomeActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer.Model.MFA;
using DalroLio.Core.ServiceAccessLayer.API;
using System;
using System.Collections.Generic;

namespace DalroLio.AndroidApp
{
    [Activity(Label = "Code Authentication", MainLauncher = false, Exported = false, Theme = "@style/DalroLioTheme.Login", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class CodeAuthenticationActivity : BaseActivity
    {
        /// <summary>
        /// Digits entered so far. Its length never exceeds the number of boxes, because the keypad
        /// appends only while it is shorter and the clipboard path accepts only an exact-length
        /// value.
        /// </summary>
        private string _pinNumberTyped = string.Empty;
        /// <summary>
        /// Filled by SetupButtonEvents during OnCreate, which runs before OnResume reads its Count
        /// for the clipboard check.
        /// </summary>
        private List<TextView> _pinBoxes;

        public const int ACTIVITY_CODE = 101;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.CodeAuthentication);
            SetupButtonEvents();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Checked on every resume, so a code copied in another app is picked up when the user
            // comes back here.
            AutoLoginWithCodeAuthenticator();
        }

        private void AutoLoginWithCodeAuthenticator()
        {
            // Get the Android Clipboard service.
            if (GetSystemService(Context.ClipboardService) is Android.Content.ClipboardManager clipboard)
            {
                if (clipboard.HasPrimaryClip)
                {
                    var item = clipboard.PrimaryClip.GetItemAt(0);
                    string clipboardContent = clipboard.Text;

                    // Example: with six boxes, 123456 is accepted unless it equals the last
                    // submitted code, while 12345, 1234567 and 12a456 are ignored.
                    if (clipboardContent != null &&
                        clipboardContent != DalroLioApplication.PreviousCode && // If the value on the clipboard has changed since the last attempt to auto login.
                        clipboardContent.Length == _pinBoxes.Count && // If the value on the clipboard is the correct length.
                        TextUtils.IsDigitsOnly(clipboardContent)) // If the value on the clipboard is numeric.
                    {
                        // Replace the _pinNumberTyped with the contents of the clipboard to auto-send the code.
                        _pinNumberTyped = clipboardContent;
                        UpdatePinDisplay();
                    }
                }
            }
        }

        private void SetupButtonEvents()
        {
            var code1 = FindViewById<TextView>(Resource.Id.Code1);
            var code2 = FindViewById<TextView>(Resource.Id.Code2);
            var code3 = FindViewById<TextView>(Resource.Id.Code3);
            var code4 = FindViewById<TextView>(Resource.Id.Code4);
            var code5 = FindViewById<TextView>(Resource.Id.Code5);
            var code6 = FindViewById<TextView>(Resource.Id.Code6);

            _pinBoxes = new List<TextView> { code1, code2, code3, code4, code5, code6 };

            var oneButton = FindViewById(Resource.Id.Number1);
            var twoButton = FindViewById(Resource.Id.Number2);
            var threeButton = FindViewById(Resource.Id.Number3);
            var fourButton = FindViewById(Resource.Id.Number4);
            var fiveButton = FindViewById(Resource.Id.Number5);
            var sixButton = FindViewById(Resource.Id.Number6);
            var sevenButton = FindViewById(Resource.Id.Number7);
            var eightButton = FindViewById(Resource.Id.Number8);
            var nineButton = FindViewById(Resource.Id.Number9);
            var zeroBuuton = FindViewById(Resource.Id.Number0);

            var deleteButton = FindViewById(Resource.Id.ButtonDelete);

            oneButton.Click += NumberButtonClick;
            // Each button's Tag holds a string resource that NumberButtonClick appends to the
            // typed text, so one handler serves all ten buttons.
            oneButton.Tag = GetString(Resource.String.KeypadPinNumberOne);

            twoButton.Click += NumberButtonClick;
            twoButton.Tag = GetString(Resource.String.KeypadPinNumberTwo);

            threeButton.Click += NumberButtonClick;
            threeButton.Tag = GetString(Resource.String.KeypadPinNumberThree);

            fourButton.Click += NumberButtonClick;
            fourButton.Tag = GetString(Resource.String.KeypadPinNumberFour);

            fiveButton.Click += NumberButtonClick;
            fiveButton.Tag = GetString(Resource.String.KeypadPinNumberFive);

            sixButton.Click += NumberButtonClick;
            sixButton.Tag = GetString(Resource.String.KeypadPinNumberSix);

            sevenButton.Click += NumberButtonClick;
            sevenButton.Tag = GetString(Resource.String.KeypadPinNumberSeven);

            eightButton.Click += NumberButtonClick;
            eightButton.Tag = GetString(Resource.String.KeypadPinNumberEight);

            nineButton.Click += NumberButtonClick;
            nineButton.Tag = GetString(Resource.String.KeypadPinNumberNine);

            zeroBuuton.Click += NumberButtonClick;
            zeroBuuton.Tag = GetString(Resource.String.KeypadPinNumberZero);

            // Backspace removes the last character and redraws; with nothing typed it does
            // nothing.
            deleteButton.Click += (sender, args) => BackSpaceClicked();
        }

        private void NumberButtonClick(object sender, EventArgs e)
        {
            if (sender is View number)
            {
                UpdateForNumberButton(number.Tag.ToString());
            }
        }

        private void UpdateForNumberButton(string number)
        {
            // Taps after the boxes are full are ignored until a digit is deleted, and this
            // includes after a rejected attempt, since the typed code is not cleared.
            if (_pinNumberTyped.Length < _pinBoxes.Count)
            {
                _pinNumberTyped += number;
                UpdatePinDisplay();
            }
        }

        public void SubmitOnPinCompleted()
        {
            ShowProgressDialog("Authenticating...");

            // Stored before the request, so even a rejected code is not auto-submitted again from
            // an unchanged clipboard.
            DalroLioApplication.PreviousCode = _pinNumberTyped;

            var authCode = new AuthOfflineCode
            {
                UserName = ApiRequest.Username,
                TimeBasedToken = _pinNumberTyped
            };

            // Failures go to BaseActivity.HandleException, which closes the spinner when it shows
            // its alert.
            Core.ServiceAccessLayer.API.MFA.MfaAuthOffline(authCode, OnAuthenticated, HandleException);
        }

        public void OnAuthenticated(MfaResponse response)
        {
            HideProgressDialog();
            // On success the MFA token is saved before LoginHelper, which is handed
            // NavigateToDalroLio, loads the access info; a false result leaves the typed code in
            // the boxes.
            if (response.Result)
            {
                ApiRequest.MfaToken = response.MfaToken;

                var loginHelper = new LoginHelper(this, NavigateToDalroLio);

                loginHelper.LoadDalroLioAccessInfo();
            }
            else
            {
                ShowAlertDialog("The authentication code you provided is invalid. Please try again.");
            }
        }

        private void UpdatePinDisplay()
        {
            var numberOfCharacters = _pinNumberTyped.Length;
            for (int i = 0; i < _pinBoxes.Count; i++)
            {
                // Box i shows the i-th typed digit and the remaining boxes are blanked; with 12
                // typed, the boxes read 1, 2 and four blanks.
                _pinBoxes[i].Text = i < numberOfCharacters ? _pinNumberTyped[i].ToString() : "";
            }

            if (_pinNumberTyped.Length == _pinBoxes.Count)
            {
                SubmitOnPinCompleted();
            }
        }

        private void BackSpaceClicked()
        {
            if (_pinNumberTyped.Length > 0)
            {
                _pinNumberTyped = _pinNumberTyped.Substring(0, _pinNumberTyped.Length - 1);
                UpdatePinDisplay();
            }
        }

        /* Called when the authentication process is completed. */
        private void NavigateToDalroLio()
        {
            // Disable and login if user comes back to login using PIN
            if (Intent != null && Intent.GetBooleanExtra("PasswordLogin", false))
            {
                // The caller receives Ok and this screen closes, returning control to it; without
                // the PasswordLogin extra, HomeActivity is started on top instead.
                SetResult(Result.Ok);
                Finish();
            }
            else
            {
                // Start the DalroLio home activity.
                var intent = new Intent(this, typeof(HomeActivity));
                StartActivity(intent);
            }
        }
    }
}
