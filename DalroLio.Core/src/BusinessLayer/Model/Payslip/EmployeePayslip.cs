/*
 * Serializable single payslip holding its lines, pay-packet id and type, DCDate and PEDate, plus
 * IsLast and IsLatest flags.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.Payslip
{
    [Serializable]
    public class EmployeePayslip
    {
        public DateTime DCDate { get; set; }

        public bool IsLast { get; set; }

        public bool IsLatest { get; set; }

        public IList<PayslipLine> Lines { get; set; }

        public int PayPacketId { get; set; }

        public string PayPacketType { get; set; }

        public DateTime PEDate { get; set; }
    }
}
