/*
 * Shows the device registered for two-factor authentication and lets the user register this device
 * or deregister the listed one. OnCreateView starts loading the devices, and the OnDevicesLoaded
 * callback stores the result in _device and draws either the registered layout or the no-device
 * layout into the shared _view. Registering asks for confirmation, sends the auth details, stores
 * the returned token and reloads the device list. Deregistering asks for confirmation, sends the
 * device's SecureAuthId and logs the user out on success.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer.Model.MFA;
using DalroLio.Core.ServiceAccessLayer.API;
using Java.Util;
using IAlertDialog = Android.Content.IDialogInterface;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DalroLio.AndroidApp.Fragments
{
    public class ManageDeviceFragment : BaseFragment
    {
        private View _view;
        private AuthDevicesResponse _device;

        public ManageDeviceFragment()
        {
            Title = "Manage Device";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Kept in _view so that the asynchronous callbacks can find child views after this
            // method has returned.
            _view = inflater.Inflate(Resource.Layout.ManageDeviceFrag, null);
            ShowProgressDialog("Loading data...");
            
            // Successful results arrive in OnDevicesLoaded, which hides the progress dialog;
            // failures go to HandleException.
            Core.ServiceAccessLayer.API.MFA.GetAuthDevices(OnDevicesLoaded, HandleException);
            
            return _view;
        }

        private void OnDevicesLoaded(AuthDevicesResponse device)
        {
            // A null response is treated as having no registered device.
            _device = device;
            HideProgressDialog();
            InitialiseView();
        }

        private void InitialiseView()
        {
            if (_device != null)
            {
                ShowRegisteredDeviceView();
            }
            else
            {
                ShowNoRegisteredDeviceView();
            }

        }

        private void ShowNoRegisteredDeviceView()
        {
            SetUpTextView(Resource.Id.manageDeviceTitle, "You have not registered DalroLio on any devices.");

            // For the Employee role the register button is hidden, so only other roles can
            // register from this screen.
            var viewState = DalroLioApplication.UserRole == Core.BusinessLayer.Model.UserRoles.Employee
                ? ViewStates.Gone
                : ViewStates.Visible;

            SetUpManageDeviceButton(OnRegisterClick, "Register this device",
                Resource.Drawable.chat_no_internet, viewState);
        }

        private void ShowRegisteredDeviceView()
        {
            SetUpTextView(Resource.Id.manageDeviceTitle, "You have registered DalroLio on the following device.");
            SetUpTextView(Resource.Id.manageDeviceMessage,
                "If you suspect the device has not been authorised by you, please remove it immediately.");
            SetUpTextView(Resource.Id.deviceModel, _device.DeviceModel);
            // The registration time is stored as Unix milliseconds. It is converted to local time
            // and shown as a two-digit day, short month name, year and 12-hour time with AM/PM.
            SetUpTextView(Resource.Id.deviceRegistered,
                "Registered on " + DateTimeOffset.FromUnixTimeMilliseconds(_device.RegisteredDateUnixTimeStamp)
                   .ToLocalTime().ToString("dd/MMM/yyyy h:mm tt"));

            SetUpManageDeviceButton(OnDeregisterClick, "Deregister this device",
                     Resource.Drawable.button_background, ViewStates.Visible);

            // The container holding the device details is made visible only in this branch.
            _view.FindViewById<LinearLayout>(Resource.Id.registeredDeviceView).Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Sets the text and also makes the view visible, because each screen state shows only the
        /// views it fills in.
        /// </summary>
        private void SetUpTextView(int textViewId, string text)
        {
            var textView = _view.FindViewById<TextView>(textViewId);
            textView.Text = text;
            textView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Replaces the register or deregister handler that an earlier call set on the same button.
        /// </summary>
        private void SetUpManageDeviceButton(EventHandler onClickHandler, string text, int backgroundResourceId, ViewStates viewState)
        {
            var button = _view.FindViewById<Button>(Resource.Id.manageDeviceButton);
            // Removing a handler that is not attached does nothing, so both removals can run
            // unconditionally before the new handler is added.
            button.Click -= OnRegisterClick;
            button.Click -= OnDeregisterClick;
            button.Click += onClickHandler;
            button.Text = text;
            button.SetBackgroundResource(backgroundResourceId);
            button.Visibility = viewState;
        }

        private void OnDeregisterClick(object sender, EventArgs eventArgs)
        {
            // Deregistration itself only starts from the prompt's confirm handler,
            // DeregisterDevice.
            BaseActivity.ShowPrompt("Deregister Device",
                "You are about to deregister DalroLio as an authenticator, do you wish to continue? ",
                new System.EventHandler<DialogClickEventArgs>(DeregisterDevice), null);
        }

        private void OnRegisterClick(object sender, EventArgs eventArgs)
        {
            BaseActivity.ShowPrompt("Enable Two-Factor Authentication",
                "You are registering this device for two-factor authentication.",
                new System.EventHandler<DialogClickEventArgs>(RegisterDevice), null);
        }

        private void DeregisterDevice(object sender, DialogClickEventArgs args)
        {
            ShowProgressDialog("Deregistering device...");
            // Uses the SecureAuthId of the device loaded earlier, so _device must not be null
            // here; this holds because the deregister button is only wired up in the registered
            // view.
            Core.ServiceAccessLayer.API.MFA.MfaDeregisterDevice(_device.SecureAuthId, OnDeregisterSuccess, HandleException);

        }
        
        private void RegisterDevice(object sender, DialogClickEventArgs args)
        {
            var authDetails = MfaHelper.GetRegisterDeviceAuthDetails(DalroLioApplication);
            ShowProgressDialog("Registering device...");
            Core.ServiceAccessLayer.API.MFA.RegisterDevice(authDetails, OnRegisterSuccess, HandleException);
        }

        /// <summary>
        /// The result string is ignored, and the user is logged out as soon as deregistration
        /// succeeds.
        /// </summary>
        private void OnDeregisterSuccess(string result)
        {
            BaseActivity.Logout();
        }

        private void OnRegisterSuccess(Core.BusinessLayer.Model.MFA.MfaResponse response) 
        {
            // The new token is stored before the reload, and the reload redraws the screen through
            // OnDevicesLoaded.
            DalroLioApplication.SsaToken = response.Token;
            Core.ServiceAccessLayer.API.MFA.GetAuthDevices(OnDevicesLoaded, HandleException);
        }
    }
}
