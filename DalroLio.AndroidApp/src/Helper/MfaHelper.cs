/*
 * Builds device details for MFA: the model name, an OS string such as "Android 13", and from them
 * the Auth used to register a device.
 */
using DalroLio.Core.BusinessLayer.Constants;
using DalroLio.Core.BusinessLayer.Model.MFA;
using DalroLio.Core.ServiceAccessLayer.API;

namespace DalroLio.AndroidApp.Helper
{
    public static class MfaHelper
    {
        public static string GetDeviceModel()
        {
            return global::Android.OS.Build.Model;
        }

        public static string GetOperatingSystem()
        {
            return "Android " + global::Android.OS.Build.VERSION.Release;
        }

        /// <summary>
        /// Registers the device.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <returns></returns>
        public static Auth GetRegisterDeviceAuthDetails(this DalroLioApplication application)
        {
            // Same fields as device authentication, except the SSA token is empty; the token from
            // registration is stored by LoginHelper.OnAuthenticated.
            return new Auth(MfaHelper.GetDeviceModel(), MfaHelper.GetOperatingSystem(), ApiRequest.Username, application.UniqueID, string.Empty);
        }
    }
}
