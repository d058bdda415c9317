/*
 * Fetches a pay summary for a date range. ToDateTimeSqlFormat writes both ends into the fromdate
 * and todate query values, and the parsed PayrollSummaryInfo goes to callback.
 */
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.Summary;
using System;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public static class PayrollSummary
    {
        const string GET_PAYROLL_SUMMARY_INFO = "/app/v/2/payrollsummary?fromdate={0}&todate={1}";
        public static void GetPayrollSummary(
            DateTime startDate, 
            DateTime endDate,
            Action<PayrollSummaryInfo> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<PayrollSummaryInfo>(
                string.Format(GET_PAYROLL_SUMMARY_INFO, startDate.ToDateTimeSqlFormat(), endDate.ToDateTimeSqlFormat()),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }
    }
}
