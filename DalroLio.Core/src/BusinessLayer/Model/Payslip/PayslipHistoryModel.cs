/*
 * Serializable page of payslips, with flags telling whether earlier or later payslips exist beyond
 * this list.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.Payslip
{
    [Serializable]
    public class PayslipHistoryModel
    {
        public bool FuturePayslipsExist { get; set; }

        public bool PastPayslipsExist { get; set; }

        public IList<EmployeePayslip> Payslips { get; set; }
    }
}
