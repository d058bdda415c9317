/*
 * Serializable leave taken on one day, in hours and in days, with the leave type name and the
 * employee id as a string.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class Leave
    {
        public DateTime Day { get; set; }

        public decimal LeaveHours { get; set; }

        public decimal LeaveDays { get; set; }

        public string LeaveTypeName { get; set; }

        public string EmployeeId { get; set; }
    }
}
