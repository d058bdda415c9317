using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.Summary
{
    /// <summary>
    /// A class that stores a variety of Home Screen information regarding current
    /// employee's Annual Leave and Payroll Status.
    /// </summary>
    public class SummaryInfo
    {
        /// <summary>
        /// HeaderLeaveTypeId selects which leave summary the home screen header features.
        /// </summary>
        public int HeaderLeaveTypeId { get; set; }
        public IList<LeaveTypeSummary> LeaveSummaries { get; set; }
        public NextPayDateInfo NextPayDateInfo { get; set; }
    }
}
