/*
 * Base for fingerprint authentication modules. Subclasses supply the status check, the support
 * check and start and stop of authentication. This class keeps the state they share: context,
 * reply callback, dialog fragment, failed-attempt count and lock-out flag. It also shows and
 * dismisses the fingerprint dialog on the context's activity. GetDeviceTouchIdStatus asks the
 * subclass for a status only after it confirms support.
 */
using AndroidX.AppCompat.App;
using Android.Content;
using DalroLio.AndroidApp.Helper.Fingerprint.UI;

namespace DalroLio.AndroidApp.Helper.Fingerprint
{
    public abstract class FingerprintBaseModule
    {
        public const string KEY_IS_SPASS_SUPPORTED = "KeyIsSpassSupported";
        public const string KEY_IS_ALREADY_CHECKED_SPASS = "KeyIsAlreadyCheckedSpass";

        protected AuthenticateReplyHandler _authenticationReplyCallback;
        protected FingerprintDialogFragment _dialog;
        protected Context _context;
        protected int _failedTime;
        protected bool _lockedOut;

        public abstract FingerprintStatus GetFingerprintStatus();

        public abstract bool StartAuthenticate(AuthenticateReplyHandler callback);

        public abstract bool StopAuthenticate();

        public abstract bool IsSupportedTouchId();

        public abstract bool IsProcessingAuthentication();

        protected FingerprintBaseModule(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// Null when the context is not an AppCompatActivity; IsDialogShowing then reports false.
        /// </summary>
        protected AppCompatActivity Activity => _context as AppCompatActivity;

        protected void DismissDialog()
        {
            _dialog?.Dismiss();
        }

        protected bool IsDialogShowing()
        {
            // Finds the dialog by its tag in the fragment manager rather than through _dialog, so
            // it also sees a dialog added by another instance.
            return Activity?.SupportFragmentManager.FindFragmentByTag(FingerprintDialogFragment.TAG) != null;
        }

        protected void ShowDialog()
        {
            if (_dialog == null)
                _dialog = new FingerprintDialogFragment();
            // The lazily created fragment is reused, and the IsAdded check keeps it from being
            // shown twice. An IllegalStateException from Show is swallowed, so the dialog just
            // does not appear.
            if (!_dialog.IsAdded)
            {
                try
                {
                    _dialog.Show(Activity.SupportFragmentManager, FingerprintDialogFragment.TAG);
                }
                catch (Java.Lang.IllegalStateException)
                {
                }
            }
        }
        public void ReleaseFingerprint()
        {
            DismissDialog();
        }

        public FingerprintStatus GetDeviceTouchIdStatus()
        {
            if (IsSupportedTouchId())
                return GetFingerprintStatus();
            else
                return FingerprintStatus.NotSupportTouchId;
        }
    }
}
