/*
 * Registers the device for push notifications with the backend and removes that registration
 * again. RegisterDevice keeps the context and callback in static fields and uses the stored FCM
 * token, fetching and saving one first if none is stored. It then sends it to the backend. Success
 * and error handlers both report through InvokeRegisterCallback, which fires at most once per
 * registered callback. OnBackendRegistered relies on the context saved by an earlier
 * RegisterDevice call.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Util;
using Firebase.Messaging;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.BusinessLayer.Model.Navigation;
using DalroLio.Core.BusinessLayer.Model.PushNotification;
using DalroLio.Core.ServiceAccessLayer.API;

namespace DalroLio.AndroidApp.Services
{
    public class FcmService
    {
        /// <summary>
        /// Shared by all calls; a later RegisterDevice replaces the callback of an earlier one that
        /// has not completed.
        /// </summary>
        private static Action<PushRegistrationStatus, object> _registerCallback;
        private static Context _context;
        private const string LogBackendRegistered = "Registered with backend";

        public static void RegisterDevice(Context context, Action<PushRegistrationStatus, object> callback = null)
        {
            _context = context;
            _registerCallback = callback;

            // The token is read from storage, so a value saved by RolloutMissingFcmTokenFix is
            // reused on the next call.
            var fcmToken = SharedPreferencesHelper.ReadStringValue(_context, "FCMToken", null);
            fcmToken = RolloutMissingFcmTokenFix(fcmToken);

            if (!string.IsNullOrEmpty(fcmToken))
            {
                RegisterBackend(fcmToken);
            }
        }

        private static string RolloutMissingFcmTokenFix(string fcmToken)
        {
            if (string.IsNullOrEmpty(fcmToken))
            {
                // Result blocks the calling thread until Firebase returns a token. The token is
                // saved even if empty, and an empty one skips backend registration.
                fcmToken = (string)FirebaseMessaging.Instance.GetToken().Result;
                SharedPreferencesHelper.SaveStringValue(_context, "FCMToken", fcmToken);
            }

            return fcmToken;
        }

        public static void RegisterBackend(string fcmToken)
        {
            // InstallationId is always sent as 0; the backend's reply carries the id that
            // OnBackendRegistered stores.
            PushNotification.CreateOrUpdateDeviceRegistration(new PushDeviceRegistration
            {
                InstallationId = 0,
                Platform = "gcm",
                ApplicationType = "DalroLio",
                Handle = fcmToken,
                DeviceName = Build.Model
            }, OnBackendRegistered, HandleRegistrationError);
        }

        public static int GetNotificationId(PushNotificationType type)
        {
            // Each notification type maps to its enum's integer value, so all notifications of one
            // type share an id.
            return (int)type;
        }

        private static void OnBackendRegistered(string response)
        {
            Log.Debug(nameof(FcmService) + "-FCM", LogBackendRegistered);

            int deviceId;
            // Only a numeric response is stored as the installation id. A non-numeric one is
            // skipped, yet the callback still reports Success.
            if (int.TryParse(response, out deviceId))
            {
                var preferences = _context.GetSharedPreferences(DalroLioApplication.PreferencesFileName, FileCreationMode.Private);
                var editor = preferences.Edit();
                editor.PutInt(_context.Resources.GetString(Resource.String.preferences_fcmInstallationID), deviceId);
                editor.Commit();
            }

            InvokeRegisterCallback(PushRegistrationStatus.Success, response);
        }

        private static bool HandleRegistrationError(Exception exception, string message)
        {
            Log.Error(nameof(FcmService) + "-FCM", message);
            InvokeRegisterCallback(PushRegistrationStatus.PushBackendFail, new Exception(message, exception));
            // Returning true tells the API layer the error was handled here.
            return true;
        }

        public static void UnregisterBackend(Action<string> callback, Func<Exception, string, bool> errorHandler, int installationId)
        {
            PushNotification.DeleteDeviceRegistration(new DeleteModel
            {
                ApplicationType = "DalroLio",
                Id = installationId
            }, callback, errorHandler);
        }

        private static void InvokeRegisterCallback(PushRegistrationStatus status, object args)
        {
            if (_registerCallback != null)
            {
                _registerCallback(status, args);
                // Cleared after the call so that only the first outcome reaches the caller.
                _registerCallback = null;
            }
        }
    }
}
