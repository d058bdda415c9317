/*
 * Steps between payslips relative to a known pay packet id, and asks the server to email a given
 * payslip.
 */
using DalroLio.Core.BusinessLayer.Model.Payslip;
using System;
using System.Collections.Generic;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public static class Payslip
    {
        #region Private API URLs

        const string _getEarlierPayslipURL = "/app/v/1/paypacket/{0}/previous/false/getpayslip.json";
        const string _getLaterPayslipURL = "/app/v/1/paypacket/{0}/previous/true/getpayslip.json";
        const string _emailPayslipURL = "/app/v/1/paypacket/{0}/emailpayslip.json";

        #endregion

        /// <summary>
        /// Requests the payslip next to lastPayPacketId with the previous segment set to false;
        /// GetLaterPayslip sends true, and that flag is the only difference between them.
        /// </summary>
        public static void GetEarlierPayslip(
            int lastPayPacketId,
            Action<EmployeePayslip> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<EmployeePayslip>(string.Format(_getEarlierPayslipURL, lastPayPacketId),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetLaterPayslip(
            int lastPayPacketId,
            Action<EmployeePayslip> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<EmployeePayslip>(string.Format(_getLaterPayslipURL, lastPayPacketId),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void EmailPayslip(int currentPayPacketId,
            Action<string> callback,
            Func<Exception, string, Boolean> errorHandler,
            string password = null)
        {
            var url = string.Format(_emailPayslipURL, currentPayPacketId);

            // The header is added only for a non-null password, so an empty string still sends an
            // empty header while null sends none. The post body itself is an empty string.
            var headers = new Dictionary<string, string>();
            if (password != null)
                headers["x-payslip-password"] = password;

            ApiRequest.PostAsync<string>(url, string.Empty, callback, errorHandler, headers,
                ApiRequest.ApiType.DalroLio);
        }
    }
}
