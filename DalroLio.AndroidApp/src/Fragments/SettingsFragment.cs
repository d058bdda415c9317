/*
 * Builds the settings screen and keeps its switches in step with app-wide flags held on
 * DalroLioApplication. OnCreateView inflates the layout and calls InitialiseControlStates, which
 * hides sections by role and MFA state, before it attaches the switch and click handlers. That
 * order matters: if the handlers were attached first, setting the notification switch's initial
 * value would start a push registration. Fingerprint support is checked on a background task, and
 * OnStop releases the fingerprint helper. Switch changes call push or server services, and their
 * failure paths put both the switch and the stored flag back.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.ServiceAccessLayer.API;
using DalroLio.AndroidApp.Helper.Fingerprint;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;

namespace DalroLio.AndroidApp.Fragments
{
    public class SettingsFragment : BaseFragment, View.IOnClickListener
    {
        private Switch _notificationSwitch;
        private Switch _touchIdSwitch;
        private TextView _changePinSetting;
        private TextView _changePasswordSetting;
        private TextView _manageDeviceSetting;

        public SettingsFragment()
        {
            Title = "SETTINGS";
        }

        /// <summary>
        /// The root view is kept so InitialiseControlStates can find the section containers, which
        /// are not stored in fields.
        /// </summary>
        private View _settingsView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _settingsView = inflater.Inflate(Resource.Layout.fragment_settings, null);
            _changePinSetting = _settingsView.FindViewById<TextView>(Resource.Id.settingsChangePin);
            _changePasswordSetting = _settingsView.FindViewById<TextView>(Resource.Id.settingsChangePassword);
            _notificationSwitch = _settingsView.FindViewById<Switch>(Resource.Id.notification_switch);
            _touchIdSwitch = _settingsView.FindViewById<Switch>(Resource.Id.settingsTouchId_switch);
            _manageDeviceSetting = _settingsView.FindViewById<TextView>(Resource.Id.settingsManageDevices);

            InitialiseControlStates();

            _notificationSwitch.CheckedChange += NotificationSwitchCheckChange;
            _touchIdSwitch.CheckedChange += TouchIdSwitchCheckChange;
            _changePinSetting.SetOnClickListener(this);
            _changePasswordSetting.SetOnClickListener(this);
            _manageDeviceSetting.SetOnClickListener(this);

            return _settingsView;
        }

        private void InitialiseControlStates()
        {
            // Managers see none of the notification, PIN, device or fingerprint sections. The
            // early return also skips setting the notification switch and checking for fingerprint
            // support, so the fingerprint switch stays disabled.
            if(DalroLioApplication.UserRole == UserRoles.Manager)
            {
                _settingsView.FindViewById(Resource.Id.settingsNotification_section).Visibility = ViewStates.Gone;
                _settingsView.FindViewById(Resource.Id.settingsChangeYourPin_section).Visibility = ViewStates.Gone;
                _settingsView.FindViewById(Resource.Id.settingsMyDevicesSection).Visibility = ViewStates.Gone;
                _settingsView.FindViewById(Resource.Id.settingsTouchIDSection).Visibility = ViewStates.Gone;

                return;
            }
            if (!DalroLioApplication.HasMfaEnabled)
            {
                _settingsView.FindViewById(Resource.Id.settingsManageDevicesSection).Visibility = ViewStates.Gone;
            }
            _notificationSwitch.Checked = DalroLioApplication.NotificationsEnabled;

            // The switch starts disabled so it cannot be toggled while InitFingerprint runs. The
            // continuation runs whether that task succeeds or throws, and it posts to the UI
            // thread because view properties must be changed there.
            _touchIdSwitch.Enabled = false;
            new TaskFactory ().StartNew (() => FingerprintHelper.GetInstance ().InitFingerprint(Activity))
                                        .ContinueWith (t => Activity.RunOnUiThread (() => 
                {
                    _touchIdSwitch.Enabled = FingerprintHelper.GetInstance ().CurrentInstance.IsSupportedTouchId ();
                    if (_touchIdSwitch.Enabled) 
                    {
                        // The stored value is shown without submitting it again.
                        SetTouchIdSwitchQuietly(DalroLioApplication.UseFingerprint);
                    }
                }));
        }

        /// <summary>
        /// Releases what InitFingerprint set up in InitialiseControlStates; only that method sets
        /// it up again, when a new view is created.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            FingerprintHelper.GetInstance().ReleaseFingerprint();
        }

        /// <summary>
        /// Handles the three text views registered in OnCreateView. Each one opens a fragment with
        /// "SETTINGS" passed to ShowFragmentView, and any other id is ignored.
        /// </summary>
        public void OnClick(View viewClicked)
        {
            switch (viewClicked.Id)
            {
                case Resource.Id.settingsChangePin:
                {
                    ShowChangePinView(null);
                    break;
                }
                case Resource.Id.settingsChangePassword:
                {
                    ShowFragmentView(new ChangePasswordFragment(), "SETTINGS");
                    break;
                }
                case Resource.Id.settingsManageDevices:
                {
                    ShowFragmentView(new ManageDeviceFragment(), "SETTINGS");
                    break;
                }
            }
        }

        /// <summary>
        /// When the switch is turned on, RegisterForPush's result becomes both the switch state and
        /// the stored flag. A false result unchecks the switch, and that change runs this handler
        /// again through the else branch.
        /// </summary>
        private void NotificationSwitchCheckChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
				DalroLioApplication.NotificationsEnabled = _notificationSwitch.Checked = BaseActivity.RegisterForPush(callback: () => { _notificationSwitch.Enabled = true; }, 
                                                                                                                   exceptionHandler: HandleException);
                
				// The switch stays disabled after a successful registration until the callback
				// runs.
				_notificationSwitch.Enabled = !_notificationSwitch.Checked;            
			}
            else
            {
                // Disabled until the unregister callback turns it back on, so it cannot be toggled
                // while the request is running. The stored flag is cleared before the request
                // finishes.
                _notificationSwitch.Enabled = false;
				DalroLioApplication.NotificationsEnabled = false;
                BaseActivity.UnregisterForPush (callback: (s) => { _notificationSwitch.Enabled = true; },
				                                exceptionHandler: HandleException);
            }
        }

        /// <summary>
        /// Turning the switch on needs an enrolled fingerprint; without one, a dialog offers the
        /// system security settings and the switch is put back. Otherwise the new state is sent
        /// with the user name, and the token from the success callback is stored.
        /// </summary>
        private void TouchIdSwitchCheckChange (object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked) 
            {
                if (FingerprintHelper.GetInstance ().CurrentInstance.GetDeviceTouchIdStatus () != FingerprintStatus.HasEnrolledTouchId) 
                {
                    DisplayNoFingerprintEnrolledDialog ((a, b) => 
                    {
                        var intent = new Intent(Android.Provider.Settings.ActionSecuritySettings);
                        Activity.StartActivityForResult(intent, 0);
                    });
                    // The switch is reverted without clearing or submitting anything.
                    SetTouchIdSwitchQuietly(!e.IsChecked);
                    return;
                }
            } 
            else 
            {
                // Turning the switch off clears the stored token before the server is asked.
                DalroLioApplication.TouchIdToken = string.Empty;
            }
            ShowProgressDialog ("Submitting ...");
            Authorize.SetEnableTouchId (ApiRequest.Username, e.IsChecked, (string token) => 
            {
                HideProgressDialog ();
                DalroLioApplication.TouchIdToken = token;
            }, SubmitFailed);
            // Saved straight away, before the server replies; SubmitFailed flips the switch back
            // and saves the opposite value.
            DalroLioApplication.UseFingerprint = e.IsChecked;
        }

        /// <summary>
        /// Sets the fingerprint switch without running TouchIdSwitchCheckChange, which OnCreateView
        /// attached.
        /// </summary>
        private void SetTouchIdSwitchQuietly(bool isChecked)
        {
            // The handler is detached so this assignment sends no request, then attached again so
            // later taps by the user still reach it.
            _touchIdSwitch.CheckedChange -= TouchIdSwitchCheckChange;
            _touchIdSwitch.Checked = isChecked;
            _touchIdSwitch.CheckedChange += TouchIdSwitchCheckChange;
        }

        /// <summary>
        /// The negative button only dismisses the dialog; the positive button runs whatever handler
        /// the caller passed in.
        /// </summary>
        private void DisplayNoFingerprintEnrolledDialog (EventHandler<DialogClickEventArgs> onPositiveButtonClicked)
        {
            var builder = new Android.App.AlertDialog.Builder (Activity)
                                                .SetMessage ("Go to 'Settings -> Security -> Fingerprint' and register at least one fingerprint")
                                                .SetNegativeButton (Resource.String.twofactor_cancel, (sender, e) => 
                {
                    (sender as Android.App.AlertDialog).Dismiss ();
                })
                                                .SetPositiveButton (Resource.String.Settings, onPositiveButtonClicked);
            var dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// By the time this runs, the switch shows the value the user chose, so both the switch and
        /// UseFingerprint are set to its opposite. It calls base.HandleException directly, which
        /// skips this class's override that would reset notifications, and it replaces the incoming
        /// message with a fixed one.
        /// </summary>
        private bool SubmitFailed (Exception ex, string message)
        {
            bool toggleValue = _touchIdSwitch.Checked;
            // The switch flips back without sending a request for the opposite state.
            SetTouchIdSwitchQuietly(!toggleValue);
            DalroLioApplication.UseFingerprint = !toggleValue;
            HideProgressDialog ();
            return base.HandleException (ex, "Error. Please try again later!");
        }
		 
		/// <summary>
		/// Passed as the exception handler for push registration and unregistration. It forces
		/// notifications off in both the switch and the stored flag and turns the switch back on.
		/// </summary>
		protected override bool HandleException(Exception ex, string message)
		{
			_notificationSwitch.Checked = false;
			_notificationSwitch.Enabled = true;
			DalroLioApplication.NotificationsEnabled = false;
            return base.HandleException(ex, message);
		}
	
		/// <summary>
		/// The arguments are attached only when they are not null; OnClick always passes null.
		/// </summary>
		private void ShowChangePinView (Android.OS.Bundle args = null)
		{
			var fragement = new ChangePinFragment ();
			if (args != null)
			{
				fragement.Arguments = args;
			}
			ShowFragmentView(fragement, "SETTINGS");	
		}
    }
}
