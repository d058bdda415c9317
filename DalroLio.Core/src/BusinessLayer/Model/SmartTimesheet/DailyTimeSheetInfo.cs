/*
 * Adds an integer Id and job cost box display names to the base timesheet entry.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    [Serializable]
    public class DailyTimeSheetInfo : BaseSmartTimesheetEntry
    {
        public int Id { get; set; }

        public string[] JobCostBoxDisplayName { get; set; }
    }
}
