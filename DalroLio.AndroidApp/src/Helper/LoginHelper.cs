/*
 * Drives a login from credentials to navigation. Each Login method passes the credentials to
 * Authorize. A returned token is stored in ApiRequest.Token, then MFA.GetSetup decides whether a
 * second factor is needed. A registered device completes in place; other factors hand off to an
 * activity whose result carries on. Once LoadDalroLioAccessInfo succeeds, the access info is
 * stored on the application and the caller's callback runs. Tokens live in ApiRequest's static
 * properties and on the application object rather than in this helper, so the steps must run in
 * this order.
 */
using Android.App;
using Android.Content;
using DalroLio.Core.BusinessLayer.Constants;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.BusinessLayer.Model.MFA;
using DalroLio.Core.ServiceAccessLayer.API;
using System;
using System.Net;
using System.Threading.Tasks;

namespace DalroLio.AndroidApp.Helper
{
    public class LoginHelper
    {
        /// <summary>
        /// Runs only after the access info has been stored.
        /// </summary>
        private System.Action _callback;
        /// <summary>
        /// Optional; replaces LoginFailed for password logins only.
        /// </summary>
        private Func<Exception, string, bool> _loginFailedHandler;
        private BaseActivity _activity;

        public LoginHelper(BaseActivity activity, System.Action callback, Func<Exception, string, bool> loginFailedHandler = null)
        {
            _activity = activity;
            _callback = callback;
            _loginFailedHandler = loginFailedHandler;
        }

        public void LoginWithPassword(string username, string password)
        {
            // PIN and touch ID logins always report through LoginFailed, whatever handler was
            // given.
            Authorize.LoginWithPassword(username, password, LoginFinished, _loginFailedHandler ?? LoginFailed);
        }

        public void LoginWithPin(string username, string pin)
        {
            Authorize.LoginWithPin(username, pin, LoginFinished, LoginFailed);
        }

        public void LoginWithTouchId(string username, string touchIdToken)
        {
            Authorize.LoginWithTouchId(username, touchIdToken, LoginFinished, LoginFailed);
        }

        private void LoginFinished(string token)
        {
            // An empty token counts as a rejected login: the user is alerted and no MFA check
            // runs.
            var loginSuccessful = token != "";
            if (!loginSuccessful)
            {
                _activity.ShowAlertDialog("Login failed. Please try again.");
                return;
            }
            ApiRequest.Token = token;
            AuthenticateWithMfaIfRequired();
        }

        public bool LoginFailed(Exception ex, string message)
        {
            // Messages containing any of these network failure names get a generic retry prompt;
            // any other message is shown as given. True is returned in both cases.
            if (message.Contains("InternalError") || message.Contains("NameResolutionFailure")
                || message.Contains("TrustFailure") || message.Contains("ReceiveFailure")
                || message.Contains("ConnectFailure"))
            {
                _activity.ShowAlertDialog("Cannot login. Please try again!");
            }
            else
            {
                _activity.ShowAlertDialog(message);
            }
            return true;
        }

        public void AuthenticateWithMfaIfRequired()
        {
            // A setup result continues in Check2FASetup; errors go to the activity's
            // HandleException.
            MFA.GetSetup(Check2FASetup, _activity.HandleException);
        }

        private void Check2FASetup(AuthSetup setup)
        {
            _activity.HideProgressDialog();
            // Recorded on the application whether or not a second factor follows.
            _activity.DalroLioApplication.HasMfaEnabled = setup.Requires2FA;
            if (setup.Requires2FA)
            {
                // Guests may only use a code authenticator; without one the login stops with the
                // guest failure text.
                if (_activity.DalroLioApplication.UserRole == UserRoles.Guest)
                {
                    if (setup.HasSetupAuthenticator)
                    {
                        AuthenticateWithCodeAuthenticator();
                    }
                    else
                    {
                        _activity.ShowAlertDialog(UIConstants.GetGuestLoginFailedText());
                    }
                }
                else
                {
                    // Other roles use a registered device first, then a code authenticator;
                    // otherwise they must complete the MFA declaration.
                    if (setup.HasRegisteredDevice)
                    {
                        AuthenticateWithRegisteredDevice();
                    }
                    else if (setup.HasSetupAuthenticator)
                    {
                        AuthenticateWithCodeAuthenticator();
                    }
                    else
                    {
                        _activity.HideProgressDialog();
                        ShowMfaDeclarationActivity(); // Activity result will load navigation
                    }
                }
            }
            else
            {
                LoadDalroLioAccessInfo(); // Navigation after 2FA is authenticated
            }
        }

