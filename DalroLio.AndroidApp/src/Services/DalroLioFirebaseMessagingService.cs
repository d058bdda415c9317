/*
 * Receives Firebase Cloud Messaging traffic. New registration tokens are saved to shared
 * preferences. An incoming message is dropped unless push is enabled in settings and its target
 * username matches the stored login name. An accepted message raises the stored badge count, fires
 * a local broadcast and is shown as a system notification; tapping it opens HomeActivity with a
 * screen name chosen by the message type. Two-factor requests also get an APPROVE button that
 * sends the OTP to LoginRequestBroadcastReceiver, and ids derived from the type make a newer
 * message replace an older one of the same type.
 */
using System;
using Firebase.Messaging;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using AndroidX.Core.App;
using AndroidX.LocalBroadcastManager.Content;
using Android.Gms.Tasks;
using Microsoft.AppCenter.Analytics;
using DalroLio.AndroidApp.Helper;
using DalroLio.AndroidApp.Helper.Notifications;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.PushNotification;
using Newtonsoft.Json;

namespace DalroLio.AndroidApp.Services
{
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class DalroLioFirebaseMessagingService : FirebaseMessagingService
    {
        private const string LogGCMReceived = "Received message";

        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            // Overwrites any earlier token stored under the same key.
            SharedPreferencesHelper.SaveStringValue(this, AndroidConstants.FcmTokenForDeviceRegistration, token);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Info(AndroidConstants.DalroLioBroadcastReceiverTag, LogGCMReceived);

            string data = null;

            // The indexer throws KeyNotFoundException if the payload lacks this key, and the same
            // holds for "type", "message", "title" and "id"; only "data" is checked before it is
            // read.
            var targetUsername = message.Data["targetUsername"];
            var shareUsername = SharedPreferencesHelper.ReadStringValue(this, Resources.GetString(Resource.String.key_shared_prefs_login_username), string.Empty);
            var pushEnabled = SharedPreferencesHelper.ReadBooleanValue(this, GetString(Resource.String.key_settings_push_enable), false);

            // The username match ignores case. The stored name defaults to empty, so it never
            // matches a non-empty target.
            if (!pushEnabled || !targetUsername.Equals(shareUsername, StringComparison.OrdinalIgnoreCase))
                return;

            var type = message.Data["type"].ToEnum<PushNotificationType>();
            var messageBody = message.Data["message"];
            var title = message.Data["title"];
            if (message.Data.ContainsKey("data")) data = message.Data["data"];
            // The badge rises for every accepted message, including Silent ones and ones with an
            // empty body that CreateNotification does not show.
            int badgeNumber = SharedPreferencesHelper.ReadIntValue(this, AndroidConstants.SharePrefNotificationBadgeNumber, 0);
            badgeNumber++;
            AppBadgeHelper.SetBadge(this, badgeNumber);
            SharedPreferencesHelper.SaveIntValue(this, AndroidConstants.SharePrefNotificationBadgeNumber, badgeNumber);

            int id;
            if (!int.TryParse(message.Data["id"], out id))
            {
                id = -1;
            }

            // The broadcast is sent before the notification is built, so in-app listeners are told
            // even when no notification appears.
            LocalBroadcastManager.GetInstance(this).SendBroadcast(new Intent(AndroidConstants.DalroLioIncomingNotification));
            CreateNotification(this, title, messageBody, type, id, data);
        }

