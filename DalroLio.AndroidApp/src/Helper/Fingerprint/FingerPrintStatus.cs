/*
 * Three fingerprint states, going from no support to touch id present to touch id enrolled.
 */
namespace DalroLio.AndroidApp.Helper.Fingerprint
{
    public enum FingerprintStatus
    {
        NotSupportTouchId,
        HasTouchId,
        HasEnrolledTouchId
    }
}
