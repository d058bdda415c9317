/*
 * Serializable submission that pairs one DailyTimesheet with a list of employee codes; the only
 * constructor takes both.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class SubmitTimesheetModel
    {
        public DailyTimesheet DailyTimesheet { get; set; }

        public IList<string> EmployeeCodes { get; set; }

        public SubmitTimesheetModel(DailyTimesheet dailyTimesheet, IList<string> employeeCodes)
        {
            DailyTimesheet = dailyTimesheet;
            EmployeeCodes = employeeCodes;
        }
    }
}
