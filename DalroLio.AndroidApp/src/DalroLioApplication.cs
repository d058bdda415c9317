/*
 * Holds process-wide state for the app. It keeps a Google Analytics tracker, session values
 * (access info, MFA flag, user role) and user settings stored in shared preferences. Most settings
 * are loaded lazily into nullable fields and written back on set, so after the first read a getter
 * returns the cached value until its setter or ResetPreferences changes it. The remaining settings
 * go to storage on every access. Writes to PIN, remember-username, stay-logged-in and landing-page
 * only persist while UserRole is Main, and the constructor hands IsReachable to the API layer as
 * its connectivity check.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Analytics;
using Android.Net;
using AndroidX.AppCompat.App;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer.Constants;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.BusinessLayer.Model.Navigation;
using DalroLio.Core.ServiceAccessLayer.API;

namespace DalroLio.AndroidApp
{
    [Application(Debuggable = false)]
    public class DalroLioApplication : Application
    {
        /// <summary>
        /// Name of the private preferences file read directly here and also opened by other
        /// classes, such as the push service when it stores the installation id.
        /// </summary>
        public const string PreferencesFileName = "DalroLioPreferences";
        /// <summary>
        /// Looked up on the first IsReachable call and reused for every later call.
        /// </summary>
        private ConnectivityManager _connectivityManager;
        /// <summary>
        /// Cache for TouchIdToken; null means storage has not been read yet.
        /// </summary>
        private string _touchIdToken;
        private string _username;

        // Preferences fields
        private bool? _usePin;
        /// <summary>
        /// Each nullable cache below means "not read yet" when null. A value that has been read,
        /// even a default such as false, is never read from storage again until ResetPreferences
        /// drops it.
        /// </summary>
        private bool? _rememberUsername;
        private bool? _stayLoggedIn;
        private bool? _pinSetupPromptShown;
        private bool? _notificationsEnabled;
        private int? _preferredLandingPage;

        /// <summary>
        /// The runtime builds the application object through this handle constructor, and it runs
        /// before OnCreate. The tracker is created here, so it already exists whenever other code
        /// reads Tracker.
        /// </summary>
        public DalroLioApplication (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
            // From here on, the API layer calls IsReachable as its network check.
            ApiRequest.IsReachable = IsReachable;
            Tracker = GoogleAnalytics.GetInstance(this).NewTracker(GAConstants.GATrackingId);
            // Uncaught exceptions are reported through this tracker as well as normal tracking
            // hits.
            Tracker.EnableExceptionReporting(true);
        }

        public Tracker Tracker { get; }

        public DalroLioAccessInfo DalroLioAccessInfo { get; set; }

        public bool HasMfaEnabled { get; set; }

        /// <summary>
        /// Decides whether the role-gated settings below read and write storage; OnCreate sets it
        /// to Main.
        /// </summary>
        public UserRoles UserRole { get; set; }

        public override void OnCreate()
        {
            base.OnCreate();
            // Every process start begins in the Main role, so the gated settings are live until
            // other code changes the role.
            UserRole = UserRoles.Main;
            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;
        }

        /// <summary>
        /// Returns true when an active network exists and reports itself connected. Otherwise it
        /// passes a null exception and a fixed message to errorHandler and returns false; the
        /// handler's own return value is ignored.
        /// </summary>
        bool IsReachable(Func<Exception, string, bool> errorHandler)
        {
            var message = string.Empty;

            if (_connectivityManager == null)
            {
                _connectivityManager = GetSystemService(ConnectivityService) as ConnectivityManager;
            }

            var networkInfo = _connectivityManager.ActiveNetworkInfo;

            // A missing active network (null) and a network that is present but not connected are
            // treated the same way.
            if (networkInfo == null || !networkInfo.IsConnected)
            {
                message = "No internet connection available.";
            }

            // The message is only non-empty in the no-connection case above, so this is the
            // failure branch.
            if (message != string.Empty)
            {
                errorHandler(null, message);
                return false;
            }
            return true;
        }


        public string Username 
        {
            get
            {
                // A missing key yields an empty string. Because that is non-null it gets cached,
                // so storage is read at most once per cache lifetime.
                if (_username == null)
                {
                    var preferences = GetSharedPreferences(PreferencesFileName, FileCreationMode.Private);
                    _username = preferences.GetString(Resources.GetString(Resource.String.preferences_username), string.Empty);
                }

                return _username;
            }
            set
            {
                // The cache is set first and then committed to the same key the getter reads, so a
                // following get returns the new value without touching storage.
                _username = value;
                var preferences = GetSharedPreferences(PreferencesFileName, FileCreationMode.Private);
                var editor = preferences.Edit();
                editor.PutString(Resources.GetString(Resource.String.preferences_username), _username);
                editor.Commit();
            }
        }

        public string TouchIdToken
        {
            get
            {
                // Same lazy-load pattern as Username, with an empty string when the key is
                // missing.
                if (_touchIdToken == null)
                {
                    var preferences = GetSharedPreferences(PreferencesFileName, FileCreationMode.Private);
                    _touchIdToken = preferences.GetString(Resources.GetString(Resource.String.preferences_touchIdToken), string.Empty);
                }

                return _touchIdToken;
            }
            set
            {
                _touchIdToken = value;
                var preferences = GetSharedPreferences(PreferencesFileName, FileCreationMode.Private);
                var editor = preferences.Edit();
                editor.PutString(Resources.GetString(Resource.String.preferences_touchIdToken), _touchIdToken);
                editor.Commit();
            }
        }

        public bool UsePin
        {
            get
            {
                if (_usePin == null)
                {
                    _usePin = SharedPreferencesHelper.ReadBooleanValue(this, "UsePin", false);
                }

                return _usePin.Value;
            }

            set
            {
                // For a non-Main role the assignment is dropped without error, and both the cache
                // and storage keep their old value.
                if (UserRole == UserRoles.Main)
                {
                    _usePin = value;
                    SharedPreferencesHelper.SaveBooleanValue(this, "UsePin", _usePin.Value);
                }
            }
        }

        public bool RememberUsername
        {
            get
            {
                if (_rememberUsername == null)
                {
                    _rememberUsername = SharedPreferencesHelper.ReadBooleanValue(this, "RememberUsername", false);
                }

                return _rememberUsername.Value;
            }

            set
            {
                if (UserRole == UserRoles.Main)
                {
                    _rememberUsername = value;
                    SharedPreferencesHelper.SaveBooleanValue(this, "RememberUsername", _rememberUsername.Value);
                }
            }
        }

        public bool StayLoggedIn
        {
            get
            {
                // Other roles always see false, whatever is stored, and the cache is not touched.
                if (UserRole != UserRoles.Main) return false;

                if (_stayLoggedIn == null)
                {
                    _stayLoggedIn = SharedPreferencesHelper.ReadBooleanValue(this, "StayLoggedIn", false);
                }

                return _stayLoggedIn.Value;
            }

            set
            {
                if (UserRole == UserRoles.Main)
                {
                    _stayLoggedIn = value;
                    SharedPreferencesHelper.SaveBooleanValue(this, "StayLoggedIn", _stayLoggedIn.Value);
                }
            }
        }

        public bool PinSetupPromptShown
        {
            get
            {
                if (_pinSetupPromptShown == null)
                {
                    _pinSetupPromptShown = SharedPreferencesHelper.ReadBooleanValue(this, "PinSetupPromptShown", false);
                }

                return _pinSetupPromptShown.Value;
            }

            // Unlike the settings above, this one is written for every role.
            set
            {
                _pinSetupPromptShown = value;
                SharedPreferencesHelper.SaveBooleanValue(this, "PinSetupPromptShown", _pinSetupPromptShown.Value);
            }
        }

        public bool NotificationsEnabled
        {
            get
            {
                if (_notificationsEnabled == null)
                {
                    // The key comes from a string resource, whereas most keys in this class are
                    // literals, so the resource value must stay stable for stored data to be
                    // found.
                    _notificationsEnabled = SharedPreferencesHelper.ReadBooleanValue(this, GetString(Resource.String.preferences_notificationsEnabled), false);
                }

                return _notificationsEnabled.Value;
            }

            set
            {
                _notificationsEnabled = value;
                SharedPreferencesHelper.SaveBooleanValue(this, GetString(Resource.String.preferences_notificationsEnabled), value);
            }
        }

        public int PreferredLandingPage
        {
            get
            {
                // Other roles always get the resource default; the stored value and the cache are
                // bypassed.
                if (UserRole != UserRoles.Main) return Resources.GetInteger(Resource.Integer.preferences_preferredLandingPage_default);

                if (_preferredLandingPage == null)
                {
                    var preferences = GetSharedPreferences(PreferencesFileName, FileCreationMode.Private);
                    // If the key is missing, the resource default is returned and cached.
                    _preferredLandingPage = preferences.GetInt(GetString(Resource.String.preferences_preferredLandingPage), Resources.GetInteger(Resource.Integer.preferences_preferredLandingPage_default));
                }

                return _preferredLandingPage.Value;
            }

            set
            {
                if (UserRole == UserRoles.Main)
                {
                    var preferences = GetSharedPreferences(PreferencesFileName, FileCreationMode.Private);
                    var editor = preferences.Edit();
                    editor.PutInt(GetString(Resource.String.preferences_preferredLandingPage), value);
                    editor.Commit();
                    // The cache is updated only after the commit, and only for the Main role.
                    _preferredLandingPage = value;
                }
            }
        }

        public bool UseFingerprint
        {
            get
            {
                // Not cached: every get reads storage and every set writes it, as with the next
                // few properties.
                return SharedPreferencesHelper.ReadBooleanValue(this, "FingerPrint", false);
            }

            set
            {
                SharedPreferencesHelper.SaveBooleanValue(this, "FingerPrint", value);
            }
        }

        public bool IsSpassSupported
        {
            get
            {
                return SharedPreferencesHelper.ReadBooleanValue(this, "SpassSupported", false);
            }

            set
            {
                SharedPreferencesHelper.SaveBooleanValue(this, "SpassSupported", value);
            }
        }

        public bool IsFirstLaunch
        {
            get
            {
                // Defaults to true when the key is missing, so a fresh install reports a first
                // launch until something stores false.
                return SharedPreferencesHelper.ReadBooleanValue(this, "IsFirstLaunch", true);
            }

            set
            {
                SharedPreferencesHelper.SaveBooleanValue(this, "IsFirstLaunch", value);
            }
        }

        public string SsaToken
        {
            get
            {
                return SharedPreferencesHelper.ReadStringValue(this, "SsaToken", string.Empty);
            }

            set
            {
                SharedPreferencesHelper.SaveStringValue(this, "SsaToken", value);
            }
        }

        public string UniqueID
        {
            get
            {
                // Created on first read: an empty stored value causes a new GUID to be generated
                // and saved. Later reads return that same id, and setting an empty string makes
                // the next read generate a fresh one.
                var id = SharedPreferencesHelper.ReadStringValue(this, "UniqueID", string.Empty);
                if (id == string.Empty)
                {
                    id = Guid.NewGuid().ToString();
                    SharedPreferencesHelper.SaveStringValue(this, "UniqueID", id);
                }
                return id;
            }

            set
            {
                SharedPreferencesHelper.SaveStringValue(this, "UniqueID", value);
            }
        }

        public string PreviousCode
        {
            get
            {
                return SharedPreferencesHelper.ReadStringValue(this, "PreviousCode", string.Empty);
            }

            set
            {
                SharedPreferencesHelper.SaveStringValue(this, "PreviousCode", value);
            }
        }

        /// <summary>
        /// Wipes every key in the preferences file, clears most caches, and then writes back the
        /// notification and landing-page defaults.
        /// </summary>
        public void ResetPreferences()
        {
            var preferences = GetSharedPreferences(PreferencesFileName, FileCreationMode.Private);
            var editor = preferences.Edit();
            editor.Clear();
            editor.Commit();

            // Caches are dropped so the getters reload from the now-empty file; _preferredLandingPage
            // is left as it is.
            _touchIdToken = null;
            _usePin = null;
            _stayLoggedIn = null;
            _rememberUsername = null;
            _pinSetupPromptShown = null;
            _username = null;

            // These go through the setters, so the defaults are stored again after the clear. The
            // landing-page write only happens for the Main role, but other roles read the default
            // anyway.
            NotificationsEnabled = Resources.GetBoolean(Resource.Boolean.preferences_notificationsEnabled_default);
            PreferredLandingPage = Resources.GetInteger(Resource.Integer.preferences_preferredLandingPage_default);
        }

        /// <summary>
        /// Setting an empty token caches the empty string, so TouchIdToken reads as empty without
        /// reloading. The fingerprint flag is turned off too.
        /// </summary>
        public void ResetTouchIdToken()
        {
            TouchIdToken = string.Empty;
            UseFingerprint = false;
        }
    }
}
