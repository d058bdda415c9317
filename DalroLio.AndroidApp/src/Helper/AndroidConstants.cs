/*
 * Holds app-wide constants: .NET date and number format strings, Android request codes, bundle and
 * shared-preference keys, push-notification identifiers, status codes, and the user-facing text of
 * dialogs, buttons and errors. Nothing here is computed, so callers read the values directly and a
 * change reaches every screen that uses them. Some values are tied to others, such as a length
 * limit that also appears inside its alert text, or a decimal count that also appears in a format
 * string. Such pairs must be edited together or the message will no longer match the check.
 */
using Android;
using Android.Graphics;
using static Android.Media.Session.MediaSession;

namespace DalroLio.AndroidApp.Helper
{
    public class AndroidConstants
    {
        public const string MyriadFontRegularFilePath = "fonts/MyriadProRegular.ttf";
        public const string MyriadFontBoldFilePath = "fonts/MyriadProBold.ttf";

        /// <summary>
        /// Custom .NET pattern with a two-digit day, the full month name and a four-digit year, so
        /// day 5 of March renders as "05 March" followed by the year. The long form uses
        /// abbreviated day and month names, and all month and day names follow the current culture.
        /// </summary>
        public const string DateFormat = "dd MMMM yyyy";
        public const string LongDateFormat = "ddd, dd MMM yyyy";
        /// <summary>
        /// "0.##" prints at most two decimals and drops trailing zeros: 7.5 gives "7.5", 8.0 gives
        /// "8" and 1.239 rounds to "1.24". The timesheet variant allows four decimals instead.
        /// </summary>
        public const string NumericFormat = "0.##";
        public const string NumericFormatTimesheet = "0.####";

        public const string Authority = "com.selvavan.dalrolio.provider";

        public const string PlayServicesDialogTitle = "Play Services Required";

        public const string WithdrawLeaveAlert = "Are you sure you would like to withdraw the selected leave requests?";
        public const string WithdrawLeaveDialogTitle = "Withdraw Leave";
        public const string WithdrawAlertPositive = "Yes";
        public const string WithdrawLeaveNegative = "No";

        /// <summary>
        /// GetContentIntent in the messaging service uses these keys to store the target screen
        /// name and a nested argument Bundle inside the "pushBundle" extra. Any code that reads
        /// that extra must use the same keys.
        /// </summary>
        public const string PushFragmentTypeBundleKey = "fragmentType";
        public const string PushFragmentArgumentBundleKey = "pushFragmentArgs";
        public const string PushPlatform = "gcm";

        public const string NotificationGuestUserDialogMessage = "Another user is already registered for notifications";

        //Custom Dimensions
        public const string UserRoleBundleKey = "userRole";

        //Permissions
        public const int RequestPermissionReadExternal = 1000;
        /// <summary>
        /// Request codes come back in the permission-result callback, so these two must differ for
        /// the read and write requests to be told apart.
        /// </summary>
        public const int RequestPermissionWriteExternal = 2000;

        /// <summary>
        /// Zero-based page positions; they must match the order in which the pages are added.
        /// </summary>
        public const int SummaryFragmentPosition = 0;
        public const int LeaveSummaryFragmentPosition = 1;
        /// <summary>
        /// The 200 limit is also written out in CommentLengthLeaveAlert, so change both together.
        /// </summary>
        public const int MaxLengthCommentLeave = 200;
        public const string CommentLengthLeaveAlert = "Please enter a comment with less than 200 characters.";
        /// <summary>
        /// Each label comes in a plain form and a form with a trailing "*" that marks the field as
        /// mandatory.
        /// </summary>
        public const string LeaveHoursBaseString = "LEAVE HOURS";
        public const string LeaveHoursMandatoryString = "LEAVE HOURS *";
        public const string LeaveDaysBaseString = "LEAVE DAYS";
        public const string LeaveDaysMandatoryString = "LEAVE DAYS *";
        public const string LeaveWeeksBaseString = "LEAVE WEEKS";
        public const string LeaveWeeksMandatoryString = "LEAVE WEEKS *";

