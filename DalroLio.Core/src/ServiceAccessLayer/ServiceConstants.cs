namespace DalroLio.Core.ServiceAccessLayer
{
    /// <summary>
    /// Service addresses for the live and test environments.
    /// </summary>
    public static class ServiceConstants
    {
        /// <summary>
        /// Set IS_LIVE = true to use DalroLio services hosted in production env
        /// Set IS_LIVE = false to use DalroLio services hosted in test env
        /// </summary>
        public const bool IS_LIVE = true;

        /// <summary>
        /// The base URL has no trailing slash, so paths joined to it have to start with one.
        /// </summary>
        public static class DalroLio
        {
            public const string BaseUrl = "https://www.selvavandirectaccess.co.nz/1/api";

            /// <summary>
            /// Plain http, meant for a local test host only.
            /// </summary>
            public const string TestEnvironmentUrl = "http://dev-workstation.example/DalroLio.API.Web";
        }
    }
}
