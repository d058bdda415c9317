/*
 * Holds fixed connection settings for a notification hub and the string keys that label parts of
 * push messages. The Push* values are plain strings, so anything that builds or reads a push
 * message must use exactly the same spelling and case. The settings group into one hub with its
 * endpoint, key and name, and a test and live pair of connection strings with matching hub names.
 */
namespace DalroLio.Core.BusinessLayer.Constants
{
    public static class NotificationConstants
    {
        /// <summary>
        /// The endpoint and key constants below repeat parts of this connection string as separate
        /// values, so changing one means updating the others by hand.
        /// </summary>
        public const string ListenConnectionString = "Endpoint=sb://pushnotificationsmypayhub-ns.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";
        public const string NotificationHubEndPoint = "sb://pushnotificationsmypayhub-ns.servicebus.windows.net";
        public const string SharedAccessKey = "<shared-access-key>";
        public const string NotificationHubName = "pushnotificationsmypayhub";
        public const string PushApplicationName = "DalroLio";

        /// <summary>
        /// The test and live settings are paired by their names: FCMNotificationHubName goes with
        /// this test string, and FCMLiveNotificationHubName goes with the live string.
        /// </summary>
        public const string FCMTestConnectionStringForDalroLio = "Endpoint=sb://selvavan-test.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<test-shared-access-key>";
        public const string FCMNotificationHubName = "dalrolio-test";
        public const string FCMLiveNotificationHubName = "dalrolio";
        public const string FCMLiveConnectionStringForNotificationHub = "Endpoint=sb://selvavan-live.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<live-shared-access-key>";

        /// <summary>
        /// These keys are short lowercase strings, and some of them, such as "data", "message" and
        /// "body", are generic words, so they must match the receiving side exactly.
        /// </summary>
        public const string PushMfaData = "data";
        public const string PushNotificationMessage = "message";
        public const string PushBundleKey = "pushBundle";
        public const string PushNotificationType = "type";
        public const string PushNotificationEntityId = "id";
        public const string PushNotificationTitle = "title";
        public const string PushTargetUsername = "targetUsername";
        public const string PushSubscriptionBundleKey = "subscription";
        public const string PushTemplateName = "alert";
        public const string PushOtpKey = "otp";
        public const string PushBrowserKey = "browser";
        public const string PushMessageBody = "body";
    }
}
