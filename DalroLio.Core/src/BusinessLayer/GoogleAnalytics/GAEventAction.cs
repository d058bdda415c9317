/*
 * Names the actions that analytics events record, such as saving, approving, sharing or deep
 * linking.
 */
namespace DalroLio.Core.BusinessLayer.GoogleAnalytics
{
    public enum GAEventAction
    {
        /// <summary>
        /// Values count up from zero in declaration order, so Save is 0 and inserting a member
        /// shifts every later value.
        /// </summary>
        Save,
        Add,
        ApproveLeave,
        WithdrawLeave,
        Click,
        DeepLink,
        SubmitTimesheet,
        ApproveAllTimesheets,
        ApproveTimsheet,
        SendEmailNotifyTimesheets,
        View,
        Select,
        List,
        Share,
        ChangeRequest,
        DalroLioApp,
    }
}
