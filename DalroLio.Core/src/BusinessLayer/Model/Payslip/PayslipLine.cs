/*
 * Serializable payslip row: a component name and decimal amount under a ComponentCategoryGroup,
 * plus leave name and amount as text and a summary.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.Payslip
{
    [Serializable]
    public class PayslipLine
    {
        public ComponentCategoryGroup Category { get; set; }

        public decimal ComponentAmount { get; set; }

        public string ComponentName { get; set; }

        public string LeaveAmount { get; set; }

        public string LeaveName { get; set; }

        public string Summary { get; set; }
    }
}
