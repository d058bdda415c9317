/*
 * Lists the kinds of push notification for leave, timesheet and other events. Values count from
 * zero in declaration order, so Payslip is 0 and the default, and None is 13.
 */
namespace DalroLio.Core.BusinessLayer.Model.PushNotification
{
    public enum PushNotificationType
    {
        Payslip, PendingLeave, ApprovedLeave, EmployeeUpdateLeave, ApproverUpdateLeave, EmployeeWithdrawLeave, ApproverWithdrawLeave,
        AssignedAsProxy, EmployeeSubmitTimesheet, EmployeeReSubmitTimesheet, ManagerEditedOrApprovedTimesheet, ManagerApproveTimesheetReminder, EmployeeEnterTimesheetReminder,
        None, TwoFactorAuthenticationRequest, Silent, LeaveDenied, AdHoc
    }
}
