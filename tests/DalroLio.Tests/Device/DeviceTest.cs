using System;
using System.IO;
using DalroLio.Server;
using DalroLio.Tests.Api;
using Xunit;

namespace DalroLio.Tests.Device
{
    using Phone = Android.StandIn.Device;

    /// <summary>
    /// Each test boots a fresh device with an empty data folder against the server replacement, and
    /// signs in as a user does.
    /// </summary>
    public abstract class DeviceTest : IDisposable
    {
        protected readonly ApiServer _server = new ApiServer();
        protected readonly string _data = Path.Combine(Path.GetTempPath(), "dalrolio-device-" + Guid.NewGuid().ToString("N"));
        protected Phone _phone;

        protected DeviceTest()
        {
            _phone = Boot();
        }

        public void Dispose()
        {
            _phone.Dispose();
            _server.Dispose();
            if (Directory.Exists(_data)) Directory.Delete(_data, true);
        }

        protected Phone Boot()
        {
            var phone = new Phone(typeof(DalroLio.AndroidApp.DalroLioApplication).Assembly, _data);
            phone.Start();
            return phone;
        }

        protected void Restart()
        {
            _phone.Background();
            _phone.Dispose();
            _phone = Boot();
        }

        protected void Keys(string digits)
        {
            foreach (var digit in digits) _phone.Tap(digit.ToString());
        }

        protected void AcceptTerms()
        {
            _phone.Tap("termofuse_acceptbutton");
            _phone.Tap("termofuse_accept");
        }

        protected void PasswordLogin(string username)
        {
            AcceptTerms();
            _phone.Type("loginUsernameTextbox", username);
            _phone.Type("loginPasswordTextbox", ApiServer.Password);
            _phone.Tap("loginPageLoginButton");
        }

        /// <summary>Password login (with the authenticator's code or this device's registration where the
        /// user needs two-factor), then the first PIN (the user's own), push allowed or declined: ends on HOME.</summary>
        protected void SignIn(string username, bool allowPush = false)
        {
            PasswordLogin(username);
            if (_phone.Activity == "CodeAuthenticationActivity")
                Keys(Totp.Code(_server.State.User(username).TotpSecret, DateTimeOffset.UtcNow));
            if (_phone.Activity == "MfaDeclarationActivity")
            {
                _phone.Tap("mfaDredeclarationAccept");
                _phone.Press("OK");
            }
            var pin = _server.State.User(username).Pin;
            _phone.Press("Set PIN now");
            Keys(pin + pin);
            _phone.Press("OK");
            _phone.Press(allowPush ? "OK" : "Don't Allow");
            Assert.Equal("HomeActivity", _phone.Activity);
        }

        protected void Open(string item)
        {
            _phone.Tap("menuIcon");
            _phone.Tap(item);
        }
    }
}
