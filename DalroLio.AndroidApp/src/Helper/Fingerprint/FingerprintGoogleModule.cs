/*
 * Runs fingerprint authentication through the AndroidX fingerprint manager, using a cipher bound
 * to a key in the Android Keystore. The constructor gathers the manager, keyguard, keystore, key
 * generator and cipher. StartAuthenticate creates a fresh key, initialises the cipher for
 * encryption, starts the scan with a cancellation signal and shows the dialog.
 * GoogleAuthenticationCallback forwards scan results to the callback methods here, which update
 * the dialog and report to the reply handler. The _isProcessing and _selfCancelled flags and the
 * failure count are shared between starting, stopping and these callbacks.
 */
using System;
using System.IO;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Security.Keystore;
using Android.Views.Accessibility;
using AndroidX.Core.Hardware.Fingerprint;
using Java.Lang.Reflect;
using Java.Security;
using Javax.Crypto;
using DalroLio.Core.ServiceAccessLayer;
using DalroLio.AndroidApp.Helper.Fingerprint.UI;

namespace DalroLio.AndroidApp.Helper.Fingerprint;

public class FingerprintGoogleModule : FingerprintBaseModule, IGoogleFingerAuthenticationCallback
{
    public new static readonly int FINGERPRINT_PERMISSION_REQUEST_CODE = 0;

    public new Android.Content.Context Context { get; set; }
    static readonly string KEY_NAME = "SELVAVAN_KEY";

    FingerprintManagerCompat _fingerprintManager;

    KeyguardManager _keyguardManager { get; set; }
    KeyStore _keyStore { get; set; }
    KeyGenerator _keyGenerator { get; set; }
    Cipher _cipher { get; set; }

    private bool _isProcessing;

    AndroidX.Core.OS.CancellationSignal _cancellationSignal;
    /// <summary>
    /// Receives the fingerprint manager's callbacks and passes them to this object once the
    /// constructor sets its handler.
    /// </summary>
    GoogleAuthenticationCallback _googleAuthenticationBridge = new GoogleAuthenticationCallback();
    /// <summary>
    /// Reset to false at each start, and stays true after StopAuthenticate until the next start.
    /// </summary>
    private bool _selfCancelled;

    public FingerprintGoogleModule(Android.Content.Context context) : base(context)
    {
        this.Context = context;
        this.ProvidesFingerprintManager(context);
        this._keyguardManager = this.ProvidesKeyguardManager(context);
        this._keyStore = this.ProvidesKeystore();

        // Without a keystore the key generator, cipher and callback handler stay unset, so
        // CreateKey fails inside StartAuthenticate and it returns false.
        if (_keyStore != null)
        {
            this._keyGenerator = this.ProvidesKeyGenerator();
            this._cipher = this.ProvidesCipher(_keyStore);
            this._googleAuthenticationBridge._handler = this;
        }
    }

    public FingerprintManagerCompat ProvidesFingerprintManager(Context context)
    {
        // Created once and cached in _fingerprintManager, so later calls return the same instance.
        return _fingerprintManager ?? (_fingerprintManager = FingerprintManagerCompat.From(context));
    }

    public KeyguardManager ProvidesKeyguardManager(Context context)
    {
        return context.GetSystemService(Context.KeyguardService) as KeyguardManager;
    }

    public KeyStore ProvidesKeystore()
    {
        // Returns null when the AndroidKeyStore type is not available; the constructor checks for
        // that null.
        try
        {
            return Java.Security.KeyStore.GetInstance("AndroidKeyStore");
        }
        catch (Java.Security.KeyStoreException e)
        {
        }

        return null;
    }

    public KeyGenerator ProvidesKeyGenerator()
    {
        try
        {
            return Javax.Crypto.KeyGenerator.GetInstance("AES", "AndroidKeyStore");
        }
        catch (Java.Security.NoSuchAlgorithmException e)
        {
        }
        catch (Java.Security.NoSuchProviderException e)
        {
        }

        return null;
    }

    public Cipher ProvidesCipher(KeyStore keyStore)
    {
        try
        {
            // AES in CBC mode with PKCS7 padding, the same block mode and padding CreateKey puts
            // on the key, so the cipher can be initialised with that key.
            return Javax.Crypto.Cipher.GetInstance("AES/CBC/PKCS7Padding");
        }
        catch (Java.Security.NoSuchAlgorithmException e)
        {
        }
        catch (Javax.Crypto.NoSuchPaddingException e)
        {
        }

        return null;
    }

    bool InitCipher()
    {
        try
        {
            // Loading with a null parameter opens the AndroidKeyStore provider before any key can
            // be read.
            _keyStore.Load(null);
            var key = _keyStore.GetKey(KEY_NAME, null);
            _cipher.Init(CipherMode.EncryptMode, key);
            return true;
        }
        catch (KeyPermanentlyInvalidatedException e)
        {
            // An invalidated key returns false rather than throwing; every other keystore or key
            // error below is wrapped in a Java.Lang.Exception.
            return false;
        }
        catch (KeyStoreException e)
        {
            throw new Java.Lang.Exception("Failed to init Cipher", e);
        }
        catch (Java.Security.Cert.CertificateException e)
        {
            throw new Java.Lang.Exception("Failed to init Cipher", e);
        }
        catch (UnrecoverableKeyException e)
        {
            throw new Java.Lang.Exception("Failed to init Cipher", e);
        }
        catch (Java.IO.IOException e)
        {
            throw new Java.Lang.Exception("Failed to init Cipher", e);
        }
        catch (NoSuchAlgorithmException e)
        {
            throw new Java.Lang.Exception("Failed to init Cipher", e);
        }
        catch (InvalidKeyException e)
        {
            throw new Java.Lang.Exception("Failed to init Cipher", e);
        }
    }

