/*
 * Reads the employee's payroll setup: bank accounts, payroll or workplace giving entries,
 * KiwiSaver details and superannuation details. Each is one GET whose parsed result goes to
 * callback. The class keeps no state and all its members are static, so it is used without an
 * instance.
 */
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.PayrollSetup;
using System;
using System.Collections.Generic;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public class PayrollSetup
    {
        const string GET_BANK_ACCOUNT_DETAILS = "/app/v/1/dcbankaccountdetails";
        const string GET_PAYROLL_GIVING_OR_WORKPLACE_GIVING_DETAILS = "/app/v/1/givings";
        const string GET_KIWISAVER_DETAILS = "/app/v/1/kiwisaverdetails";
        const string GET_SUPPERANNUATION_DETAILS = "/app/v/1/superannuationdetails";

        public static void GetBankAccountDetail(
            Action<IList<AccountBankDetailsModel>> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            // Bank details come back as a list of account models, not a single one.
            ApiRequest.GetAsync<IList<AccountBankDetailsModel>>(GET_BANK_ACCOUNT_DETAILS,
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        /// <summary>
        /// Giving details also arrive as a list, while the KiwiSaver and superannuation calls below
        /// each return a single model.
        /// </summary>
        public static void GetGivingDetails(
            Action<IList<GivingDetailsModel>> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<IList<GivingDetailsModel>>(string.Format(GET_PAYROLL_GIVING_OR_WORKPLACE_GIVING_DETAILS, DateTime.Today.ToDateStringForSubmit()),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetKiwisaverDetails(
    Action<KiwiSaverDetailsModel> callback,
    Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<KiwiSaverDetailsModel>(string.Format(GET_KIWISAVER_DETAILS, DateTime.Today.ToDateStringForSubmit()),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetSuperannuationDetails(
    Action<SuperannuationDetailsModel> callback,
    Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<SuperannuationDetailsModel>(string.Format(GET_SUPPERANNUATION_DETAILS, DateTime.Today.ToDateStringForSubmit()),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }
    }
}
