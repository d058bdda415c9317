/*
 * Shared base for the app's portrait activities: it starts App Center on creation and reports a
 * screen view to the application's Google Analytics tracker on each start. It also gives derived
 * screens helpers for Play Services checks, push registration, analytics, dialogs, toasts,
 * keyboard control, logout and footer sizing. Push registration runs in two phases:
 * RegisterForPush checks Play Services and asks FcmService to register, and the FCM result later
 * comes back on the UI thread and goes to a success callback or an exception handler.
 * HandleException is the default handler; it shows an alert and, for an HTTP 401, opens the login
 * screen when that alert is dismissed. One progress dialog field is reused, and every alert or
 * prompt helper closes it before showing itself.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Analytics;
using static Android.Gms.Analytics.HitBuilders;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using DalroLio.AndroidApp.Fragments;
using DalroLio.AndroidApp.Helper;
using DalroLio.AndroidApp.Helper.Fingerprint;
using DalroLio.AndroidApp.Services;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Model.PushNotification;
using DalroLio.Core.ServiceAccessLayer.API;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DalroLio.AndroidApp
{
    /// <summary>
    /// Base class for the other activities; it implements View.IOnTouchListener so it can be set as
    /// a touch listener that dismisses the soft keyboard, and it is not exported to other apps.
    /// </summary>
    [Activity(Label = "BaseActivity", Exported = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class BaseActivity : AppCompatActivity, View.IOnTouchListener
    {
        /// <summary>
        /// The one progress dialog shared by ShowProgressDialog and HideProgressDialog; it is never
        /// set back to null, and a new one replaces it on the next show once it is no longer
        /// showing.
        /// </summary>
        private ProgressDialog _progressDialog;
        /// <summary>
        /// Last known Play Services state, written by CheckPlayServicesInstalled and by
        /// OnActivityResult when the resolution dialog returns.
        /// </summary>
        public bool PlayServicesInstalled { get; set; }
        /// <summary>
        /// Footer height in dp that ResizeFooterView subtracts from the free screen height after
        /// converting it to pixels for the device density.
        /// </summary>
        protected const int SelvavanFooterHeightDp = 45;
        /// <summary>
        /// Backing field for the lazily cast DalroLioApplication property.
        /// </summary>
        private DalroLioApplication _dalroLioApplication;

        /// <summary>
        /// Request code handed to the Play Services error dialog, so that dialog's outcome comes
        /// back through OnActivityResult with this code.
        /// </summary>
        public const int GooglePlayServicesRequestCode = 1000;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Starts App Center with the Analytics and Crashes services each time a derived
            // activity is created, as part of that activity's base.OnCreate call.
            AppCenter.Start("<APP_CENTER_APP_SECRET>", typeof(Analytics), typeof(Crashes));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only results from the Play Services resolution dialog are handled here; other
            // request codes go straight to the base implementation, and result codes other than Ok
            // or Canceled leave the flag unchanged.
            if (requestCode == GooglePlayServicesRequestCode)
            {
                //if the result is capturing PLAY_SERVICES_SUCCESS set the flag to true
                //else set it to false
                if (resultCode == Result.Ok)
                {
                    PlayServicesInstalled = true;
                }
                else if (resultCode == Result.Canceled)
                {
                    PlayServicesInstalled = false;
                }
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The cast throws if Application is not DalroLioApplication, unlike the DalroLioApplication
            // property, which yields null.
            var tracker = ((DalroLioApplication)Application).Tracker;
            // The activity title is used as the screen name, so every start of a derived activity
            // sends one screen view hit, including a return to it from another screen.
            tracker.SetScreenName(Title);
            tracker.Send(new ScreenViewBuilder()
                            .Build());
        }

        /// <summary>
        /// Returns true at once when Play Services is usable. Otherwise it shows the platform's
        /// resolution dialog if the user can fix the error, and it returns false in both failure
        /// cases, even while that dialog is open.
        /// </summary>
        public bool CheckPlayServicesInstalled()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode == ConnectionResult.Success)
            {
                PlayServicesInstalled = true;
                return true;
            }

            if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
            {
                // The dialog carries GooglePlayServicesRequestCode, so if the user resolves the
                // problem, OnActivityResult later sets PlayServicesInstalled to true.
                var dialog = GoogleApiAvailability.Instance.GetErrorDialog(
                        this, resultCode, GooglePlayServicesRequestCode);
                dialog.SetTitle("Play Services Required");
                dialog.Show();
            }

            PlayServicesInstalled = false;
            return false;
        }

        protected void ShowWhatIsDalroLioDialog()
        {
            var transaction = FragmentManager.BeginTransaction();
            var dialog = new WhatIsDalroLioFragment();
            dialog.Show(transaction, "what_is_dalrolio");
        }

        /// <summary>
        /// Returns false without registering when Play Services is unavailable. Otherwise it starts
        /// FCM registration and returns true at once, before the outcome is known; the outcome
        /// arrives later through the local PushRegisterBackend function.
        /// </summary>
        public bool RegisterForPush(Action callback = null,
                                    Func<Exception, string, bool> exceptionHandler = null)
        {
            var registered = CheckPlayServicesInstalled();

            if (registered == false) return false;

            FcmService.RegisterDevice(this, PushRegisterBackend);

            // The execution should always continue on the FCM callback.
            return true;

            void PushRegisterBackend(PushRegistrationStatus registrationStatus, object args)
            {
                // Null arguments fall back to a no-op success callback and to HandleException, so
                // the handler below can call both without null checks.
                PushRegisterCallbackHandler(registrationStatus, args, callback ?? (() => { }), exceptionHandler ?? HandleException);
            }
        }

        private void PushRegisterCallbackHandler(PushRegistrationStatus status, object args,
            Action callback, Func<Exception, string, bool> exceptionHandler)
        {
            // The registration outcome is posted to the UI thread, so the callback and the
            // exception handler, which may show dialogs, run there.
            RunOnUiThread(() =>
            {
                // Statuses other than these three fall through with no action, and an exception
                // case whose args is not an Exception is also ignored.
                switch (status)
                {
                    case PushRegistrationStatus.Success:
                        callback();
                        break;

                    case PushRegistrationStatus.UnregisterFailed:
                        // For an unregister failure, the inner exception is passed when present,
                        // so its status code is what HandleException checks, while the alert text
                        // still comes from the outer exception's message.
                        if (args is Exception exception)
                            exceptionHandler(exception.InnerException ?? exception, exception.Message);
                        break;

                    case PushRegistrationStatus.PushBackendFail:
                        if (args is Exception ex)
                            exceptionHandler(ex, ex.Message);
                        break;
                }
            });
        }

        /// <summary>
        /// Sends the stored device id to FcmService.UnregisterBackend, or -1 when none is stored.
        /// It then resets the stored id to -1 straight away without waiting for the backend, whose
        /// outcome reaches the caller only through callback or exceptionHandler.
        /// </summary>
        public void UnregisterForPush(Action<string> callback, Func<Exception, string, bool> exceptionHandler = null)
        {
            var settings = GetSharedPreferences("DalroLioPreferences",
                                                FileCreationMode.Private);
            var editor = settings.Edit();
            FcmService.UnregisterBackend(
                callback,
                exceptionHandler ?? HandleException,
                settings.GetInt(Resources.GetString(Resource.String.PreferenceDeviceId), -1)
            );

            editor.PutInt(Resources.GetString(Resource.String.PreferenceDeviceId), -1);
            // Commit writes the preference synchronously, so the cleared device id is stored
            // before this method returns.
            editor.Commit();
        }

        public void SendGAEvent(GAEvent gaEvent)
        {
            // Each event is reported twice: to Google Analytics together with the user's role, and
            // to App Center with the enum names of category and action as strings.
            GAHelper.SendEventHit(DalroLioApplication.Tracker, DalroLioApplication.UserRole, gaEvent);
            SendAppCenterEvent(gaEvent.Category.ToString(), gaEvent.Action.ToString(), gaEvent.Label);
        }

        public void SendAppCenterEvent(string category, string action, string label)
        {
            // App Center events are named by category, with action and label attached as
            // properties.
            Analytics.TrackEvent(category, new Dictionary<string, string>
            {
                { "Action", action },
                { "Label", label }
            });
        }

        public void SendGAScreenHit(string screenName)
        {
            // The name is lowercased before ScreenTitle, because title casing leaves words written
            // fully in capitals unchanged; PAY SLIP becomes pay slip and then Pay Slip.
            GAHelper.SendScreenHit(DalroLioApplication.Tracker, DalroLioApplication.UserRole, ScreenTitle(screenName.ToLower()));
        }

        public void SendAppCenterScreenHit(string screenName)
        {
            // Unlike SendGAScreenHit, this uses the current culture and does not lowercase first,
            // so an all-caps name such as PAY SLIP stays as it is.
            var properties = new Dictionary<string, string>
            {
                { "Screen Name", CultureInfo.CurrentCulture.TextInfo.ToTitleCase(screenName) },
                { "User Role", DalroLioApplication.UserRole.ToString() }
            };

            Analytics.TrackEvent("Screen Views", properties);
        }

        /* Useful for exceptionHandler callbacks. */
        public bool HandleException(Exception ex, string message)
        {
            EventHandler dismissHandler = null;

            // Only a 401 response makes dismissing the alert return the user to login; any other
            // error just shows the message, and the method returns true in every case.
            if (GetStatusCode(ex).Equals(HttpStatusCode.Unauthorized))
                dismissHandler = (sender, args) => NavigateToLogin();

            ShowAlertDialog(message, dismissHandler);
            return true;
        }

        /// <summary>
        /// Maps an exception to an HTTP status. A WebException with a protocol error yields the
        /// server's status code, while null, other exception types and other web failures such as
        /// timeouts all map to BadRequest.
        /// </summary>
        private HttpStatusCode GetStatusCode(Exception ex)
        {
            if (ex == null)
                return HttpStatusCode.BadRequest;

            var webEx = ex as WebException;
            if (webEx != null)
            {
                if (webEx.Status.Equals(WebExceptionStatus.ProtocolError))
                {
                    // A ProtocolError status means a response was received, so the status code is
                    // read from that response.
                    var errorRes = (HttpWebResponse)webEx.Response;
                    return errorRes.StatusCode;
                }
            }
            
            return HttpStatusCode.BadRequest;
        }

        public void ShowProgressDialog(string message)
        {
            HideKeyboard();

            // Returns early when a dialog is already showing, so a second call neither stacks
            // dialogs nor changes the visible message.
            if (_progressDialog != null && _progressDialog.IsShowing) return;

            _progressDialog = new ProgressDialog(this, Resource.Style.MyTheme_ProgressDialog);
            _progressDialog.Indeterminate = true;
            // Not cancelable, so the spinner stays until HideProgressDialog or one of the alert
            // helpers closes it.
            _progressDialog.SetCancelable(false);
            _progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            _progressDialog.SetTitle(string.Empty);
            _progressDialog.SetMessage(message);
            _progressDialog.Show();
        }

        public void HideKeyboard()
        {
            var focus = CurrentFocus;
            if (focus != null)
            {
                var inputManager = (InputMethodManager)GetSystemService(InputMethodService);
                // Uses the focused view's window token; with nothing focused there is no token and
                // the call is skipped.
                inputManager.HideSoftInputFromWindow(focus.WindowToken, 0);
            }
        }

        public void ShowKeyboard(View view)
        {
            // The keyboard is requested only if the view actually takes focus; the Implicit flag
            // marks the request as not an explicit user action.
            if (view.RequestFocus())
            {
                var inputManager = (InputMethodManager)GetSystemService(InputMethodService);
                inputManager.ShowSoftInput(view, ShowFlags.Implicit);
            }
        }

        public void Logout(Bundle extras = null)
        {
            // The server logout is started but not awaited; the login screen opens at once, and
            // the Touch ID token is reset after that.
            LogoutApi();

            NavigateToLogin(extras);

            DalroLioApplication.ResetTouchIdToken();
        }

        protected void NavigateToLogin(Bundle extras = null)
        {
            // Clear the existing activity stack and start the login activity.
            var intent = new Intent(this, DalroLioApplication.UsePin ? typeof(LoginPinActivity) : typeof(LoginActivity));
            // With these flags the chosen login activity becomes the root of a fresh task, so Back
            // cannot return to the earlier screens.
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            if (extras != null)
            {
                intent.PutExtras(extras);
            }

            FingerprintHelper.GetInstance().ReleaseFingerprint();
            StartActivity(intent);
        }

        protected void LogoutApi()
        {
            // Skipped when no session is active. Otherwise both the success and failure callbacks
            // clear the stored tokens, so the local session ends whether or not the server logout
            // succeeds.
            if (ApiRequest.IsLoggedIn)
            {
                Authorize.Logout(LogoutSuccess, LogoutFailure);
            }
        }

        private void LogoutSuccess(string message)
        {
            ApiRequest.Token = string.Empty;
            ApiRequest.MfaToken = string.Empty;
        }

        /// <summary>
        /// Returns true like HandleException, but shows nothing to the user.
        /// </summary>
        private bool LogoutFailure(Exception ex, string message)
        {
            ApiRequest.Token = string.Empty;
            ApiRequest.MfaToken = string.Empty;

            return true;
        }

        public void HideProgressDialog()
        {
            // Does nothing if no dialog has been created yet; otherwise the dialog is closed but
            // the field keeps the dismissed instance.
            if (_progressDialog != null)
            {
                _progressDialog.Hide();
                _progressDialog.Dismiss();
            }
        }

        public void ShowAlertDialog(string message, EventHandler alertDismissEvent = null)
        {
            HideProgressDialog();

            var builder = new AlertDialog.Builder(this);
            // The OK handler is empty because pressing the button already dismisses the dialog,
            // which raises DismissEvent; because the dialog is cancelable, the back button does
            // the same.
            builder
                .SetMessage(message)
                .SetPositiveButton("OK", (sender, args) =>
                {
                })
                .SetCancelable(true);

            var alert = builder.Create();

            if (alertDismissEvent != null)
            {
                // The handler runs on every dismissal, whether from OK or from back, which is how
                // HandleException sends a 401 to the login screen.
                alert.DismissEvent += alertDismissEvent;
            }

            alert.Show();
        }

        public void ShowAlertDialogWithTitle(string title, string message, EventHandler alertDismissEvent = null)
        {
            HideProgressDialog();

            var builder = new AlertDialog.Builder(this);
            builder
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton("Ok", (sender, args) =>
                {
                })
                .SetCancelable(true);

            var alert = builder.Create();

            if (alertDismissEvent.IsNotNullValue())
            {
                alert.DismissEvent += alertDismissEvent;
            }

            alert.Show();
        }

        public void ShowPrompt(string title, string message, EventHandler<DialogClickEventArgs> positiveHandler = null,
            EventHandler<DialogClickEventArgs> negativeHandler = null, string positiveButton = "OK",
            string negativeButton = "CANCEL")
        {
            HideProgressDialog();

            var builder = new AlertDialog.Builder(this);
            // Not cancelable, so the user must press one of the two buttons; missing handlers are
            // replaced with no-ops, so such a button only closes the dialog.
            builder
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton(positiveButton, positiveHandler ?? ((a, b) =>
                {
                }))
                .SetNegativeButton(negativeButton, negativeHandler ?? ((a, b) =>
                {
                }))
                .SetCancelable(false);

            builder.Show();
        }

        public void ShowToastMessage(string message, View view = null)
        {
            var toast = Toast.MakeText(this, message, ToastLength.Short);

            if (view != null)
            {
                // GetLocationOnScreen fills x and y. The toast is offset from the top by y minus
                // twice the view's measured height, clamped at 0; a 100-pixel-tall view at y 600
                // gives an offset of 400.
                var toastLocation = new int[2];
                view.GetLocationOnScreen(toastLocation);

                int height = toastLocation[1];
                toast.SetGravity(GravityFlags.CenterHorizontal | GravityFlags.Top, 0, System.Math.Max(height - view.MeasuredHeight * 2, 0));
            }

            toast.Show();
        }

        public DalroLioApplication DalroLioApplication
        {
            get
            {
                // Resolved lazily and cached; null if the application is not a DalroLioApplication.
                return _dalroLioApplication ?? (_dalroLioApplication = Application as DalroLioApplication);
            }
        }

        #region IOnTouchListener Implementation

        /// <summary>
        /// Returning false leaves the touch unconsumed, so the touched view still gets its normal
        /// handling after the keyboard is hidden.
        /// </summary>
        public bool OnTouch(View v, MotionEvent motionEvent)
        {
            HideKeyboard();
            return false;
        }

        #endregion

        #region Keyboard Expansion Handlers

        /**
         * Convert Dps to absolute pixels. Used for exact dimension calculating
         */
        public int ConvertDpToPixel(int dps)
        {
            /**
             * Use getDisplayMetrics to update Typical DisplayMetrics values stored in the
             * Android Resources table. In short, a pixel-to-dp ratio.
             */
            var displayMetrics = Resources.DisplayMetrics;
            // Density is pixels per dp, and adding 0.5 before the int cast rounds to the nearest
            // pixel: 45 dp at density 2.625 gives 118.125 + 0.5, which truncates to 118.
            float density = displayMetrics.Density;

            // Typical dp-to-pixel conversion.
            int pixels = (int)(dps * density + 0.5f);
            return pixels;
        }

        /* Resize the space between the layout and the footer */
        public void ResizeFooterView(LinearLayout footerSpaceLinearLayout, int occupiedHeightPx)
        {
            // Get the windows.
            var windowManager = GetSystemService("window").JavaCast<IWindowManager>();
            var display = windowManager.DefaultDisplay;
            var rect = new Android.Graphics.Rect();
            // The top of the visible frame is taken as the status bar height.
            Window.DecorView.GetWindowVisibleDisplayFrame(rect);

            // Get status bar and action bar pixel height.
            int statusBarHeight = rect.Top;
            // SupportActionBar must be present here; its height is subtracted along with the
            // status bar.
            int actionBarHeight = SupportActionBar.Height;

            // Selvavan footer height is 45dp.
            int footerHeightPx = ConvertDpToPixel(SelvavanFooterHeightDp);

            // Display without status bar and action bar.
            int displayHeightPx = (display.Height - actionBarHeight - statusBarHeight);

            /* Calculate the exact free pixels available for padding */
            int paddingSize = 0;
            // Example: a 1920-pixel display with a 63-pixel status bar and a 147-pixel action bar
            // leaves 1710. With 1400 pixels occupied and a 118-pixel footer, the spacer gets 192;
            // when content overflows, the difference is negative and the spacer height stays 0.
            int extraSpace = displayHeightPx - occupiedHeightPx - footerHeightPx;
            if (extraSpace > 0)
            {
                paddingSize = extraSpace;
            }

            /* Resize the footer space dynamically. */
            var layoutParams = new LinearLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent,
                RelativeLayout.LayoutParams.WrapContent)
            {
                Height = paddingSize
            };
            footerSpaceLinearLayout.LayoutParameters = layoutParams;
        }

        #endregion

        protected string ScreenTitle(string title)
        {
            // A fixed en-US culture keeps the casing independent of the device locale.
            TextInfo myTI = new CultureInfo("en-US",false).TextInfo;
            return myTI.ToTitleCase(title);
        }
    }
}
