/*
 * Serializable payload pairing a list of employee codes with one daily timesheet; the constructor
 * fills both so neither starts null.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class ApproveTimesheetModel
    {
        public IList<string> EmployeeCodes { get; set; }

        public DailyTimesheet DailyTimesheet { get; set; }

        public ApproveTimesheetModel()
        {
            EmployeeCodes = new List<string>();
            DailyTimesheet = new DailyTimesheet();
        }
    }
}