        //timesheet closed/finalised string
        public const string InProgressTitle = "IN PROGRESS";
        /// <summary>
        /// The upper-case titles and the mixed-case status names are separate strings, so a
        /// comparison against one set does not match the other unless case is ignored.
        /// </summary>
        public const string ClosedTitle = "CLOSED";
        public const string FinalisedTitle = "FINALISED";
        public const string InProgress = "In Progress";
        public const string Closed = "Closed";
        public const string Finalised = "Finalised";
        public const string Pending = "Pending";
        public const string Submitted = "Submitted";
        public const string ReSubmitted = "ReSubmitted";
        public const string Approved = "Approved";

        //Button Caption
        public const string ButtonSubmit = "Submit for Period";
        public const string ButtonResubmit = "Re-submit for Period";

        // Timesheet
        public const string TimesheetValueFormat = "#,##0.####";
        /// <summary>
        /// These status codes are strings numbered 1 not submitted, 2 submitted and 3 approved. The
        /// int statuses further down number 1 as pending approval and 2 as not submitted, so values
        /// from the two sets cannot be used in place of each other.
        /// </summary>
        public const string ApproveTimesheet = "3";
        public const string SubmittedTimesheet = "2";
        public const string NotSubmitTimesheet = "1";
        public const string TimesheetFailure = "400"; //When add timesheet successful, status code is 200. Add farther condition so when you add timesheet fail then status code is  fail = 400
        public const string UpdateTitle = "Updating...";
        public const string NewTimesheetTitle = "New Entry";
        public const string EditTimesheetTitle = "Edit Entry";
        /// <summary>
        /// "{0}" is a composite-format slot filled by string.Format; with 7.5 the result is
        /// "Current value: 7.5".
        /// </summary>
        public const string TitleAmountValue = "Current value: {0}";
        /// <summary>
        /// "N" is the standard numeric format: it adds group separators and uses the culture's
        /// default number of decimals, so 1234.5 gives "1,234.50" under en-US.
        /// </summary>
        public const string ToStringDecimal = "N";
        public const string TitleAmount = "Amount";
        public const string SelectPayType = "Select Pay Type"; // Don't translate
        public const string SelectCosting = "Select Costing"; // Don't translate
        public const string DummyIdPayComponent = "-1"; // Don't translate
        public const int DummyIdChildrenModel = -1;

        public const string SavingTimesheet = "Saving timesheet...";
        public const string SavingTimesheetSuccess = "Timesheet has been saved.";
        public const string SavingTimesheetFailure = "Timesheet could not be saved.";
        public const string UpdatingTimesheetSuccess = "Timesheet has been updated.";
        public const string ErrorSelectPayType = "Please select a pay type.";
        public const string ErrorSelectAmount = "Please enter a valid timesheet amount.";
        public const string ErrorSelectDay = "Please select date within a valid pay run date range.";
        public const string DefaultStatus = "0";
        public const string TagAmountDialog = "HoursDialogFragment";
        public const string NoDemartment = "No departments found.";
        public const string AccessDenied = "Access denied";
        public const string ErrorSaveTimesheet = "A timesheet entry already exists for the same PGCP/day/costing/employee.";
        public const int MaxAmountNumber = 13;
        /// <summary>
        /// The four decimal places named here match the four "#" decimals of NumericFormatTimesheet
        /// and TimesheetValueFormat; keep them in step.
        /// </summary>
        public const string DecimalPlacesAllowed = "Only 4 decimal places allowed.";
        public const string PayComponents = "PayComponents";
        /// <summary>
        /// These hold HTML anchor markup rather than a bare address, so the text only becomes a
        /// link when it is rendered as HTML.
        /// </summary>
        public const string LinkDalroLioNz = "<a href =\"http://www.hr-portal-nz.example/Payroll-Software-HRIS/Employee-Self-Service\">http://www.hr-portal-nz.example</a>";
        public const string LinkDalroLioAu = "<a href =\"http://www.hr-portal-au.example/Payroll-Software-HRIS/Employee-Self-Service\">http://www.hr-portal-au.example</a>";
        public const string AustraliaCountry = "Australia"; // Don't translate
        public const string NewZealandCountry = "New Zealand"; // Don't translate

