/*
 * Loads and saves profile data. It fetches a list of form controls as at today, and a person's
 * form for a given template and date; that form is saved back through the same template and person
 * path.
 */
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.HR;
using DalroLio.Core.BusinessLayer.Model.PersonalDetails;
using System;
using System.Collections.Generic;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public static class Profile
    {
        
        #region Private API URLs
        const string _profileDetailsURL  = "/app/v/1/relevantdate/{0}/profile.json";
        const string _getPersonProfileURL = "/app/v/1/template/{0}/person/{1}?relevantdate={2}";
        const string _savePersonProfileURL = "/app/v/1/template/{0}/person/{1}";
        #endregion

        public static void GetProfileDetails(
            Action<IList<FormControlViewModel>> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            // The profile is requested as at today's date, written by ToDateStringForSubmit into
            // the path.
            ApiRequest.GetAsync<IList<FormControlViewModel>>(string.Format(_profileDetailsURL, DateTime.Today.ToDateStringForSubmit()),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void GetPersonalProfile(
            int templateId,
            int personId,
            DateTime relevantDate,
            Action<FormViewModel> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            // A date for which IsNullDateTime holds is replaced by today before formatting, so the
            // flagged value never reaches the query.
            if (relevantDate.IsNullDateTime())
            {
                relevantDate = DateTime.Today;
            }
            ApiRequest.GetAsync<FormViewModel>(string.Format(_getPersonProfileURL, templateId, personId, relevantDate.ToDateStringForSubmit()),
                callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static void SavePersonalProfile(int templateId,
            int personId,
            SaveViewModel savedData,
            Action<string> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            // The save URL has no date. savedData is posted as the body, and the server's reply
            // string goes to callback.
            ApiRequest.PostAsync<string>(string.Format(_savePersonProfileURL, templateId, personId), savedData,
                callback, errorHandler, null, ApiRequest.ApiType.DalroLio);
        }


    }
}
