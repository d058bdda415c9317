/*
 * Handles the APPROVE action of a two-factor login notification. It dismisses that notification,
 * then builds an MfaRequest from the signed-in user stored on the application object and the OTP
 * carried in the intent. Next it points the API base URL at the user's environment and calls
 * MFA.ApproveAuth. A failed response that carries a fresh token makes it resend with a device code
 * derived from that token, up to MFA.MAX_RETRY_COUNT times. A successful response stores its token
 * back on the application.
 */
using System;
using Android.App;
using Android.Content;
using DalroLio.AndroidApp.Helper;
using DalroLio.AndroidApp.Services;
using DalroLio.Core.BusinessLayer.Model.MFA;
using DalroLio.Core.BusinessLayer.Model.PushNotification;
using DalroLio.Core.ServiceAccessLayer.API;

namespace DalroLio.AndroidApp.Receivers
{
    [BroadcastReceiver(Exported = false)]
    public class LoginRequestBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
            notificationManager?.Cancel(FcmService.GetNotificationId(PushNotificationType.TwoFactorAuthenticationRequest));
            // AddActions in the messaging service puts this extra on the approve intent; the value
            // is null if the extra is missing.
            var OTP = intent.GetStringExtra("OTP");
            var application = context.ApplicationContext as DalroLioApplication;
            // Nothing is sent unless the application object is DalroLioApplication.
            if (application != null)
            {
                var mfaRequest = new MfaRequest
                {
                    UserCode = application.Username,
                    DeviceId = application.UniqueID,
                    DeviceCode = Auth.GetDeviceCode(application.UniqueID, application.SsaToken),
                    DeviceModel = MfaHelper.GetDeviceModel(),
                    OperatingSystem = MfaHelper.GetOperatingSystem(),
                    OTP = OTP
                };

                // The callback sets the shared ApiRequest.BaseUrl to the user's environment for
                // the API calls that follow.
                Authorize.GetEnvironment(application.Username, (url) => ApiRequest.BaseUrl = url, (ex, message) => true);

                // The closure captures this counter and every retry shares it, so the limit counts
                // all attempts for this broadcast.
                var retryCounter = 0;
                // The lambda is declared as null first so it can refer to itself and pass itself
                // as the callback for each retry.
                Action<MfaResponse> onApproveResponse = null;
                onApproveResponse = (response) =>
                {
                    if (!response.Result && !string.IsNullOrEmpty(response.Token))
                    {
                        if (retryCounter < MFA.MAX_RETRY_COUNT)
                        {
                            retryCounter++;
                            // Each retry derives the device code from the token just returned, not
                            // from the stored SsaToken.
                            mfaRequest.DeviceCode = Auth.GetDeviceCode(mfaRequest.DeviceId, response.Token);
                            MFA.ApproveAuth(mfaRequest, onApproveResponse, (ex, message) => true);
                        }
                        // This also returns once the limit is reached, leaving SsaToken unchanged.
                        return;
                    }

                    // Reached on success, or on a failure with no token, which keeps the stored
                    // SsaToken; on success it is replaced by response.Token.
                    if (!response.Result)
                        return;
                    application.SsaToken = response.Token;

                };
                MFA.ApproveAuth(mfaRequest, onApproveResponse, (ex, message) => true);
            }
        }
    }
}
