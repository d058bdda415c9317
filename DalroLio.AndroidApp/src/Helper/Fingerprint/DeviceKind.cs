/*
 * Device categories: none, Samsung, or any other kind of device.
 */
namespace DalroLio.AndroidApp.Helper.Fingerprint
{
    public enum DeviceKind
    {
        None,
        Samsung,
        Other
    }
}
