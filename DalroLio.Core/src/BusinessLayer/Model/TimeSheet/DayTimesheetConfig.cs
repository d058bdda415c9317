/*
 * Configuration for one timesheet day, holding only its date.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    public class DayTimesheetConfig
    {
        public DateTime Day { get; set; }
    }
}
