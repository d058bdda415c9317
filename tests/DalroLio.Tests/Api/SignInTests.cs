/*
 * Covers signing in: the session token and the role-based access flags it brings, the
 * latest-version endpoint, a refused password and the two-factor step. Most tests sign in through
 * the server. The two-factor tests log in with a password themselves and put the token on
 * ApiRequest. They then pass the second factor with a code computed from the user's seeded TOTP
 * secret.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Linq;
using DalroLio.Core.BusinessLayer.Model.MFA;
using DalroLio.Core.BusinessLayer.Model.Navigation;
using DalroLio.Core.ServiceAccessLayer.API;
using DalroLio.Server;
using Xunit;
using static DalroLio.Tests.Api.ApiServer;

namespace DalroLio.Tests.Api
{
    public class SignInTests : IDisposable
    {
        private readonly ApiServer _server = new ApiServer();

        public void Dispose() => _server.Dispose();

        [Fact]
        public void SignIn_ThenAccessInfoFollowsTheRole()
        {
            _server.SignIn("alice");

            var access = Call<DalroLioAccessInfo>((ok, error) => Navigation.GetDalroLioAccessInfo(ok, error));

            // After SignIn the static ApiRequest.Token holds the session token that later calls
            // send.
            Assert.False(string.IsNullOrEmpty(ApiRequest.Token));
            Assert.True(access.HasMyLeave);
            Assert.True(access.HasMyTimesheet);
            Assert.False(access.HasApproveLeave);
            // Template 5 is the form PayApiTests reads and saves the personal profile with.
            Assert.Equal(5, access.PersonalDetailsFormTemplateId);
            Assert.Equal(6, access.PayrollDetailsFormTemplatedId);
        }

        [Fact]
        public void LatestVersion_AsSeeded_IsTheAppsOwnVersion()
        {
            _server.SignIn("alice");

            var latest = Call<string>((ok, error) => Configuration.GetLatestDalroLioVersion(ok, error));

            // The expected value is the android:versionName attribute of the manifest copied next
            // to the test binaries.
            var current = (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root
                .Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android"));
            // The answer may come wrapped in double quotes, which are trimmed before comparing.
            Assert.Equal(current, latest.Trim('"'));
        }

        [Fact]
        public void Login_WrongPassword_IsRefusedWithAPasswordMessage()
        {
            var (error, message) = Fail<string>((ok, fail) => Authorize.LoginWithPassword("alice", "wrong", ok, fail));

            // "assword" matches the message whether it says Password or password.
            Assert.Contains("assword", message);
            Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)((WebException)error).Response).StatusCode);
        }

        [Fact]
        public void TwoFactor_AuthenticatorCode_OpensTheSession()
        {
            // For this user the password token alone does not open the session; the later access
            // call needs the MFA token too.
            ApiRequest.Token = Call<string>((ok, error) => Authorize.LoginWithPassword("mere", Password, ok, error));
            var setup = Call<AuthSetup>((ok, error) => MFA.GetSetup(ok, error));
            // Computed from the secret the server holds for the user at the current time, as an
            // authenticator app would.
            var code = Totp.Code(_server.State.User("mere").TotpSecret, DateTimeOffset.UtcNow);

            var response = Call<MfaResponse>((ok, error) => MFA.MfaAuthOffline(new AuthOfflineCode { UserName = "mere", TimeBasedToken = code }, ok, error));
            // Stored beside the session token so the next call carries both.
            ApiRequest.MfaToken = response.MfaToken;

            Assert.True(setup.Requires2FA && setup.HasSetupAuthenticator && !setup.HasRegisteredDevice);
            Assert.True(response.Result);
            // Once the second factor passes, this user's access includes approving leave.
            Assert.True(Call<DalroLioAccessInfo>((ok, error) => Navigation.GetDalroLioAccessInfo(ok, error)).HasApproveLeave);
        }

        [Fact]
        public void TwoFactor_WrongCode_IsRefusedAndTheSessionStaysClosed()
        {
            ApiRequest.Token = Call<string>((ok, error) => Authorize.LoginWithPassword("mere", Password, ok, error));
            // A code for five minutes ahead must be refused as a wrong code.
            var code = Totp.Code(_server.State.User("mere").TotpSecret, DateTimeOffset.UtcNow.AddMinutes(5));

            var response = Call<MfaResponse>((ok, error) => MFA.MfaAuthOffline(new AuthOfflineCode { UserName = "mere", TimeBasedToken = code }, ok, error));
            // Only the password token is set, so the access call gets a 401.
            var (error, _) = Fail<DalroLioAccessInfo>((ok, fail) => Navigation.GetDalroLioAccessInfo(ok, fail));

            Assert.False(response.Result);
            Assert.Null(response.MfaToken);
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)((WebException)error).Response).StatusCode);
        }
    }
}
