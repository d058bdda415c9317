/*
 * Serializable weekly total holding a date range, decimal hours and the EntryStatus shared with
 * BaseSmartTimesheetEntry.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    [Serializable]
    public class WeeklyTimesheetInfo
    {
        public DateTime EndDate { get; set; }
        public decimal Hours { get; set; }
        public DateTime StartDate { get; set; }
        public BaseSmartTimesheetEntry.EntryStatus Status { get; set; }
    }
}
