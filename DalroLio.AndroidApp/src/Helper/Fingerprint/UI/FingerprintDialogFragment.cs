/*
 * Shows the fingerprint prompt as a dialog whose icon and message text follow the scan.
 * UpdateDialogMessage sets the success or error look, and a Handler posts the delayed reset or
 * dismissal. Pausing stops the running scan, and dismissing also stops it and releases
 * FingerprintHelper, so each dialog belongs to one authentication session. The locked-out flag
 * from the last update decides whether the delayed reset restores the hint or closes the dialog.
 */
using System;
using Android;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Security.Keystore;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Java.Lang;
using Android.Hardware.Biometrics;

namespace DalroLio.AndroidApp.Helper.Fingerprint.UI;

public class FingerprintDialogFragment : DialogFragment
{
    #region Constants

    public delegate void ButtonTapHandler(int responseCode, string message);

    public static readonly string TAG = typeof(FingerprintDialogFragment).Name;
    /// <summary>
    /// Delay before an error message is reset, or before the dialog closes when locked out.
    /// </summary>
    public static readonly long ERROR_TIMEOUT_MILLIS = 2000L;
    /// <summary>
    /// Delay between showing the success state and dismissing the dialog.
    /// </summary>
    public static readonly long SUCCESS_DELAY_MILLIS = 1500L;

    #endregion Constants

    #region Fields

    ImageView _icon;
    TextView _errorTextView;
    Handler _handler;

    bool _lockedOut;
    #endregion Fields

    #region Fragment lifecycle

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        SetStyle(StyleNormal, 16974393);
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        Dialog.SetTitle(GetString(Resource.String.fingerprint_authentication));

        // A tap outside cannot close the dialog. The cancel button and the dismiss event both go
        // through Dismiss, which reaches OnDismiss and stops the scan.
        Dialog.SetCanceledOnTouchOutside(false);
        Dialog.DismissEvent += delegate (object sender, EventArgs e) { Dismiss(); };

        View v = (Activity.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.fragment_fingerprint_dialog_container, null);
        _icon = v.FindViewById<ImageView>(Resource.Id.fingerprint_icon);
        _errorTextView = v.FindViewById<TextView>(Resource.Id.fingerprint_error);

        // Created on the thread running OnCreateView, so posted resets and dismissals run on that
        // thread.
        _handler = new Handler();

        v.FindViewById<Button>(Resource.Id.cancel_button).Click += delegate (object sender, EventArgs e) { Dismiss(); };

        return v;
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnPause()
    {
        // Pending resets are dropped so none runs while paused, and the scan is stopped; OnResume
        // does not restart it.
        _handler.RemoveCallbacksAndMessages(null);
        if (FingerprintHelper.GetInstance().CurrentInstance != null)
        {
            FingerprintHelper.GetInstance().CurrentInstance.StopAuthenticate();
        }

        base.OnPause();
    }

    public override void OnDismiss(IDialogInterface dialog)
    {
        if (FingerprintHelper.GetInstance().CurrentInstance != null)
        {
            FingerprintHelper.GetInstance().CurrentInstance.StopAuthenticate();
        }
        // Releasing the helper means the next ShowAuthenticateFingerDialog builds a new module.
        FingerprintHelper.GetInstance().ReleaseFingerprint();

        base.OnDismiss(dialog);
    }

    public override void OnAttach(Context context)
    {
        base.OnAttach(context);
    }

    /// <summary>
    /// Empty and without a base call, so nothing is written into outState.
    /// </summary>
    public override void OnSaveInstanceState(Bundle outState)
    {
    }

    #endregion Fragment lifecycle
    // End of Fragment lifecycle
    #region AuthenticationCallback events

    /// <summary>
    /// Succeeded or failed authentication
    /// </summary>
    /// <param name="isSuccess">whether success or not</param>
    /// <param name="message">failed reason</param>
    /// <param name="isLockedOut">locked out or not</param>
    /// <param name="autoResetErrorText">if failed, auto reset error text whether or not</param>
    public void UpdateDialogMessage(bool isSuccess, string message, bool isLockedOut, bool autoResetErrorText = true)
    {
        // Stored before either branch, so a reset posted by ShowError reads this value when it
        // runs.
        _lockedOut = isLockedOut;

        if (isSuccess)
        {
            OnAuthenticationSucceeded();
        }
        else
        {
            ShowError(message, autoResetErrorText);
        }
    }

    void ShowError(string error, bool autoResetErrorText)
    {
        if (_icon != null)
            _icon.SetImageResource(Resource.Drawable.touchid_fail);
        if (_errorTextView != null)
        {
            _errorTextView.Text = error;
            _errorTextView.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.fingerprint_errorText)));
        }
        if (autoResetErrorText)
        {
            // Earlier posts are removed first, so only the latest error's reset runs, 2000 ms
            // after that error.
            if (_handler != null)
                _handler.RemoveCallbacksAndMessages(null);
            if (_handler != null)
                _handler.PostDelayed(ResetErrorTextRunnable, ERROR_TIMEOUT_MILLIS);
        }
    }

    public void ResetErrorText()
    {
        ResetErrorTextRunnable();
    }

    void ResetErrorTextRunnable()
    {
        // After lockout the timed reset closes the dialog instead of restoring the hint.
        if (_lockedOut)
        {
            Dismiss();
            return;
        }

        if (_errorTextView != null)
        {
            _errorTextView.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.fingerprint_textHint)));
            _errorTextView.Text = _errorTextView.Resources.GetString(Resource.String.fingerprint_hint);
        }
        if (_icon != null)
            _icon.SetImageResource(Resource.Drawable.touchid);
    }

    public void OnAuthenticationSucceeded()
    {
        // Pending error resets are cancelled so none can overwrite the success text before the
        // dismissal posted 1500 ms later.
        _handler.RemoveCallbacksAndMessages(null);

        _icon.SetImageResource(Resource.Drawable.touchid_success);
        _errorTextView.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.tuna)));
        _errorTextView.Text = _errorTextView.Resources.GetString(Resource.String.fingerprint_success);

        _handler.PostDelayed(Dismiss, SUCCESS_DELAY_MILLIS);
    }
    #endregion AuthenticationCallback events
}
