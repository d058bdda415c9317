/*
 * Keeps one shared fingerprint coordinator that builds the Google module on first use, requests
 * the fingerprint permission and starts authentication once it is granted.
 * ShowAuthenticateFingerDialog sets a reply handler and asks for the permission. The activity's
 * permission result is passed to OnRequestPermissionsResult, which calls Authenticate.
 * ReleaseFingerprint clears the module and context, so the next show builds them again.
 */
using System;
using System.Security;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.Fragment.App;
using Java.Lang;
using DalroLio.AndroidApp.Helper.Fingerprint.UI;
using DalroLio.Core.ServiceAccessLayer;

namespace DalroLio.AndroidApp.Helper.Fingerprint;

public sealed class FingerprintHelper
{
    public static readonly int FINGERPRINT_PERMISSION_REQUEST_CODE = 0;
    public DeviceKind DeviceKind { get { return _deviceKind; } }
    public AuthenticateReplyHandler OnAuthenticateRelyHandler { set { _onAuthenticateRelyHandler = value; } }
    public FingerprintBaseModule CurrentInstance { get { return _currentInstance; } }

    /// <summary>
    /// Created eagerly and reached only through GetInstance, because the constructor is private.
    /// </summary>
    private static FingerprintHelper _instance = new FingerprintHelper();

    DeviceKind _deviceKind = DeviceKind.None;
    AuthenticateReplyHandler _onAuthenticateRelyHandler;

    private bool _isInit;

    Context _context;
    FingerprintBaseModule _currentInstance = null;

    private FingerprintHelper()
    {
    }

    public static FingerprintHelper GetInstance()
    {
        return _instance;
    }

    public void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
    {
        if (requestCode == FINGERPRINT_PERMISSION_REQUEST_CODE)
        {
            // A denied or empty result does nothing, so the reply handler is never called in that
            // case.
            if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
            {
                Authenticate();
            }
        }
    }

    /// <summary>
    /// Request the fingerprint permission.
    /// </summary>
    /// <param name="activity"></param>
    public void RequestPermission(BaseActivity activity)
    {
        AndroidX.Core.App.ActivityCompat.RequestPermissions(activity, new string[] { Android.Manifest.Permission.UseFingerprint },
            FINGERPRINT_PERMISSION_REQUEST_CODE);
    }

    public void InitFingerprint(Android.Content.Context context)
    {
        // Repeat calls are ignored until ReleaseFingerprint resets the flag, so the first context
        // passed is the one kept.
        if (_isInit)
            return;

        _context = context;
        this._isInit = true;

        _deviceKind = DeviceKind.Other;

        this._currentInstance = FingerprintModuleFactory.CreateGoogleModuleInstance(_context);
    }

    public void ReleaseFingerprint()
    {
        _context = null;
        this._isInit = false;
        _deviceKind = DeviceKind.None;
        this._currentInstance = null;
    }

    void Authenticate()
    {
        // Without a module the handler receives "Not Supported". With a module, a device without
        // enrolled fingerprints returns silently and the handler is not called.
        if (_currentInstance != null)
        {
            // Should equal FingerprintStatus.HasEnrolledTouchId.
            if (_currentInstance.GetDeviceTouchIdStatus() != FingerprintStatus.HasEnrolledTouchId)
                return;

            _currentInstance.StartAuthenticate(_onAuthenticateRelyHandler);
        }
        else
        {
            _onAuthenticateRelyHandler(false, "Not Supported");
        }
    }

    public void DismissAuthenticateFingerDialog(BaseActivity context)
    {
        // The dialog is found by its TAG, so nothing happens when it is not showing.
        if (context.SupportFragmentManager.FindFragmentByTag(FingerprintDialogFragment.TAG) is FingerprintDialogFragment dialog)
        {
            dialog.Dismiss();
        }
    }

    /// <summary>
    /// Show authenticate fingerprint dialog.
    /// </summary>
    /// <param name="context"></param>
    public void ShowAuthenticateFingerDialog(BaseActivity context, System.Action onSucceeded)
    {
        InitFingerprint(context);
        // Skipped while a scan is already running, so the running attempt keeps its handler;
        // InitFingerprint sets the kind to Other, which sends the call down the permission request
        // path.
        if (!CurrentInstance.IsProcessingAuthentication())
        {
            // Only a success reaches onSucceeded; failure messages are dropped.
            OnAuthenticateRelyHandler = (bool succeeded, string message) =>
            {
                if (succeeded)
                    onSucceeded();
            };

            // Samsung: does not request permission, direct start authentication.
            // Google: check and request permission.
            if (DeviceKind == DeviceKind.Samsung)
                Authenticate();
            else
                RequestPermission(context);
        }
    }
}
