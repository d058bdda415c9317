/*
 * Builds the authentication and account requests: environment lookup, login by password, PIN or
 * Touch ID token, Touch ID toggling, password and PIN changes, and logout. Login and change calls
 * carry their credentials as request headers over an empty body and forward to ApiRequest with the
 * caller's callback and error handler. Methods that take a username store it in the static
 * ApiRequest.Username before sending. ChangePassword, UpdatePin and Logout do not set it, so they
 * use whatever username an earlier call left there.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public static class Authorize
    {
        #region Authorize
        const string _environmentURL = "/app/v/1/environment.json";
        const string _loginURL = "/app/v/1/login.json";
        const string _changePasswordUrl = "/app/v/1/changepassword.json";
        const string _updatePinUrl = "/app/v/1/changepin.json";
        const string _logoutUrl = "/app/v/1/logout.json";
        const string _enableTouchIdUrl = "/app/v/1/touchid";

        public static void GetEnvironment(string username, Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            ApiRequest.Username = username;
            // Unlike every other call here, this uses GetSync rather than an async method.
            ApiRequest.GetSync(_environmentURL, callback, errorHandler);
        }

        public static void SetEnableTouchId(string username, bool enable, Action<string> callback, Func<Exception, string, bool> errorHandle)
        {
            ApiRequest.Username = username;
            // The flag is appended as the literal text true or false, giving enable=true or
            // enable=false.
            ApiRequest.PostAsync(_enableTouchIdUrl + "?enable=" + (enable ? "true" : "false"), string.Empty, callback, errorHandle);
        }

        public static void LoginWithTouchId(string username, string touchIdToken, Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            var headers = new Dictionary<string, string>();
            ApiRequest.Username = username;
            // All three login methods post to the same login URL and differ only in this header's
            // name.
            headers.Add("x-touchid-token", touchIdToken);
            ApiRequest.PostAsync(_loginURL, string.Empty, callback, errorHandler, headers);
        }

        public static void LoginWithPassword(string username, string password, Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            var headers = new Dictionary<string, string>();
            ApiRequest.Username = username;
            headers.Add("x-password", password);
            ApiRequest.PostAsync(_loginURL, string.Empty, callback, errorHandler, headers);
        }

        public static void LoginWithPin(string username, string pin, Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            var headers = new Dictionary<string, string>();
            ApiRequest.Username = username;
            headers.Add("x-pin", pin);
            ApiRequest.PostAsync(_loginURL, string.Empty, callback, errorHandler, headers);
        }

        public static void ChangePassword(string oldPassword, string newPassword, Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            var headers = new Dictionary<string, string>();
            // Old and new password are sent as two separate headers.
            headers.Add("x-oldpassword", oldPassword);
            headers.Add("x-newpassword", newPassword);
            ApiRequest.PostAsync(_changePasswordUrl, string.Empty, callback, errorHandler, headers);
        }

        public static void UpdatePin(string pin, string password, Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            var headers = new Dictionary<string, string>();
            // The PIN uses the same x-pin header name as LoginWithPin, and the password is sent
            // alongside it.
            headers.Add("x-pin", pin);
            headers.Add("x-password", password);
            ApiRequest.PostAsync(_updatePinUrl, string.Empty, callback, errorHandler, headers);
        }

        public static void Logout(Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            // Posts an empty body with no extra headers.
            ApiRequest.PostAsync(_logoutUrl, string.Empty, callback, errorHandler);
        }
        #endregion Authorize
    }
}
