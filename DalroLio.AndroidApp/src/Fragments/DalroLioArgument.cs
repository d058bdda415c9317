/*
 * Holds the string keys under which fragments put values into Android Bundles and read them back,
 * both as fragment arguments and as saved instance state. LeaveSummaryFragment, for one, reads
 * AnnualLeaveInfo, SummaryInfo and AvailableLeaveTypes from whichever of those two sources is
 * present.
 */
namespace DalroLio.AndroidApp.Fragments
{
    public class DalroLioArgument
    {
        /// <summary>
        /// Most keys use nameof, so each key string equals the constant's own identifier, and
        /// renaming the constant changes the key everywhere it is used.
        /// </summary>
        public const string SetupPin = nameof(SetupPin);
        /// <summary>
        /// This value is a camel-case literal rather than nameof, so it stays the same if the
        /// constant is renamed.
        /// </summary>
        public const string PasswordKey = "passwordKey";
        public const string PasswordLogin = nameof(PasswordLogin);
        public const string IsConfirmPin = nameof(IsConfirmPin);
        public const string IsFromPinPrompt = nameof(IsFromPinPrompt);
        public const string PinNumber = nameof(PinNumber);
        public const string IsForPushNotifications = nameof(IsForPushNotifications);
        public const string ShowLeaveBalancesOnPayDayScreen = nameof(ShowLeaveBalancesOnPayDayScreen);
        public const string UseLeaveReasons = nameof(UseLeaveReasons);
        public const string IsMyLeave = nameof(IsMyLeave);
        public const string IsNewLeave = nameof(IsNewLeave);
        public const string NameApproveLeave = nameof(NameApproveLeave);
        public const string LeaveRequestStatus = nameof(LeaveRequestStatus);
        public const string InitialLeaveRequest = nameof(InitialLeaveRequest);
        public const string LeaveRequests = nameof(LeaveRequests);
        public const string LeaveUnit = nameof(DialogTitle);
        public const string Hours = nameof(Hours);
        public const string SummaryInfo = nameof(SummaryInfo);
        public const string AnnualLeaveInfo = nameof(AnnualLeaveInfo);
        public const string AvailableLeaveTypes = nameof(AvailableLeaveTypes);
        /// <summary>
        /// The key string is "LeaveDetailsTab", not the constant's name, so renaming the constant
        /// leaves the key unchanged.
        /// </summary>
        public const string LeaveDetailsDefaultTab = "LeaveDetailsTab";

        public const string IsMyTimesheet = nameof(IsMyTimesheet);
        public const string IsNewTimesheet = nameof(IsNewTimesheet);
        public const string PayRunId = nameof(PayRunId);
        public const string IsSalaried = nameof(IsSalaried);
        public const string EmployeeId = nameof(EmployeeId);
        public const string EmployeeCode = nameof(EmployeeCode);
        public const string SelectTimesheet = nameof(SelectTimesheet);
        public const string PayrunStatus = nameof(PayrunStatus);
        public const string PayrunLocked = nameof(PayrunLocked);
        public const string InitialTimesheet = nameof(InitialTimesheet);
        public const string TimesheetWorkPattern = nameof(TimesheetWorkPattern);
        public const string ApproveTimesheet = nameof(ApproveTimesheet);
        public const string TimesheetStatus = nameof(TimesheetStatus);

        /// <summary>
        /// The key string is the literal "Action", not the constant's name.
        /// </summary>
        public const string PushNotificationAction = "Action";

        public const string OTP = nameof(OTP);
        public const string DialogTitle = nameof(DialogTitle);
        public const string RadioListItems = nameof(RadioListItems);
        public const string RadioCheckedItem = nameof(RadioCheckedItem);

        /// <summary>
        /// These keys also use nameof, so each key string is the identifier itself.
        /// </summary>
        public const string PersonId = nameof(PersonId);
        public const string NameReportee = nameof(NameReportee);
        public const string TemplateId = nameof(TemplateId);
    }
}
