/*
 * Serializable wrapper holding a single pay run id.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{    
    [Serializable]
    public class NotifyTimesheetModel
    {
        public int PayRunId { get; set; }
    }
}
