/*
 * Serializable base timesheet entry with a date, start and end times, hours, a status and a
 * Version byte array.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    [Serializable]
    public class BaseSmartTimesheetEntry
    {
        public DateTime Date {get; set;}

        public TimeSpan EndTime {get; set;}

        public decimal Hours {get; set;}

        public TimeSpan StartTime {get; set;}

        public EntryStatus Status {get; set;}

        public byte[] Version {get; set;}

        /// <summary>
        /// Numbering starts at 1, so an unset status of 0 matches no named value.
        /// </summary>
        public enum EntryStatus
        {
            Open = 1,
            Submitted = 2,
            Approved = 3
        }
    }
}
