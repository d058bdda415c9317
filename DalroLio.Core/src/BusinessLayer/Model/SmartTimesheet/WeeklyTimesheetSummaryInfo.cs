/*
 * Timesheet summary, with its frequency and start date, that carries a list of weekly totals.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    [Serializable]
    public class WeeklyTimesheetSummaryInfo: TimesheetSummaryInfo
    {
        public IList<WeeklyTimesheetInfo> WeeklyTimeSheetInfos { get; set; }
    }
}
