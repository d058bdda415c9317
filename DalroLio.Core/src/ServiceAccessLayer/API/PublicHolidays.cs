/*
 * Lists the countries the service knows, and fetches one country's public holidays for a given
 * date.
 */
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;
using System;
using System.Collections.Generic;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public static class PublicHolidays
    {
        #region Private API URLs
        const string _getCountriesUrl = "/app/v/1/countries.json";
        const string _getPublicHolidaysUrl = "/app/v/1/countries/{0}/publicholidays?relevantdate={1}";

        #endregion
        /// <summary>
        /// The country list comes from a fixed URL with no parameters.
        /// </summary>
        public static void GetCountries(
            Action<IList<CountryInfo>> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<IList<CountryInfo>>(_getCountriesUrl,
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetPublicHolidays(
            DateTime relevantDate,
            string countryCode,
            Action<IList<PublicHolidayInfo>> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            // countryCode goes into the path exactly as passed, and ToDateStringForSubmit writes
            // the date into the relevantdate query value. The parsed holiday list then goes to
            // callback.
            ApiRequest.GetAsync<IList<PublicHolidayInfo>>(string.Format(_getPublicHolidaysUrl, countryCode, relevantDate.ToDateStringForSubmit()),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }
    }
}
