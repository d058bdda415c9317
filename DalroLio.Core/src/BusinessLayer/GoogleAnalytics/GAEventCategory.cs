/*
 * Names the feature areas, from leave and payslips to timesheets and notifications, that analytics
 * events are grouped under.
 */
namespace DalroLio.Core.BusinessLayer.GoogleAnalytics
{
    public enum GAEventCategory
    {
        LeaveRequest,
        MyLeave,
        ApproveLeave,
        Payslip,
        Balances,
        ShareLeaveRequest,
        PayrollSetup,
        MyTimesheet,
        ApproveTimesheet,
        Notification,
    }
}
