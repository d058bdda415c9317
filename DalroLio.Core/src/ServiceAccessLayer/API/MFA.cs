/*
 * Wraps the multi-factor authentication endpoints: registering a device, authenticating online or
 * with an offline code, approving a pending request, reading setup, and listing or removing
 * devices. The post calls send the given model as the body and pass the parsed MfaResponse to
 * callback. The setup, device-list and deregister calls put ApiRequest.Username into the URL, so
 * they act for whatever user that property holds at call time.
 */
using DalroLio.Core.BusinessLayer.Model.MFA;
using System;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public static class MFA
    {
        public const int MAX_RETRY_COUNT = 3;

        #region API URL Section
        const string _mfaAuthUrl = "/app/v/1/mfa/auth";
        const string _mfaAuthOfflineUrl = "/app/v/1/mfa/authoffline";
        const string _mfaSetupUrl = "/app/v/1/mfa/setup?username={0}";
        const string _mfaApproveAuthUrl = "/app/v/1/mfa/approveauth";
        const string _mfaAuthDevicesUrl = "/app/v/1/mfa/authdevices?username={0}";
        const string _mfaDeregisterDeviceUrl = "/app/v/1/mfa/user/{0}/deregisterdevice/{1}";
        const string _mfaRegisterDeviceUrl = "/app/v/1/mfa/registerdevice";

        #endregion API URL Section

        /// <summary>
        /// Posts the Auth model to the register endpoint; MfaAuth below posts the same model type
        /// to the auth endpoint instead.
        /// </summary>
        public static void RegisterDevice(Auth auth, Action<MfaResponse> callback, Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.PostAsync<MfaResponse>(_mfaRegisterDeviceUrl, auth, callback, errorHandler, null,
                ApiRequest.ApiType.DalroLio);
        }

        public static void MfaAuth(Auth auth, Action<MfaResponse> callback, Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.PostAsync<MfaResponse>(_mfaAuthUrl, auth, callback, errorHandler, null,
                ApiRequest.ApiType.DalroLio);
        }

        public static void MfaAuthOffline(AuthOfflineCode authOfflineCode, Action<MfaResponse> callback, Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.PostAsync<MfaResponse>(_mfaAuthOfflineUrl, authOfflineCode, callback, errorHandler, null,
                ApiRequest.ApiType.DalroLio);
        }

        public static void GetSetup(Action<AuthSetup> callback, Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<AuthSetup>(string.Format(_mfaSetupUrl, ApiRequest.Username),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void ApproveAuth(MfaRequest mfaRequest, Action<MfaResponse> callback, Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.PostAsync<MfaResponse>(_mfaApproveAuthUrl, mfaRequest, callback, errorHandler, null,
                ApiRequest.ApiType.DalroLio);
        }

        public static void GetAuthDevices(Action<AuthDevicesResponse> callback, Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<AuthDevicesResponse>(string.Format(_mfaAuthDevicesUrl, ApiRequest.Username),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void MfaDeregisterDevice(Guid deviceId, Action<string> callback, Func<Exception, string, Boolean> errorHandler)
        {
            // The username and device id fill the two path slots, the Guid in its default
            // hyphenated form. The call goes out as a PUT, and the reply string is passed to
            // callback.
            ApiRequest.PutAsync<string>(string.Format(_mfaDeregisterDeviceUrl, ApiRequest.Username, deviceId),
                callback, errorHandler, null);
        }

    }
}
