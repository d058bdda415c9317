/*
 * Checks the first screens a new install shows. Terms must be accepted once, and that choice
 * survives a restart; a password login then asks for a PIN before home. The Done key and an empty
 * password are checked on the login form.
 */
using DalroLio.Tests.Api;
using Xunit;

namespace DalroLio.Tests.Device
{
    /// <summary>
    /// The first screens as a user meets them on the device, against the server replacement; each
    /// test boots a fresh device with an empty data folder.
    /// </summary>
    public class SignInOnDeviceTests : DeviceTest
    {
        [Fact]
        public void FirstLaunch_ShowsTheTerms_AcceptLeadsToPasswordLogin_AndIsRemembered()
        {
            Assert.Equal("TermOfUseStartActivity", _phone.Activity);
            // The first tap only reveals the confirming Accept button; the second one leaves the
            // terms.
            _phone.Tap("termofuse_acceptbutton");
            Assert.Contains("termofuse_accept \"Accept\"", _phone.Screen());

            _phone.Tap("termofuse_accept");
            Assert.Equal("LoginActivity", _phone.Activity);

            // The restart keeps the same data folder, so the accepted terms are still on record.
            Restart();
            Assert.Equal("LoginActivity", _phone.Activity);
        }

        [Fact]
        public void PasswordLogin_AsSeededEmployee_ReachesHome()
        {
            PasswordLogin("alice");
            Assert.Contains("-- dialog: Set up PIN --", _phone.Screen());

            _phone.Press("Set PIN now");
            // The PIN 1234 is typed twice, once to set it and once to confirm it.
            Keys("12341234");
            Assert.Contains("PIN setup is successful.", _phone.Screen());
            _phone.Press("OK");
            _phone.Press("Don't Allow");

            var home = _phone.Screen();
            Assert.Contains("== HomeActivity ==", home);
            Assert.Contains("textViewTitle \"Pay\"", home);
            Assert.Contains("viewLastPayslipButton \"View last payslip\"", home);
        }

        [Fact]
        public void PasswordLogin_WithTheKeyboardsDoneKey_SendsTheTypedPassword()
        {
            AcceptTerms();
            _phone.Type("loginUsernameTextbox", "alice");
            // The only password the server replacement accepts.
            _phone.Type("loginPasswordTextbox", ApiServer.Password);
            _phone.Done("loginPasswordTextbox");

            Assert.Contains("-- dialog: Set up PIN --", _phone.Screen());
        }

        [Fact]
        public void PasswordLogin_WithEmptyPassword_SaysPasswordIsRequired()
        {
            AcceptTerms();
            _phone.Type("loginUsernameTextbox", "alice");
            _phone.Tap("loginPageLoginButton");

            var screen = _phone.Screen();
            Assert.Contains("toast: Password is required", screen);
            Assert.Equal("LoginActivity", _phone.Activity);
        }
    }
}
