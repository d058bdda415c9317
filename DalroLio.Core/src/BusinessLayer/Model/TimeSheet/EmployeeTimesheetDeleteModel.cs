/*
 * Serializable list of timesheet value ids to delete; the constructor starts it empty, so callers
 * can Add without a null check.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class EmployeeTimesheetDeleteModel
    {
        public List<int> EmployeeTimesheetValueIdsToDelete { get; set; }

        public EmployeeTimesheetDeleteModel()
        {
            EmployeeTimesheetValueIdsToDelete = new List<int>();
        }
    }
}
