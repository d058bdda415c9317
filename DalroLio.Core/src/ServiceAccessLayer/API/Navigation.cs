/*
 * Fetches the signed-in user's access information from one endpoint. Both overloads call the same
 * URL and differ only in how the result comes back: through a callback, or as a Task the caller
 * awaits.
 */
using DalroLio.Core.BusinessLayer.Model.Navigation;
using System;
using System.Threading.Tasks;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    /// <summary>
    /// Works out which parts of DalroLio the signed-in user may reach.
    /// </summary>
    public static class Navigation
    {

        #region Private API URLs

        private const string DALROLIO_ACCESS_URL = "/app/v/1/DalroLioAccess";
        #endregion

        public static void GetDalroLioAccessInfo(Action<DalroLioAccessInfo> callback,
            Func<Exception, string, Boolean> errorHandler)
        {
            ApiRequest.GetAsync<DalroLioAccessInfo>(DALROLIO_ACCESS_URL, callback, errorHandler, ApiRequest.ApiType.DalroLio);
        }

        public static Task<DalroLioAccessInfo> GetDalroLioAccessInfo(Func<Exception, string, bool> errorHandler)
        {
            return ApiRequest.GetAsync<DalroLioAccessInfo>(DALROLIO_ACCESS_URL, errorHandler, ApiRequest.ApiType.DalroLio);
        }
    }
}