        private void CreateNotification(Context context, string title, string message, PushNotificationType type, int id, string data)
        {
            if (string.IsNullOrWhiteSpace(message) || type.Equals(PushNotificationType.Silent)) { return; }
            var notificationManager = GetSystemService(NotificationService) as NotificationManager;

            var contentIntent = GetContentIntent(context, type);

            NotificationCompat.Builder builder = new NotificationCompat.Builder(context);
            builder.SetAutoCancel(true);
            builder.SetColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.colorPrimary)));
            builder.SetContentTitle(title);
            builder.SetContentText(message);
            builder.SetSmallIcon(Resource.Drawable.ic_notifications);
            builder.SetContentIntent(contentIntent);
            builder.SetSound(Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Notification));
            // On Android 8.0 and later a notification needs a channel. Creating a channel whose id
            // already exists does not reset the user's settings, so doing this for every message
            // is harmless. On these versions the channel, not SetSound, decides the sound.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationChannel channel = new NotificationChannel(AndroidConstants.PushNotificationChannelId, GetString(Resource.String.push_notification_channel_name), NotificationImportance.Default);
                notificationManager.CreateNotificationChannel(channel);
                builder.SetChannelId(channel.Id);
            }

            // The big-text style shows the full message when the notification is expanded, instead
            // of one truncated line.
            builder.SetStyle(new NotificationCompat.BigTextStyle()
                                    .BigText(message));
            AddActions(builder, context, data, type);
            Android.App.Notification notification = builder.Build();
            // Each type has one id, so a new message of a type already shown replaces that
            // notification.
            notificationManager.Notify(GetNotificationId(type), notification);
        }

        private PendingIntent GetContentIntent(Context context, PushNotificationType type)
        {
            var intent = new Intent(this, typeof(HomeActivity));
            Bundle argumentBundle = new Bundle();
            Bundle argument = new Bundle();
            // Maps the message type to the screen name placed in "pushBundle". LeaveDenied,
            // ApproverWithdrawLeave and AdHoc also pass the Withdrawn leave status as a
            // "LeaveDetailsTab" argument, and any type not listed opens "HOME".
            switch (type)
            {
                case PushNotificationType.PendingLeave:
                    argumentBundle.PutString(AndroidConstants.PushFragmentTypeBundleKey, "APPROVE LEAVE");
                    break;
                case PushNotificationType.Payslip:
                    argumentBundle.PutString(AndroidConstants.PushFragmentTypeBundleKey, "PAYSLIP");
                    break;
                case PushNotificationType.LeaveDenied:
                    argument.PutInt("LeaveDetailsTab", (int)LeaveStatus.Withdrawn);
                    argumentBundle.PutString(AndroidConstants.PushFragmentTypeBundleKey, "MY LEAVE");
                    break;
                case PushNotificationType.ApprovedLeave:
                    argumentBundle.PutString(AndroidConstants.PushFragmentTypeBundleKey, "MY LEAVE");
                    break;
                case PushNotificationType.ApproverWithdrawLeave:
                    argument.PutInt("LeaveDetailsTab", (int)LeaveStatus.Withdrawn);
                    argumentBundle.PutString(AndroidConstants.PushFragmentTypeBundleKey, "MY LEAVE");
                    break;
                case PushNotificationType.EmployeeUpdateLeave:
                    argumentBundle.PutString(AndroidConstants.PushFragmentTypeBundleKey, "APPROVE LEAVE");
                    break;
                case PushNotificationType.AdHoc:
                    argument.PutInt("LeaveDetailsTab", (int)LeaveStatus.Withdrawn);
                    argumentBundle.PutString(AndroidConstants.PushFragmentTypeBundleKey, "APPROVE LEAVE");
                    break;
                case PushNotificationType.TwoFactorAuthenticationRequest:
                    argumentBundle.PutString(AndroidConstants.PushFragmentTypeBundleKey, "NOTIFICATIONS");
                    break;
                default:
                    argumentBundle.PutString(AndroidConstants.PushFragmentTypeBundleKey, "HOME");
                    break;
            }

            // The nested argument Bundle is attached even when it is empty, so code reading it
            // always finds it.
            argumentBundle.PutBundle(AndroidConstants.PushFragmentArgumentBundleKey, argument);
            intent.PutExtra("pushBundle", argumentBundle);
            // SingleTop together with ClearTop reuses a running HomeActivity instead of stacking a
            // new one. NewTask is needed to start an activity from this service context.
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.NewTask | ActivityFlags.ClearTop);

            // The request code is the notification id, so each type keeps its own PendingIntent
            // and UpdateCurrent refreshes its extras. Immutable is the mutability flag that
            // Android 12 and later require.
            return PendingIntent.GetActivity(context, GetNotificationId(type), intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
        }

        public static int GetNotificationId(PushNotificationType type)
        {
            // Ids follow the numeric values of PushNotificationType, so reordering that enum
            // changes them.
            return (int)type;
        }

        private void AddActions(NotificationCompat.Builder builder, Context context, string data, PushNotificationType type)
        {
            if (type == PushNotificationType.TwoFactorAuthenticationRequest)
            {
                var intent = new Intent(context, typeof(Receivers.LoginRequestBroadcastReceiver));
                // Without a data payload the notification is shown with no APPROVE button.
                if (!string.IsNullOrEmpty(data))
                {
                    // The payload is JSON for an OtpModel; only its OTP is passed on to the
                    // receiver.
                    var otpModel = JsonConvert.DeserializeObject<OtpModel>(data);
                    intent.PutExtra("OTP", otpModel.OTP);
                    // The request code is fixed at 1 and UpdateCurrent is set, so a newer
                    // request's OTP replaces the extra in any earlier pending broadcast.
                    var approveIntent = PendingIntent.GetBroadcast(context, 1, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
                    builder.AddAction(Resource.Drawable.ic_menu_done_absences, "APPROVE", approveIntent);
                }
            }
        }
    }
}
