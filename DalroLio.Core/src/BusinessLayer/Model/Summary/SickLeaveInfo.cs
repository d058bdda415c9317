using System;

namespace DalroLio.Core.BusinessLayer.Model.Summary
{
    /// <summary>
    /// Sick leave taken so far, in both days and hours, as at EffectiveDate.
    /// </summary>
    [Serializable]
    public class SickLeaveInfo
    {
        public DateTime EffectiveDate { get; set; }

        public string LeaveType { get; set; }

        public decimal TakenInDays { get; set; }

        public decimal TakenInHours { get; set; }

        public string Unit { get; set; }
    }
}
