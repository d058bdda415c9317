using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class TimesheetConfig
    {
        /// <summary>
        /// The days the entries are for
        /// </summary>
        public IList<DayTimesheetConfig> Days { get; set; }

        /// <summary>
        /// HomeCostBox and JobCostBox hold the cost box choices that the entries can be costed
        /// against.
        /// </summary>
        public ChildrenModel HomeCostBox { get; set; }

        public ChildrenModel JobCostBox { get; set; }

        /// <summary>
        /// The pay components available for the entries
        /// </summary>
        public IList<PayComponent> PayComponents { get; set; }
    }
}
