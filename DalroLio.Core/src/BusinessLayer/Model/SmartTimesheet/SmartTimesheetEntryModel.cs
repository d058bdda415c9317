/*
 * Editable timesheet entry that adds comments, an optional job cost box id, a read-only flag and
 * an optional Id.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    [Serializable]
    public class SmartTimesheetEntryModel: BaseSmartTimesheetEntry
    {
        public string Comments { get; set; }

        public int? Id { get; set; }

        public bool IsReadOnly { get; set; }

        public int? JobCostBoxId { get; set; }

        /// <summary>
        /// An entry counts as saved only when Id has a positive value; null, 0 or a negative number
        /// count as unsaved.
        /// </summary>
        public bool HasBeenSaved()
        {
            return this.Id != null && this.Id > 0;
        }
    }
}
