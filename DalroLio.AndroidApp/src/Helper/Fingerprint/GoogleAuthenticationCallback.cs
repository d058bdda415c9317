/*
 * Relays the four FingerprintManagerCompat authentication callbacks to an
 * IGoogleFingerAuthenticationCallback. Each override lets the base class run first, then forwards
 * the same arguments to _handler. _handler is a public field that is used directly, so it must be
 * assigned before any callback arrives.
 */
using AndroidX.Core.Hardware.Fingerprint;
using Java.Lang;

namespace DalroLio.AndroidApp.Helper.Fingerprint
{
    class GoogleAuthenticationCallback : FingerprintManagerCompat.AuthenticationCallback
    {
        public IGoogleFingerAuthenticationCallback _handler;

        public override void OnAuthenticationError(int errMsgId, ICharSequence errString)
        {
            base.OnAuthenticationError(errMsgId, errString);
            _handler.OnAuthenticationError(errMsgId, errString);
        }

        public override void OnAuthenticationHelp(int helpMsgId, ICharSequence helpString)
        {
            base.OnAuthenticationHelp(helpMsgId, helpString);
            _handler.OnAuthenticationHelp(helpMsgId, helpString);
        }

        public override void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result)
        {
            base.OnAuthenticationSucceeded(result);
            _handler.OnAuthenticationSucceeded(result);
        }

        public override void OnAuthenticationFailed()
        {
            base.OnAuthenticationFailed();
            _handler.OnAuthenticationFailed();
        }
    }
}
