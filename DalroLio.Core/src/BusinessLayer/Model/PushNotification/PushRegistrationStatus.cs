/*
 * Reports the outcome of a push registration and separates platform failures from backend
 * failures.
 */
namespace DalroLio.Core.BusinessLayer.Model.PushNotification
{
    public enum PushRegistrationStatus
    {
        /// <summary>
        /// Success comes first, so it is value 0 and the default.
        /// </summary>
        Success, PushPlatformFail, PushBackendFail, UnregisterFailed
    }
}
