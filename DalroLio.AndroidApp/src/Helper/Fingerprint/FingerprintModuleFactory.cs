/*
 * Creates fingerprint modules; its one method returns a new FingerprintGoogleModule for the
 * context.
 */
using Android.Content;

namespace DalroLio.AndroidApp.Helper.Fingerprint
{
    public sealed class FingerprintModuleFactory
    {
        public static FingerprintBaseModule CreateGoogleModuleInstance(Context context)
        {
            return new FingerprintGoogleModule(context);
        }
    }
}