        //Timesheet Manager Approval
        public const string ApproveAll = "Approve All";
        public const string ApproveTimesheetTitle = "Approve";
        public const string AproveSelected = "Approve Selected";
        public const string WarningTitle = "Warning";
        public const string ApproveAllTimesheetConfirm = "Are you sure you want to approve all timesheet(s)?";
        public const string ApproveSelectTimesheetConfirm = "Are you sure you want to approve this timesheet?";
        public const string ErrorNotFound = "Not Found";
        public const string InternalError = "Internal Error";
        public const string CancelTitle = "Cancel";
        public const string NotifyTimesheetConfirm = "Are you sure you want to notify employees to enter their timesheets?";
        public const string ValueTimesheetUnit = " Hours";
        /// <summary>
        /// Int statuses for manager approval; their numbering differs from the string timesheet
        /// codes above.
        /// </summary>
        public const int NotSubmittedStatus = 2;
        public const int PendingApprovalStatus = 1;
        public const int ApprovedStatus = 3;
        /// <summary>
        /// The 255 limit is repeated in CommentLengthTimesheetAlert, so change both together.
        /// </summary>
        public const int MaxLengthComment = 255;
        public const string CommentLengthTimesheetAlert = "Please enter a comment with less than 255 characters.";
        public const string TypePayRunApprove = "PayRunApprove";
        public const string TypePayGroup = "PayGroup";
        public const string TitlePayGroup = "Select Pay Group";
        public const string ApproveTimesheetSuccess = "Timesheet has been approved.";
        public const string NotifyTimesheetSuccess = "Employees have been notified.";
        //Comment Timesheet
        public const string TitleComment = "Comment";

        //OK button
        public const string OkButton = "Ok";
        //PasswordErrorCheck
        public const string PasswordErrorToCheck = "assword";

        /// <summary>
        /// OnNewToken in the messaging service writes the newest FCM token to shared preferences
        /// under this key.
        /// </summary>
        public const string FcmTokenForDeviceRegistration = "FCMToken";
        public const string NotificationHubRegistrationId = "FCMRegistrationId";

        /// <summary>
        /// Used as the log tag when a push message arrives.
        /// </summary>
        public const string DalroLioBroadcastReceiverTag = "MyBroadcastReceiver-FCM";
        /// <summary>
        /// Shared-preference key for the running badge count, which OnMessageReceived reads,
        /// increments and writes back for every accepted message.
        /// </summary>
        public const string SharePrefNotificationBadgeNumber = "SharePrefNotificationBadgeNumber";
        /// <summary>
        /// Action of the local broadcast sent for each message accepted for the signed-in user.
        /// </summary>
        public const string DalroLioIncomingNotification = "DalroLioIncomingNotification";
        /// <summary>
        /// Notification channel id used on Android 8.0 and later. Android keeps a channel's user
        /// settings under its id, so changing this value creates a fresh channel.
        /// </summary>
        public const string PushNotificationChannelId = "100";
        public const string TimeEntriesExistMessage = "Time entries already exist on this day. If you choose to continue they will be deleted.";


        //LeaveRequestStatus
        public class LeaveRequestStatus
        {
            /// <summary>
            /// Display names paired with numeric ids 1 to 3, in the same order.
            /// </summary>
            public const string Pending = "Pending";
            public const string Approved = "Approved";
            public const string Withdrawn = "Withdrawn";

            public const int PendingId = 1;
            public const int ApprovedId = 2;
            public const int WithdrawnId = 3;
        }
    }
}
