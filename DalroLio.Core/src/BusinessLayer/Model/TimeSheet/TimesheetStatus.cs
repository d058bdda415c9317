namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    /// <summary>
    /// Values of Row.Status (1 pending approval, 2 not submitted, 3 approved). A timesheet that
    /// was saved but not submitted is not submitted, so SaveOnly shares that value.
    /// </summary>
    public static class TimesheetStatus
    {
        public const int NotSubmitted = 2;
        public const int SaveOnly = NotSubmitted;
        public const int Approved = 3;
    }
}