    /// <summary>
    /// Each call generates a key under the same KEY_NAME, replacing the previous one. The key
    /// requires user authentication, so it can be used only after a fingerprint match.
    /// </summary>
    void CreateKey()
    {
        try
        {
            _keyStore.Load(null);
            var builder = new KeyGenParameterSpec.Builder(KEY_NAME,
                    KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt)
                .SetBlockModes(KeyProperties.BlockModeCbc)
                .SetUserAuthenticationRequired(true)
                .SetEncryptionPaddings(KeyProperties.EncryptionPaddingPkcs7);
            _keyGenerator.Init(builder.Build());
            _keyGenerator.GenerateKey();
        }
        catch (NoSuchAlgorithmException e)
        {
            throw new Java.Lang.Exception(e);
        }
        catch (InvalidAlgorithmParameterException e)
        {
            throw new Java.Lang.Exception(e);
        }
        catch (Java.Security.Cert.CertificateException e)
        {
            throw new Java.Lang.Exception(e);
        }
        catch (Java.IO.IOException e)
        {
            throw new Java.Lang.Exception(e);
        }
    }

    public override FingerprintStatus GetFingerprintStatus()
    {
        // Only enrolment is checked here, so a device with no enrolled fingerprint gets
        // HasTouchId; whether the hardware exists is reported by IsSupportedTouchId.
        if (_fingerprintManager.HasEnrolledFingerprints)
            return FingerprintStatus.HasEnrolledTouchId;

        return FingerprintStatus.HasTouchId;
    }

    public override bool StartAuthenticate(AuthenticateReplyHandler callback)
    {
        // A second call while a scan runs starts nothing, reports true and keeps the first
        // caller's handler.
        if (_isProcessing)
            return true;

        this._authenticationReplyCallback = callback;
        // A new attempt starts with no failures and no self-cancel; the flag is cleared again if
        // the cipher setup fails.
        _failedTime = 0;
        _lockedOut = false;
        _selfCancelled = false;
        this._isProcessing = true;
        // Try setup cipher
        try
        {
            CreateKey();
            InitCipher();
        }
        catch (Java.Lang.Exception e)
        {
            // A failure in key creation or cipher setup clears the busy flag so a later call can
            // try again, and returns false without starting a scan.
            _isProcessing = false;
            return false;
        }
        catch (Exception e)
        {
            _isProcessing = false;
            return false;
        }

        // Fingerprint authentication
        _cancellationSignal = new AndroidX.Core.OS.CancellationSignal();
        // A new cancellation signal for each attempt lets StopAuthenticate cancel this scan. The
        // cipher goes in as the crypto object, the flags are 0, and a null handler leaves callback
        // delivery to the manager's default.
        _fingerprintManager.Authenticate(new FingerprintManagerCompat.CryptoObject(this._cipher), 0, _cancellationSignal, this._googleAuthenticationBridge, (Android.OS.Handler)null);
        ShowDialog();
        return true;
    }

    public override bool IsSupportedTouchId()
    {
        return _fingerprintManager.IsHardwareDetected;
    }

    public override bool IsProcessingAuthentication()
    {
        return _isProcessing;
    }

    public override bool StopAuthenticate()
    {
        // When no scan is running there is nothing to cancel; the method returns true either way.
        if (_cancellationSignal != null)
        {
            _selfCancelled = true;
            _isProcessing = false;
            _cancellationSignal.Cancel();
            // Clearing the signal turns a repeated call into a no-op, for example when the
            // dialog's OnPause and OnDismiss both call it.
            _cancellationSignal = null;
        }
        return true;
    }

    #region IGoogleFingerAuthenticationCallback

    /// <summary>
    /// Errors count toward the failure limit in the same way as misreads; the error that
    /// StopAuthenticate's own cancellation causes does not.
    /// </summary>
    public void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString)
    {
        if (_selfCancelled)
            return;
        // FOR DIALOG
        this.OnFailedAuthentication(errString.ToString());
    }

    /// <summary>
    /// Help hints are shown in the dialog and do not count as failures.
    /// </summary>
    public void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString)
    {
        _dialog.UpdateDialogMessage(false, helpString.ToString(), _lockedOut, true);
    }

    public void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result)
    {
        _dialog.UpdateDialogMessage(true, string.Empty, _lockedOut, true);
        // The dialog is updated before the reply handler runs, and the handler gets an empty
        // message.
        _authenticationReplyCallback(true, "");
    }

    public void OnAuthenticationFailed()
    {
        // A finger that was read but not matched takes the same failure path as errors, with a
        // not-recognised message from resources.
        OnFailedAuthentication(_context.Resources.GetString(Resource.String.fingerprint_not_recognized));
    }

    /// <summary>
    /// The message is not shown. On the second failure the dialog displays the locked-out text,
    /// the caller is told that authentication failed, and after its error timeout the dialog
    /// dismisses itself.
    /// </summary>
    public void OnFailedAuthentication(string message)
    {
        _failedTime++;
        // With a threshold of 2, the first failure only raises the count to 1 and leaves the scan
        // running. The second raises it to 2, sets the lockout and reports false, and any later
        // failure reports again.
        if (_failedTime >= 2)
        {
            _lockedOut = true;
            _dialog.UpdateDialogMessage(false, _context.Resources.GetString(Resource.String.fingerprint_locked_out), _lockedOut, true);
            _authenticationReplyCallback(false, message);
        }
    }
    #endregion
}
