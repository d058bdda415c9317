/*
 * Leave type summaries together with a flag saying whether the employee has a work pattern.
 */
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.Summary
{
    public class LeaveSummaryInfo
    {
        public bool HasWorkPattern { get; set; }

        public IList<LeaveTypeSummary> LeaveSummaries { get; set; }
    }
}
