/*
 * Wraps the assign-proxy endpoints: one fetches the proxies available to a person over a date
 * range, and the other posts a chosen assignment. Both pass the work to ApiRequest and answer
 * through the caller's callback and error handler, not through a return value.
 */
using System;
using System.Collections.Generic;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.AssignProxy;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public class AssignProxy
	{
        #region AssignProxy

        const string API_GET_ASSIGN_PROXY = "/app/v/1/availableproxy?personid={0}&startdate={1}&enddate={2}";
        const string API_ASSIGN_PROXY = "/app/v/1/assignproxy";

        public static void GetListAssignProxy(int personId, DateTime startDate, DateTime endDate
            , Action<IList<EmployeeAssignProxy>> callback, Func<Exception, string, bool> errorHandler)
        {
            // Fills the template slots in order: person id, then start date, then end date.
            ApiRequest.GetAsync(string.Format(API_GET_ASSIGN_PROXY, personId, startDate.ToDateStringForSubmit(),
                endDate.ToDateStringForSubmit()), callback, errorHandler);
        }

        public static void CallAssignProxy(AssignProxyModel assignProxyModel, Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            ApiRequest.PostAsync(API_ASSIGN_PROXY, assignProxyModel, callback, errorHandler);
        }
        #endregion AssignProxy
    }
}