        private void ShowMfaDeclarationActivity()
        {
            _activity.StartActivityForResult(new Intent(_activity, typeof(MfaDeclarationActivity)), MfaDeclarationActivity.ACTIVITY_CODE);
        }

        private void AuthenticateWithRegisteredDevice()
        {
            var auth = new Auth(MfaHelper.GetDeviceModel(), MfaHelper.GetOperatingSystem(), ApiRequest.Username, _activity.DalroLioApplication.UniqueID, _activity.DalroLioApplication.SsaToken);
            // Captured by the local function, so the count persists across the repeated responses
            // of one attempt.
            var retryCounter = 0;

            void OnMfaAuthResponse(MfaResponse response)
            {
                // A response is retried only when it fails and carries a token. A successful
                // response goes to OnAuthenticated; a failure without a token is shown as failed.
                if (!response.Result && !string.IsNullOrEmpty(response.Token))
                {
                    if (retryCounter < MFA.MAX_RETRY_COUNT)
                    {
                        retryCounter++;
                        // Each retry derives a new device code from the device id and the failed
                        // response's token, then resends the same Auth. If MAX_RETRY_COUNT is 2,
                        // three requests go out and a third failing response shows the alert.
                        auth.DeviceCode = Auth.GetDeviceCode(auth.DeviceId, response.Token);
                        MFA.MfaAuth(auth, OnMfaAuthResponse, OnAuthenticationFailed);
                    }
                    else
                    {
                        _activity.ShowAlertDialog("Failed to approve login request.");
                    }
                }
                else if (response.Result)
                {
                    OnAuthenticated(response);
                }
                else
                {
                    _activity.ShowAlertDialog("Failed to approve login request.");
                }
            }

            _activity.ShowProgressDialog("Authenticating...");
            MFA.MfaAuth(auth, OnMfaAuthResponse, OnAuthenticationFailed);
        }

        private void AuthenticateWithCodeAuthenticator()
        {
            var intent = new Intent(_activity, typeof(CodeAuthenticationActivity));
            if (_activity is LoginActivity)
            {
                // Tells the code authentication screen that the login came from the password
                // screen; other activities omit the extra.
                intent.PutExtra("PasswordLogin", true);
            }
            _activity.StartActivityForResult(intent, CodeAuthenticationActivity.ACTIVITY_CODE); // Activity result will load navigation
        }

        public void RegisterDevice()
        {
            var auth = MfaHelper.GetRegisterDeviceAuthDetails(_activity.DalroLioApplication);
            _activity.ShowProgressDialog("Registering device...");
            // A successful registration continues through OnAuthenticated, the same path as device
            // authentication.
            MFA.RegisterDevice(auth, OnAuthenticated, OnAuthenticationFailed);
        }

        private void OnAuthenticated(MfaResponse response)
        {
            // The returned token becomes the application's SSA token, which
            // AuthenticateWithRegisteredDevice sends on the next login.
            _activity.DalroLioApplication.SsaToken = response.Token;
            ApiRequest.MfaToken = response.MfaToken;
            LoadDalroLioAccessInfo(); // Navigation after 2FA is authenticated
        }

        private bool OnAuthenticationFailed(Exception ex, string message)
        {
            string errorMessage;
            // For an HTTP error status the handler's message is shown; for any other failure, the
            // exception's own message.
            if (ex is WebException webEx && webEx.Status == WebExceptionStatus.ProtocolError)
            {
                errorMessage = message;
            }
            else
            {
                errorMessage = ex.Message;
            }
            _activity.ShowAlertDialog(errorMessage);
            return true;
        }

        public void LoadDalroLioAccessInfo()
        {
            var getDalroLioAccessTask = Navigation.GetDalroLioAccessInfo(LoginFailed);
            // LoginFailed handles failures of both the task and the processing; NavigateToDalroLio
            // runs only on success.
            ApiRequest.ProcessTasks(new[] { getDalroLioAccessTask }, NavigateToDalroLio, LoginFailed);
        }

        private void NavigateToDalroLio(Task[] completedTasks)
        {
            // Index 0 is the single access-info task passed by LoadDalroLioAccessInfo; adding
            // tasks there must keep it first.
            _activity.DalroLioApplication.DalroLioAccessInfo = ((Task<Core.BusinessLayer.Model.Navigation.DalroLioAccessInfo>)completedTasks[0]).Result;
            _callback.Invoke();
        }
    }
}
