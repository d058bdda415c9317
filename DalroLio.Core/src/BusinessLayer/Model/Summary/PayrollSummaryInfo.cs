using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.Summary
{
    /// <summary>
    /// A class that stores the information for the latest payday in company's payroll.
    /// </summary>
    public class PayrollSummaryInfo
    {
        public float TotalEarnings;

        /// <summary>
        /// A formatted warning message.
        /// </summary>
        public String Warning;

        public IList<DeductionInfo> Deductions;

        /// <summary>
        /// A zero total renders as "$" alone. 1234.5 renders as "$1,234.5", because the # places
        /// drop trailing zeros.
        /// </summary>
        public String DisplayTotalEarningsString()
        {
            return "$" + string.Format("{0:#,###.##}", TotalEarnings);
        }
    }
}
