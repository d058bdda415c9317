/*
 * Timesheet summary, with its frequency and start date, that carries a list of daily timesheet
 * entries.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    [Serializable]
    public class DailyTimesheetSummaryInfo : TimesheetSummaryInfo
    {
        public IList<DailyTimeSheetInfo> DailyTimeSheetInfos { get; set; }
    }
}
