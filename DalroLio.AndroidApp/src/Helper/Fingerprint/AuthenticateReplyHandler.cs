/*
 * Reports an authentication outcome; the error text is null when the caller leaves it out.
 */
namespace DalroLio.AndroidApp.Helper.Fingerprint
{
    public delegate void AuthenticateReplyHandler(bool success, string error = null);
}
