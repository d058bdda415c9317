/*
 * Fetches the latest app version from a fixed endpoint asynchronously and hands the string
 * response to the callback, or any failure to the error handler.
 */
using System;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public static class Configuration
    {
        #region Configuration
        const string _latestDalroLioVersionUrl = "/app/v/1/latestmypayversion";

        public static void GetLatestDalroLioVersion(Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            ApiRequest.GetAsync(_latestDalroLioVersionUrl, callback, errorHandler);
        }
        #endregion Configuration
    }
}
