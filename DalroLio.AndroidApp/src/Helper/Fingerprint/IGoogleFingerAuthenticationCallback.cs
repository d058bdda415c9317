/*
 * Callback contract for fingerprint authentication through FingerprintManagerCompat. Error and
 * help events carry an id and a text, and success carries the authentication result. Failure is
 * reported by two methods, one without details and one with a message.
 */
using Android.OS;
using Android.Content;
using AndroidX.Core.Hardware.Fingerprint;
using Java.Lang;
using FingerprintManagerCompat = AndroidX.Core.Hardware.Fingerprint.FingerprintManagerCompat;
using Android.Hardware.Fingerprints;

namespace DalroLio.AndroidApp.Helper.Fingerprint
{
    interface IGoogleFingerAuthenticationCallback
    {
        void OnAuthenticationError(int errMsgId, ICharSequence errString);
        void OnAuthenticationHelp(int helpMsgId, ICharSequence helpString);
        void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result);
        void OnAuthenticationFailed();
        void OnFailedAuthentication(string message);
    }
}
