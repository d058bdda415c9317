/*
 * Each test drives the app through _phone by tapping, typing and pressing keys, then checks the
 * screen text dump, the current activity and the server's State. To make the server refuse or
 * advise, a test changes that state in the middle of the run, for example by swapping a user's
 * registered device id or raising the latest version. Screen text marks dialogs with "-- dialog"
 * and switch states with "[x]" or "[ ]", which the assertions match on.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DalroLio.Server;
using DalroLio.Tests.Api;
using Xunit;

namespace DalroLio.Tests.Device
{
    /// <summary>
    /// Signing in (PIN, fingerprint, two-factor), help, the first PIN, the version advisory, approving a
    /// web login and the account settings, as a user does them on the device against the server replacement.
    /// </summary>
    public class AccountOnDeviceTests : DeviceTest
    {
        /// <summary>mere's authenticator code now (offset by a number: a wrong one).</summary>
        private string Code(int offset = 0) =>
            ((int.Parse(Totp.Code(_server.State.User("mere").TotpSecret, DateTimeOffset.UtcNow)) + offset) % 1000000).ToString("000000");

        [Fact]
        public void Help_OnTheLoginScreen_OpensAndCloses()
        {
            AcceptTerms();
            _phone.Tap("loginPageHelpText");
            Assert.Contains("exit_button \"Close\"", _phone.Screen());
            Assert.Contains("\"DalroLio is an HR and payroll self-service app", _phone.Screen());

            _phone.Tap("exit_button");
            // Once the help is closed, no dialog marker is left in the screen text.
            Assert.DoesNotContain("-- dialog", _phone.Screen());
        }

        [Fact]
        public void ForgotPassword_OpensAndCloses()
        {
            AcceptTerms();
            _phone.Tap("forgotPassword");
            Assert.Contains("close_button \"Close\"", _phone.Screen());
            Assert.Contains("\"Please ask your Payroll Administrator to reset your password.\"", _phone.Screen());

            _phone.Tap("close_button");
            Assert.DoesNotContain("-- dialog", _phone.Screen());
            Assert.Equal("LoginActivity", _phone.Activity);
        }

        [Fact]
        public void PinLogin_AfterTheFirstPin_ReachesHome_AndAWrongPinIsRefused()
        {
            // hana's two-factor goes through this device's registration, with a progress dialog on the PIN screen.
            SignIn("hana");
            // After a restart a signed-in user is asked for a PIN, not a password.
            Restart();
            Assert.Equal("LoginPinActivity", _phone.Activity);

            Keys("9999");
            Assert.Contains("Incorrect PIN. Please try again.", _phone.Screen());
            _phone.Press("OK");
            // Four backspaces clear the four digits of the wrong PIN before the right one is
            // entered.
            for (var i = 0; i < 4; i++) _phone.Tap("backspace_button");
            Keys("4567");
            Assert.Equal("HomeActivity", _phone.Activity);
            _phone.Tap("menuIcon");
            Assert.Contains("drawer_menu_list", _phone.Screen());
        }

        [Fact]
        public void PinLogin_WhenTheServerRefusesThisDevice_SaysSoAndStaysOnThePinScreen()
        {
            SignIn("hana");
            Restart();
            // With a different device id registered on the server, this device's PIN login is
            // refused.
            _server.State.User("hana").Device.DeviceId = "another-device";

            Keys("4567");
            Assert.Contains("Failed to approve login request.", _phone.Screen());
            Assert.Equal("LoginPinActivity", _phone.Activity);
        }

        [Fact]
        public void ForgotPin_PasswordLoginOffersAPinReset()
        {
            SignIn("alice");
            Open("LOG OUT");
            _phone.Tap("forgotPinPageButton");
            // The username is carried over from the signed-out session and cannot be edited.
            Assert.Contains("loginUsernameTextbox \"alice\" (disabled)", _phone.Screen());

            _phone.Type("loginPasswordTextbox", ApiServer.Password);
            _phone.Tap("loginPageLoginButton");
            Assert.Contains("-- dialog: Reset PIN --", _phone.Screen());
        }

        [Fact]
        public void PinLogin_WithNoStoredUsername_SaysNoUsernameMatches()
        {
            // The running phone is disposed, then a preferences file is written under _data that
            // turns on PIN use and marks the first launch as done but stores no username, and a
            // new phone is booted.
            _phone.Dispose();
            Directory.CreateDirectory(Path.Combine(_data, "shared_prefs"));
            new XElement("map", new XElement("boolean", new XAttribute("name", "IsFirstLaunch"), new XAttribute("value", "false")),
                new XElement("boolean", new XAttribute("name", "UsePin"), new XAttribute("value", "true")))
                .Save(Path.Combine(_data, "shared_prefs", "DalroLioPreferences.xml"));
            _phone = Boot();

            Keys("1234");
            Assert.Contains("No username matches with the PIN.", _phone.Screen());
            Assert.Equal("LoginPinActivity", _phone.Activity);
        }

        [Fact]
        public void FingerprintLogin_OnceTurnedOn_ReachesHome()
        {
            SignIn("alice");
            Open("SETTINGS");
            _phone.Tap("settingsTouchId_switch");
            // Once fingerprint login is on, a restart opens the fingerprint dialog instead of the
            // PIN pad.
            Restart();
            Assert.Contains("-- dialog: Fingerprint Authentication --", _phone.Screen());

            _phone.Fingerprint(true);
            Assert.Equal("HomeActivity", _phone.Activity);
        }

        [Fact]
        public void AuthenticatorCode_WrongOneRefused_RightOnePassesTwoFactor()
        {
            PasswordLogin("mere");
            Assert.Equal("CodeAuthenticationActivity", _phone.Activity);

            // The code is one more than the current one (wrapping 999999 to 000000), so it is
            // wrong; six deletes then clear its six digits.
            Keys(Code(1));
            Assert.Contains("The authentication code you provided is invalid. Please try again.", _phone.Screen());
            _phone.Press("OK");
            for (var i = 0; i < 6; i++) _phone.Tap("ButtonDelete");
            Keys(Code());

            // A correct code returns to the login screen and offers PIN setup.
            Assert.Equal("LoginActivity", _phone.Activity);
            Assert.Contains("-- dialog: Set up PIN --", _phone.Screen());
        }

        [Fact]
        public void Declaration_Accepted_RegistersThisDevice()
        {
            PasswordLogin("hana");
            Assert.Contains("mfaDredeclarationPage_2Text \"Two-factor authentication\"", _phone.Screen());
            Assert.Contains("tv_mfa_dredeclaration_4 \"Only one device can be registered at one time.\"", _phone.Screen());

            // Accepting the declaration and confirming registers this device for hana on the
            // server.
            _phone.Tap("mfaDredeclarationAccept");
            _phone.Press("OK");

            Assert.Contains("-- dialog: Set up PIN --", _phone.Screen());
            Assert.NotNull(_server.State.User("hana").Device);
        }

        [Fact]
        public void FirstPin_MismatchStartsAgain_ThenTheServerHasTheNewPin()
        {
            PasswordLogin("alice");
            _phone.Press("Set PIN now");
            // Both PIN entries are typed in one run: 2468 and then 2460, which do not match, so
            // setup starts again.
            Keys("24682460");
            Assert.Contains("PIN doesn't match. Please try again.", _phone.Screen());
            _phone.Press("OK");

            Keys("24682468");
            Assert.Contains("PIN setup is successful.", _phone.Screen());
            Assert.Equal("2468", _server.State.User("alice").Pin);
            Restart();
            Assert.Equal("LoginPinActivity", _phone.Activity);
        }

        [Fact]
        public void NewerVersionOnTheServer_HomeAdvisesAnUpdate()
        {
            SignIn("alice");
            // Reads versionName from the manifest in the test output and raises its last part by
            // one, so "1.4.7" becomes "1.4.8" and the server's version is always newer.
            var current = (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root
                .Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android"));
            var parts = current.Split('.');
            parts[parts.Length - 1] = (int.Parse(parts[parts.Length - 1]) + 1).ToString();
            _server.State.LatestVersion = string.Join(".", parts);
            Restart();
            Keys("1234");

            Assert.Contains("-- dialog: New Version Available --", _phone.Screen());
            _phone.Press("Open Play Store");
            // The store button opens the app's market link.
            Assert.Contains("market://details?id=com.selvavan.dalrolio", _phone.Screen());
        }

        [Fact]
        public void LoginRequestNotification_Approved_ApprovesTheWebLogin()
        {
            SignIn("hana");
            Open("NOTIFICATIONS");
            _phone.Tap("A login to Employee Self Service is waiting for your approval.");
            Assert.Contains("Browser: Chrome on macOS", _phone.Screen());

            // A refusal from the server is shown, and the request stays to approve again.
            var deviceId = _server.State.User("hana").Device.DeviceId;
            _server.State.User("hana").Device.DeviceId = "another-device";
            _phone.Press("APPROVE");
            Assert.Contains("Failed to approve login request.", _phone.Screen());
            _phone.Press("OK");
            _server.State.User("hana").Device.DeviceId = deviceId;
            // The request is still listed after the refusal, so it can be opened and approved
            // again.
            _phone.Tap("A login to Employee Self Service is waiting for your approval.");

            _phone.Press("APPROVE");
            // An approved request leaves the notifications list.
            Assert.Contains("listView (0 items)", _phone.Screen());
            Assert.Equal("Approved", _server.State.LoginRequests.Single(r => r.Username == "hana").Status);
        }

        [Fact]
        public void LoginRequestPush_ApprovedFromTheNotification_ApprovesTheWebLogin()
        {
            SignIn("hana");
            Open("SETTINGS");
            // Notifications are turned on first, so the push is shown with its APPROVE action.
            _phone.Tap("notification_switch");
            _phone.Push(new System.Collections.Generic.Dictionary<string, string>
            {
                ["targetUsername"] = "hana", ["type"] = "TwoFactorAuthenticationRequest", ["title"] = "Login request", ["id"] = "9",
                ["message"] = "A login is waiting for your approval.", ["data"] = "{\"OTP\":\"731052\",\"Browser\":\"Chrome on macOS\"}"
            });
            Assert.Contains("[APPROVE]", _phone.Screen());

            _phone.OpenNotification("APPROVE");
            // Acting on the notification removes it and approves the request on the server.
            Assert.DoesNotContain("notification:", _phone.Screen());
            Assert.Equal("Approved", _server.State.LoginRequests.Single(r => r.Username == "hana").Status);
        }

        [Fact]
        public void Notifications_OnThenOff_RegistersAndDeletesThePushDevice()
        {
            SignIn("alice");
            Open("SETTINGS");
            _phone.Tap("notification_switch");
            Assert.Contains("notification_switch \"Notifications\" [x]", _phone.Screen());
            // Turning the switch on registers a push device for alice on the server, and turning
            // it off deletes it.
            Assert.Contains(_server.State.PushDevices, d => d.Username == "alice");

            _phone.Tap("notification_switch");
            Assert.DoesNotContain(_server.State.PushDevices, d => d.Username == "alice");
        }

        [Fact]
        public void Fingerprint_OnThenOff_SetsAndClearsTheServersToken()
        {
            SignIn("alice");
            Open("SETTINGS");
            _phone.Tap("settingsTouchId_switch");
            var token = _server.State.User("alice").TouchIdToken;
            Assert.NotNull(token);

            // Opening settings again shows the switch on without asking the server again.
            Open("HOME");
            Open("SETTINGS");
            Assert.Contains("settingsTouchId_switch \"Fingerprint login\" [x]", _phone.Screen());
            Assert.Equal(token, _server.State.User("alice").TouchIdToken);

            _phone.Tap("settingsTouchId_switch");
            Assert.Contains("settingsTouchId_switch \"Fingerprint login\" [ ]", _phone.Screen());
            // Turning the switch off clears the token on the server.
            Assert.Null(_server.State.User("alice").TouchIdToken);
        }

        [Fact]
        public void ChangePin_WrongPasswordRefused_RightOneSavesThePin()
        {
            SignIn("alice");
            Open("SETTINGS");
            _phone.Tap("settingsChangePin");
            // The new PIN 9753 is typed twice in one run, then the password is asked for before
            // anything is saved.
            Keys("97539753");
            _phone.Type("passwordTextbox", "wrong");
            _phone.Tap("submitButton");
            Assert.Contains("Incorrect password.", _phone.Screen());
            _phone.Press("OK");

            _phone.Type("passwordTextbox", ApiServer.Password);
            _phone.Tap("submitButton");
            Assert.Contains("You have successfully saved the PIN.", _phone.Screen());
            Assert.Equal("9753", _server.State.User("alice").Pin);
        }

        [Fact]
        public void ChangePassword_WrongOldPasswordRefused_RightOneChangesIt()
        {
            SignIn("alice");
            Open("SETTINGS");
            _phone.Tap("settingsChangePassword");
            _phone.Type("existingPasswordTextbox", "nope");
            _phone.Type("newPasswordTextbox", "NewPassw0rd1");
            _phone.Type("confirmPasswordTextbox", "NewPassw0rd1");
            _phone.Tap("submitButton");
            Assert.Contains("Your current password is incorrect.", _phone.Screen());
            _phone.Press("OK");

            // Only the existing password is typed again; the new and confirm fields keep what was
            // typed before.
            _phone.Type("existingPasswordTextbox", ApiServer.Password);
            _phone.Tap("submitButton");
            Assert.Contains("Your password has been changed.", _phone.Screen());
            Assert.Equal("NewPassw0rd1", _server.State.User("alice").Password);
        }

        [Fact]
        public void ManageDevices_Deregister_RemovesTheDeviceAndLogsOut()
        {
            SignIn("hana");
            Open("SETTINGS");
            _phone.Tap("settingsManageDevices");
            Assert.Contains("manageDeviceButton \"Deregister this device\"", _phone.Screen());

            _phone.Tap("manageDeviceButton");
            // Confirming deregistration logs out to the PIN screen and removes hana's device on
            // the server.
            _phone.Press("OK");
            Assert.Equal("LoginPinActivity", _phone.Activity);
            Assert.DoesNotContain("-- dialog", _phone.Screen());
            Assert.Null(_server.State.User("hana").Device);
        }

        [Fact]
        public void ManageDevices_RegisterThisDevice_ThenItsButtonOnlyDeregisters()
        {
            SignIn("mere");
            Open("SETTINGS");
            _phone.Tap("settingsManageDevices");
            // mere starts with no device, so the button registers this one and then turns into a
            // deregister button.
            _phone.Tap("manageDeviceButton");
            _phone.Press("OK");
            Assert.Contains("manageDeviceButton \"Deregister this device\"", _phone.Screen());
            Assert.NotNull(_server.State.User("mere").Device);

            _phone.Tap("manageDeviceButton");
            Assert.Contains("-- dialog: Deregister Device --", _phone.Screen());
            // The deregister dialog does not offer turning on two-factor.
            Assert.DoesNotContain("Enable Two-Factor Authentication", _phone.Screen());
        }

        [Fact]
        public void LogOut_EndsTheSession_AndReturnsToThePinScreen()
        {
            SignIn("alice");
            Open("LOG OUT");

            Assert.Equal("LoginPinActivity", _phone.Activity);
            // Logging out ends alice's session on the server, not only on the phone.
            Assert.DoesNotContain(_server.State.Sessions.Values, s => s.User.Username == "alice");
        }
    }
}
