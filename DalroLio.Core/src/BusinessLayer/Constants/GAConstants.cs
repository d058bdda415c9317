/*
 * Collects the analytics tracking id and the fixed label texts for tracked user actions:
 * navigation drawer entries, deep links, leave actions and timesheet actions. Each label fits the
 * Label of a GAEvent.
 */
namespace DalroLio.Core.BusinessLayer.Constants
{
    public static class GAConstants
    {
        /// <summary>
        /// Unlike every other member here, this is a writable static field rather than a const, so
        /// the tracking id can be replaced at runtime.
        /// </summary>
        public static string GATrackingId = "YOUR_GA_TRACKING_ID";
        public const string NewLeaveLabel = "New Leave";
        public const string AddNewLeaveLabel = "Add New Leave";
        public const string MyLeaveNavDrawerLabel = "My Leave Navigation Drawer";
        public const string PayslipNavDrawerLabel = "Payslip Navigation Drawer";
        public const string ApproveLeaveNavDrawerLabel = "Approve Leave Navigation Drawer";
        public const string ApproveLeaveDeepLinkLabel = "Approve Leave Deep Link";
        public const string MyLeaveDeepLinkLabel = "My Leave Deep Link";
        public const string PayslipDeepLinkLabel = "Payslip Deep Link";
        public const string NotificationsDeepLinkLabel = "Notification Deep Link";
        public const string ShareLeaveRequestLabel = "Share Leave Request";
        public const string ChangeRequestPayrollSetupLabel = "Change Request PayrollSetup";
        public const string MyTimesheetNavDrawerLabel = "My Timesheet Navigation Drawer";
        public const string ApproveTimesheetNavDrawerLabel = "Approve Timesheet Navigation Drawer";
        public const string ApproveTimesheetLabel = "Approve Timesheet";
        public const string ApproveAllTimesheetLabel = "Approve All Timesheets";
        public const string SubmitTimesheetLabel = "Submit Timesheet";
        public const string SendEmailNotifyTimesheetLabel = "Send Email To Notify Timesheets";
    }
}
