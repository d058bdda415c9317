/*
 * Hosts the main signed-in screen: a drawer menu built from the user's access info and role, and
 * one content frame whose fragment is swapped through the UpdateContentFragment overloads, always
 * under CurrentFragmentTag. Navigation starts in OnResumeFragments through ShowAppropriateScreen,
 * which picks a pending pin setup, a push-notification target captured in OnCreate or OnNewIntent,
 * or the home entry. The static Back... flags and PreventLogoutOnStop are cleared in OnResume.
 * While all of them are false, OnStop calls the logout API and OnRestart sends the user to login,
 * unless a leave request detail screen is picking a photo or asking for a permission. A local
 * broadcast receiver registered in OnResume keeps the notification badges current.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using DalroLio.AndroidApp.Controls;
using DalroLio.AndroidApp.Fragments;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Payslip;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using DalroLio.Core.ServiceAccessLayer.API;
using Java.IO;
using Boolean = System.Boolean;
using AndroidX.LocalBroadcastManager.Content;
using Task = System.Threading.Tasks.Task;

namespace DalroLio.AndroidApp
{
    /// <summary>
    /// Portrait only, and orientation, size and keyboard changes are declared as handled, so the
    /// activity is not recreated for them; OnConfigurationChanged forwards them to the drawer
    /// toggle instead.
    /// </summary>
    [Activity(Label = "DalroLio"
              , Theme = "@style/DalroLioTheme"
              , Exported = false
              , ScreenOrientation = ScreenOrientation.Portrait
              , WindowSoftInputMode = SoftInput.AdjustPan
              , ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize |
                                       ConfigChanges.KeyboardHidden)]
    public class HomeActivity : BaseActivity
    {
        /// <summary>
        /// Tag given to every fragment placed in the content frame, so each lookup by this tag in
        /// the class finds whichever screen is current.
        /// </summary>
        public readonly static string CurrentFragmentTag = "CurrentFragmentTag";

        /// <summary>
        /// Drawer toggle whose slide, open, close and state events, wired in OnCreate, drive the
        /// content shift, keyboard hiding and options menu refresh.
        /// </summary>
        MyActionBarDrawerToggle _mDrawerToggle;

        DrawerLayout _mDrawer;
        ListView _mDrawerList;
        /// <summary>
        /// Menu model behind the drawer list. Menu text and list positions are translated through
        /// it, so titles, checked rows and ContainsMenuItem all follow the list it produced in
        /// OnCreate.
        /// </summary>
        DalroLioMenu _dalroLioMenu;
        View _drawerLayoutContainer;

        /// <summary>
        /// Extras from a push notification. While non-null, the next navigation counts as a deep
        /// link for analytics and may supply fragment arguments; it is cleared once a fragment is
        /// shown.
        /// </summary>
        Bundle _pushBundle;
        /// <summary>
        /// Menu text of the screen to open on the next resume. It is set from the push bundle,
        /// replaced by UpdateContentFragment(fragment, string), and nulled on logout or stop so
        /// ShowAppropriateScreen falls back to home.
        /// </summary>
        string _fragmentType;

        public TextView TextViewTitle;
        public TextView TextViewNotificationCounter;
        private RelativeLayout _rootLayout;
        private NotificationBroadcastReceiver _notificationBroadcastReceiver;
        /// <summary>
        /// While any of these flags is true, OnStop skips the logout call and OnRestart skips
        /// returning to login. OnResume resets all four, so each one covers a single trip away from
        /// this activity.
        /// </summary>
        public static Boolean BackFromReportee { set; get; } = false;
        public static bool BackFromShare { get; set; } = false;
        public static bool BackFromShareDetail { get; set; } = false;
        /// <summary>
        /// When true, the next OnResumeFragments leaves the current fragment in place instead of
        /// running ShowAppropriateScreen; it is reset right after that check.
        /// </summary>
        public static bool BackFromChangeRequest { get; set; } = false;
        public static bool PreventLogoutOnStop { get; set; } = false;
        public static int CurrentTabPosition { get; set; }
        /// <summary>
        /// True only when the drawer menu built for this user includes "MY LEAVE"; false before
        /// OnCreate has built the menu.
        /// </summary>
        public bool UserHasLeave => _dalroLioMenu != null && _dalroLioMenu.ContainsMenuItem("MY LEAVE");

        public AndroidX.AppCompat.Widget.Toolbar DalroLioSupportActionBar { get; set; }

        /// <summary>
        /// Views must be found before the toggle handlers are wired, because those handlers use the
        /// drawer, the root layout and the drawer container. The push bundle is taken from the
        /// launching intent and removed from it, so that a later reuse of the same intent does not
        /// replay the deep link.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_home);
            SetStatusBarColor(Resource.Color.mygreen);
            Title = "DalroLio";

            _rootLayout = FindViewById<RelativeLayout>(Resource.Id.rootLayout);

            DalroLioSupportActionBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.myToolbar);
            // Clearing the toolbar's own title leaves TextViewTitle as the only visible title, set
            // through UpdateActionBarTitle.
            DalroLioSupportActionBar.Title = null;
            TextViewTitle = FindViewById<TextView>(Resource.Id.textViewTitle);
            TextViewNotificationCounter = FindViewById<TextView>(Resource.Id.textViewNotificationCounter);

            _mDrawer = FindViewById<DrawerLayout>(Resource.Id.main_drawer);
            _mDrawerList = FindViewById<ListView>(Resource.Id.drawer_menu_list);
            _drawerLayoutContainer = FindViewById(Resource.Id.drawerLayoutContainer);

            _dalroLioMenu = new DalroLioMenu();

            // The entries depend on the access info and on whether the role is Reportee. Positions
            // in this adapter are the ones GetMenuPosition and GetMenuText use later to check rows
            // and set titles.
            _mDrawerList.Adapter = new DalroLioMenuAdapter(this, _dalroLioMenu.GetMenus(DalroLioApplication.DalroLioAccessInfo, DalroLioApplication.UserRole == UserRoles.Reportee));
            _mDrawerList.ItemClick += (sender, args) => ListItemClicked(args.Position);

            // Zero elevation here, together with the transparent scrim set while sliding, lets the
            // drawer appear to push the content aside rather than cover and darken it.
            ViewCompat.SetElevation(_mDrawer,0);
            _mDrawerToggle = new MyActionBarDrawerToggle(this, _mDrawer, Resource.Drawable.ic_drawer, null, Resource.String.drawer_open, Resource.String.drawer_close);
            _mDrawerToggle.DrawerClosed += (o, args) =>
            {
                InvalidateOptionsMenu();
            };
            _mDrawerToggle.DrawerOpened += (o, args) =>
            {
                HideKeyboard();
                InvalidateOptionsMenu();
            };
            _mDrawerToggle.DrawerSlide += (o, args) =>
            {
                // Shifts the content by the open fraction of the drawer width. For example, an
                // offset of 0.5 with a 600-pixel container moves the root layout 300 pixels to the
                // right.
                _rootLayout.TranslationX = args.SlideOffset * _drawerLayoutContainer.Width;

                // Bringing the container to the front on every slide keeps it drawn above the
                // shifted content.
                _mDrawer.BringChildToFront(_drawerLayoutContainer);
                _mDrawer.RequestLayout();

                _mDrawer.SetScrimColor(Color.Transparent);
            };

            _mDrawerToggle.DrawerStateChanged += (o, args) =>
            {
                // The window flag is changed only when the drawer starts settling.
                // ForceNotFullscreen is added if the start drawer counts as open at that moment
                // and cleared if it does not.
                if (args.NewState == DrawerLayout.StateSettling)
                {
                    if (!_mDrawer.IsDrawerOpen(GravityCompat.Start))
                        Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);
                    else
                        Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
                }
            };

            _mDrawer.AddDrawerListener(_mDrawerToggle);

            FindViewById(Resource.Id.menuIcon).Click += MenuIconClick;

            // The push bundle's fragmentType becomes the target that ShowAppropriateScreen opens
            // on resume.
            _pushBundle = Intent.GetBundleExtra("pushBundle");
            if (_pushBundle != null)
            {
                _fragmentType = _pushBundle.GetString("fragmentType");
                Intent.RemoveExtra("pushBundle");
            }
            // Asynchronous version check. Only the success callback shows anything to the user.
            Configuration.GetLatestDalroLioVersion(GetLatestDalroLioVersionSuccess, GetLatestDalroLioVersionFailed);
        }

        /// <summary>
        /// Trims double quotes from both ends of the server's answer and compares it with the
        /// installed package's VersionName. A dialog appears only when DalroLioVersionHelper
        /// reports an update; its positive button opens the store listing through a market URI with
        /// an ActionView intent.
        /// </summary>
        private void GetLatestDalroLioVersionSuccess(string result)
        {
            var dalroLioVersion = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0).VersionName;
            if (DalroLioVersionHelper.IsUpdateAvailable(result.Trim('"'), dalroLioVersion))
            {
                var alert = new AlertDialog.Builder(this);
                alert.SetTitle("New Version Available");
                alert.SetMessage(
                    "Your DalroLio version is not up to date. We strongly advise updating as these updates bring new features and fixes.");
                alert.SetNegativeButton("Cancel",
                    (a, b) => { alert.Dispose(); });
                alert.SetPositiveButton("Open Play Store", (a, b) =>
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse("market://details?id=com.selvavan.dalrolio");
                    Intent intent = new Intent(Intent.ActionView, uri);

                    StartActivity(intent);
                });

                alert.Show();
            }
        }

        private bool GetLatestDalroLioVersionFailed(Exception ex, string message)
        {
            // dont alert user for error in this API
            return false;
        }

        /// <summary>
        /// Toggles the start drawer from the toolbar menu icon, and does nothing if the drawer view
        /// was not found.
        /// </summary>
        void MenuIconClick(object sender, EventArgs e)
        {
            if (_mDrawer == null)
            {
                return;
            }

            if (_mDrawer.IsDrawerOpen(GravityCompat.Start))
            {
                _mDrawer.CloseDrawer(GravityCompat.Start);
            }
            else
            {
                _mDrawer.OpenDrawer(GravityCompat.Start);
            }
        }

        /// <summary>
        /// On Lollipop and later, makes the status and navigation bars transparent and draws the
        /// window background from the given color resource, so the bars show that color. On older
        /// versions it does nothing.
        /// </summary>
        private void SetStatusBarColor(int resId)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window window = Window;
                window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                window.SetStatusBarColor(Color.Transparent);
                window.SetNavigationBarColor(Color.Transparent);
                window.SetBackgroundDrawableResource(resId);
            }
        }

        /// <summary>
        /// Returns true when the current fragment is the profile screen, after handing the decision
        /// to its OnExitScreen, which later calls back with whether leaving is allowed. Returns
        /// false for any other screen without invoking the callback, so callers proceed at once.
        /// </summary>
        private Boolean ShowAlertProfileFragment(Action<bool> callback)
        {
            var currentFragment = SupportFragmentManager.FindFragmentByTag(CurrentFragmentTag);
            if (currentFragment is MyProfileFragment)
            {
                (currentFragment as MyProfileFragment).OnExitScreen(result => callback(result));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks run in priority order. An open leave request detail is kept and only its
        /// permission flag is cleared. A SetupPin extra opens the change pin screen in prompt mode.
        /// A pending fragmentType is opened when logged in, or otherwise handed to login inside a
        /// new pushBundle. If none of these apply, the home screen opens.
        /// </summary>
        private void ShowAppropriateScreen()
        {
            var currentFragment = SupportFragmentManager.FindFragmentByTag(CurrentFragmentTag) as LeaveRequestDetailFragment;
            if (Extensions.IsNotNullValue(currentFragment))
            {
                // Coming back from a permission request: clearing the flag lets a later OnStop
                // call the logout API again.
                currentFragment.IsRequestingPermission = false;
            }
            else if (Intent.GetBooleanExtra("SetupPin", false))
            {
                ChangePinFragment fragment = new ChangePinFragment();
                Bundle bundle = new Bundle();
                bundle.PutBoolean("IsFromPinPrompt", true);
                bundle.PutString("passwordKey", Intent.GetStringExtra("passwordKey"));
                fragment.Arguments = bundle;

                // passwordKey stays in the intent only until the pin fragment holds it in its
                // arguments; SetupPin itself is removed in OnPause.
                Intent.RemoveExtra("passwordKey");
                UpdateContentFragment(fragment, "SETTINGS");
            }
            else if (!string.IsNullOrEmpty(_fragmentType))
            {
                if (ApiRequest.IsLoggedIn)
                {
                    NavigateToFragment(_fragmentType, false);
                }
                else
                {
                    Bundle b = new Bundle();
                    b.PutBundle("pushBundle", _pushBundle);
                    NavigateToLogin(b);
                }
            }
            else
                NavigateToFragment("HOME", false);
        }

        /// <summary>
        /// The running activity is reused for a new intent. Only the stored bundle and target
        /// change here; navigation follows when OnResumeFragments calls ShowAppropriateScreen. An
        /// intent without pushBundle sets _pushBundle to null, while _fragmentType keeps its
        /// earlier value.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            _pushBundle = intent.GetBundleExtra("pushBundle");
            if (_pushBundle != null)
            {
                _fragmentType = _pushBundle.GetString("fragmentType");
                intent.RemoveExtra("pushBundle");
            }
        }

        #region Activity Lifecycle

        /// <summary>
        /// While a leave request detail is current, pausing leaves both the SetupPin extra and the
        /// notification receiver in place. Otherwise the extra is removed and the receiver is
        /// unregistered and dropped.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            var currentFragment = SupportFragmentManager.FindFragmentByTag(CurrentFragmentTag);

            if (Extensions.IsNotNullValue(currentFragment) && currentFragment is LeaveRequestDetailFragment)
            {
                return;
            }

            Intent.RemoveExtra("SetupPin");

            if (_notificationBroadcastReceiver != null)
            {
                LocalBroadcastManager.GetInstance(this).UnregisterReceiver(_notificationBroadcastReceiver);
                _notificationBroadcastReceiver = null;
            }
        }

        /// <summary>
        /// Locked closed keeps the drawer shut and stops swiping it open; unlocked restores normal
        /// drawer behaviour.
        /// </summary>
        public void LockNavigationDrawer(bool shouldLock)
        {
            _mDrawer.SetDrawerLockMode(shouldLock ? DrawerLayout.LockModeLockedClosed : DrawerLayout.LockModeUnlocked);
        }

        /// <summary>
        /// On the profile screen, back waits for the OnExitScreen answer and runs BackPressed only
        /// when that answer is true. On any other screen it runs BackPressed at once.
        /// </summary>
        public override void OnBackPressed()
        {
            var shouldContinueBack = !ShowAlertProfileFragment(result =>
            {
                if (result)
                {
                    BackPressed();
                }
            });

            if (shouldContinueBack)
            {
                BackPressed();
            }
        }

        /// <summary>
        /// Back from home, or from a change pin screen reached through the pin prompt and not in
        /// its confirm step, logs out instead of navigating. An image viewer closes itself. Any
        /// other BaseFragment is replaced by the fragment FragmentRegistry returns, with its menu
        /// item checked. Content that is not a BaseFragment is left alone.
        /// </summary>
        private void BackPressed()
        {
            var currentFragment = SupportFragmentManager.FindFragmentById(Resource.Id.contentFrame);

            if (currentFragment is BaseFragment fragment)
            {
                if ("HOME".Equals(fragment.Title)
                    || (fragment.Title == "Change Pin" && fragment.Arguments != null && fragment.Arguments.GetBoolean("IsFromPinPrompt", false)
                    && !fragment.Arguments.GetBoolean("IsConfirmPin", false)))
                {
                    Logout();
                    return;
                }

                if (currentFragment is ViewImageFragment viewImageFragment)
                {
                    viewImageFragment.SelfDestroy();
                    return;
                }

                var previousFragment = FragmentRegistry.GetBackFragmentToShow(fragment, out var menuItem);

                UpdateContentFragment(previousFragment, menuItem);
            }
        }

        /// <summary>
        /// Returning from the background sends the user to login, except after a trip marked by one
        /// of the static flags or while a leave request detail is picking a photo. This pairs with
        /// OnStop, which applies the same flag checks before calling the logout API.
        /// </summary>
        protected override void OnRestart()
        {
            base.OnRestart();

            if (BackFromReportee == false && BackFromShareDetail == false && BackFromShare == false && PreventLogoutOnStop == false )
            {
                var currentFragment = SupportFragmentManager.FindFragmentByTag(CurrentFragmentTag) as LeaveRequestDetailFragment;
                if (Extensions.IsNullValue(currentFragment) || Extensions.IsNotNullValue(currentFragment) && !currentFragment.IsPickingPhoto)
                {
                    NavigateToLogin();
                }
            }
        }

        /// <summary>
        /// The flags are cleared here, so each one covers only the single trip away that set it.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            BackFromReportee = false;
            BackFromShare = false;
            BackFromShareDetail = false;
            PreventLogoutOnStop = false;

            if (DalroLioApplication.UserRole != UserRoles.Reportee)
            {
                // The badge count comes from shared preferences. Zero hides the toolbar counter;
                // any other value is shown as its text.
                var prefNotificationBadgeNumber = SharedPreferencesHelper.ReadIntValue(this, "SharePrefNotificationBadgeNumber", 0);
                if (prefNotificationBadgeNumber == 0)
                {
                    TextViewNotificationCounter.Visibility = ViewStates.Gone;
                }
                else
                {
                    TextViewNotificationCounter.Text = prefNotificationBadgeNumber.ToString();
                    TextViewNotificationCounter.Visibility = ViewStates.Visible;
                }

                // A receiver that OnPause kept (a leave request was open) is replaced, not doubled.
                if (_notificationBroadcastReceiver != null)
                    LocalBroadcastManager.GetInstance(this).UnregisterReceiver(_notificationBroadcastReceiver);
                _notificationBroadcastReceiver = new NotificationBroadcastReceiver(OnReceivedNotification);
                var intentFilter = new IntentFilter("DalroLioIncomingNotification");
                LocalBroadcastManager.GetInstance(this).RegisterReceiver(_notificationBroadcastReceiver, intentFilter);
            }
        }

        /// <summary>
        /// Runs after the fragments resume, so every resume, including the first start,
        /// re-evaluates which screen to show unless BackFromChangeRequest asked to keep the current
        /// one.
        /// </summary>
        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();
            if (_mDrawerToggle != null)
                _mDrawerToggle.SyncState();
            
            if (!BackFromChangeRequest)
                ShowAppropriateScreen();

            BackFromChangeRequest = false;
        }

        /// <summary>
        /// Going to the background calls the logout API and forgets the pending target. This is
        /// skipped during a trip marked by the static flags, or while a leave request detail is
        /// picking a photo or requesting a permission.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            if (BackFromReportee == false && BackFromShareDetail == false && BackFromShare == false && PreventLogoutOnStop == false )
            {
                if (SupportFragmentManager.FindFragmentByTag(CurrentFragmentTag) is LeaveRequestDetailFragment currentFragment)
                {
                    if (currentFragment.IsPickingPhoto || currentFragment.IsRequestingPermission)
                    {
                        return;
                    }
                }

                _fragmentType = null;
                LogoutApi();
            }
        }
        #endregion

        /// <summary>
        /// Handles the local broadcast. If the notifications list is not current, the stored count
        /// appears on the toolbar badge and on the drawer's NOTIFICATIONS row; the ?. and null
        /// check skip the row when GetChildAt has no view at that index. If the list is current,
        /// the stored count is reset to zero and the fragment refreshes itself.
        /// </summary>
        void OnReceivedNotification(Intent i)
        {
            var notificationFragment = SupportFragmentManager.FindFragmentByTag(CurrentFragmentTag) as NotificationsFragment;

            if (notificationFragment == null)
            {
                var prefNotificationBadgeNumber =
                    SharedPreferencesHelper.ReadIntValue(this, "SharePrefNotificationBadgeNumber", 0).ToString();
                TextViewNotificationCounter.Visibility = ViewStates.Visible;
                TextViewNotificationCounter.Text = prefNotificationBadgeNumber;
                
                TextView notificationTextView = _mDrawerList
                    .GetChildAt(_dalroLioMenu.GetMenuPosition("NOTIFICATIONS"))?
                    .FindViewById<TextView>(Resource.Id.notificationCountTextView);
                if(notificationTextView != null)
                {
                    notificationTextView.Visibility = ViewStates.Visible;
                    notificationTextView.Text = prefNotificationBadgeNumber;
                }
            }
            else
            {
                TextViewNotificationCounter.Visibility = ViewStates.Gone;
                SharedPreferencesHelper.SaveIntValue(this, "SharePrefNotificationBadgeNumber", 0);
                notificationFragment.OnReceivedNotification();
            }

        }

        #region Menu Actions

        /// <summary>
        /// Syncs the toggle indicator with the drawer state once the activity has finished
        /// restoring.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            _mDrawerToggle.SyncState();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            _mDrawerToggle.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// The toggle consumes selections that belong to the drawer; anything else goes to the base
        /// handling.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (_mDrawerToggle.OnOptionsItemSelected(item))
            {
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Maps a tapped row to its menu text; true marks the navigation as coming from the drawer,
        /// which is what makes it send an analytics event.
        /// </summary>
        void ListItemClicked(int position)
        {
            NavigateToFragment(_dalroLioMenu.GetMenuText(position), true);
        }

        /// <summary>
        /// Menu text the user's menu lacks falls back to HOME, so a push target for a hidden
        /// feature opens the home screen. The analytics action is DeepLink while a push bundle is
        /// pending. The event is sent only for drawer taps or pushes, and the leave labels also
        /// differ between those two sources.
        /// </summary>
        private void NavigateToFragment(string menuText, bool isFromNavDrawer = false)
        {
            menuText = _dalroLioMenu.ContainsMenuItem(menuText) ? menuText : "HOME";
            BaseFragment fragment;
            GAEvent gAEvent = new GAEvent
            {
                Action = _pushBundle != null ? GAEventAction.DeepLink : GAEventAction.DalroLioApp
            };
            switch (menuText)
            {
                case "HOME":
                    fragment = new LandingPageFragment();
                    break;

                case "NOTIFICATIONS":
                    fragment = new NotificationsFragment();
                    break;

                case "MY LEAVE":
                    gAEvent.Label = _pushBundle != null ? "My Leave Deep Link" : "My Leave Navigation Drawer";
                    gAEvent.Category = GAEventCategory.MyLeave;
                    fragment = new MyLeaveFragment();
                    break;

                case "APPROVE LEAVE":
                    gAEvent.Label = _pushBundle != null ? "Approve Leave Deep Link" : "Approve Leave Navigation Drawer";
                    gAEvent.Category = GAEventCategory.ApproveLeave;
                    fragment = new ApproveLeaveFragment();
                    break;

                case "MY TIMESHEET":
                    gAEvent.Label = "My Timesheet Navigation Drawer";
                    gAEvent.Category = GAEventCategory.MyTimesheet;
                    fragment = new MyTimeSheetFragment();
                    break;

                case "APPROVE TIMESHEET":
                    gAEvent.Label = "Approve Timesheet Navigation Drawer";
                    gAEvent.Category = GAEventCategory.ApproveTimesheet;
                    fragment = new ApproveTimeSheetFragment();
                    // Resets the approve timesheet screen's static selections to pay group
                    // position 0 and pay run position 1 each time it is opened from here.
                    ApproveTimeSheetFragment.PositionPayGroupSelect = 0;
                    ApproveTimeSheetFragment.PositionPayRunSelect = 1;
                    break;

                case "EMPLOYEE INFO":
                    fragment = new MyProfileFragment();
                    break;

                case "SETTINGS":
                    fragment = new SettingsFragment();
                    break;

                // Logging out returns before any event is sent or fragment is shown, and leaves
                // _pushBundle as it was.
                case "LOG OUT":
                    _fragmentType = null;
                    Logout();
                    return;

                default:
                    fragment = new FutureFeatureFragment();
                    break;
            }

            if (isFromNavDrawer || _pushBundle != null)
                SendGAEvent(gAEvent);
            
            // A push may carry arguments for the target fragment under pushFragmentArgs.
            if (_pushBundle != null && _pushBundle.ContainsKey("pushFragmentArgs"))
            {
                fragment.Arguments = _pushBundle.GetBundle("pushFragmentArgs");
            }

            // Same profile-exit handshake as back. If the profile screen refuses, the drawer
            // checks EMPLOYEE INFO again so the highlighted row matches the screen still shown,
            // then closes. _pushBundle is cleared only after a fragment is shown, so a refused
            // push stays pending.
            var allowShowFragment = !ShowAlertProfileFragment(result =>
            {
                if (result)
                {
                    UpdateContentFragment(fragment, menuText);
                    _pushBundle = null;
                }
                else
                {
                    _mDrawerList.ClearChoices();
                    _mDrawerList.RequestLayout();

                    _mDrawerList.SetItemChecked(_dalroLioMenu.GetMenuPosition("EMPLOYEE INFO"), true);
                    _mDrawer.CloseDrawers();
                }
            });

            if (allowShowFragment)
            {
                UpdateContentFragment(fragment, menuText);
                _pushBundle = null;
            }
        }

        /// <summary>
        /// Recording menuText as _fragmentType means the next ShowAppropriateScreen, when logged
        /// in, opens a fresh fragment for this same menu entry.
        /// </summary>
        public void UpdateContentFragment(BaseFragment fragment, string menuText)
        {
            var menuPosition = _dalroLioMenu.GetMenuPosition(menuText);
            _fragmentType = menuText;
            UpdateContentFragment(fragment, menuPosition);
        }

        /// <summary>
        /// Swaps the fragment, checks the drawer row at position, takes the title from that menu
        /// entry and restores the toolbar; callers that want a different title set it afterwards.
        /// </summary>
        public void UpdateContentFragment(BaseFragment fragment, int position)
        {
            UpdateContentFragment(fragment);
            UpdateTitleAndMenuOnFragmentChange(position);
            UpdateToolbar(fragment);
        }

        /// <summary>
        /// Shows the title text view and restores the green toolbar and status bar, which a screen
        /// may have changed.
        /// </summary>
        public void UpdateToolbar(BaseFragment fragment)
        {
            TextViewTitle.Visibility = ViewStates.Visible;

            DalroLioSupportActionBar.SetBackgroundResource(Resource.Color.mygreen);
            DalroLioSupportActionBar.Visibility = ViewStates.Visible;
            SetStatusBarColor(Resource.Color.mygreen);
        }

        public void UpdateContentFragmentWithTitle(BaseFragment fragment, string title)
        {
            UpdateContentFragment(fragment);
            UpdateFragmentTitle(title);
        }

        /// <summary>
        /// Replace removes the previous content fragment and tags the new one with
        /// CurrentFragmentTag. No back stack entry is added, so back navigation goes through
        /// BackPressed and FragmentRegistry. Commit is asynchronous, so the new fragment is
        /// attached when the transaction runs, not on return.
        /// </summary>
        public void UpdateContentFragment(BaseFragment fragment)
        {
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.contentFrame, fragment, CurrentFragmentTag);
            transaction.Commit();

            SendGAScreenHit(fragment.Title);
            SendAppCenterScreenHit(fragment.Title);
        }

        public void UpdateFragmentTitle(string textTitleNotInMenu)
        {
            UpdateActionBarTitle(textTitleNotInMenu);
        }

        void UpdateTitleAndMenuOnFragmentChange(int position)
        {
            _mDrawerList.SetItemChecked(position, true);

            UpdateActionBarTitle(GetTitle(position));
            _mDrawer.CloseDrawers();
        }

        /// <summary>
        /// EMPLOYEE INFO is shown with a string resource. HOME becomes PAY when the preferred
        /// landing page is 0 and LEAVE when it is 1; any other value keeps HOME.
        /// </summary>
        private string GetTitle(int menuPosition)
        {
            var titleText = _dalroLioMenu.GetMenuText(menuPosition);
            if (titleText == "EMPLOYEE INFO")
                titleText = GetString(Resource.String.action_bar_title_employee_info);
            if (titleText == "HOME")
            {
                var preferredLandingPageItem = DalroLioApplication.PreferredLandingPage;

                if (preferredLandingPageItem == 0)
                    titleText = "PAY";
                else if (preferredLandingPageItem == 1)
                    titleText = "LEAVE";
            }

            return titleText;
        }

        /// <summary>
        /// The title is lowercased before ScreenTitle formats it; for example, "MY LEAVE" is passed
        /// in as "my leave".
        /// </summary>
        public void UpdateActionBarTitle(string title)
        {
            TextViewTitle.Text = ScreenTitle(title.ToLower());
        }

        public void ShowPayslipFragment(EmployeePayslip employeePayslip)
        {
            BaseFragment fragment = new PayslipFragment(employeePayslip);

            UpdateContentFragmentWithTitle(fragment, "PAYSLIP");
        }
        
        public void ShowPayrollSetupFragment(EmployeePayslip employeePayslip)
        {
            BaseFragment fragment = new PayrollSetupFragment();

            UpdateContentFragmentWithTitle(fragment, "PAYROLL SETUP");
        }

        /// <summary>
        /// LeaveDetailsTab is added only when Status parses to a LeaveStatus. The detail screen is
        /// created as new when the request's Id is 0. After the MY LEAVE or APPROVE LEAVE row is
        /// checked, the menu title is overwritten with the employee name for approvals, or with the
        /// new or edit leave title for the user's own leave.
        /// </summary>
        public void ShowLeaveRequestFragment(DalroLioLeaveRequest leaveRequest, bool isMyLeave, bool isNewLeave)
        {
            Bundle b = new Bundle();
            b.PutBoolean("IsMyLeave", isMyLeave);
            b.PutBoolean("IsNewLeave", isNewLeave);
            b.PutString("NameApproveLeave", leaveRequest.EmployeeName);
            if (Enum.TryParse(leaveRequest.Status, out LeaveStatus leaveStatus))
            {
                b.PutInt("LeaveDetailsTab", (int)leaveStatus);
            }
            b.PutSerializable("InitialLeaveRequest",
                new JavaObjectWrapper(leaveRequest));
            BaseFragment fragment = new LeaveRequestDetailFragment(leaveRequest == null || leaveRequest.Id == 0, isMyLeave);
            fragment.Arguments = b;


            int position = isMyLeave ? _dalroLioMenu.GetMenuPosition("MY LEAVE") : _dalroLioMenu.GetMenuPosition("APPROVE LEAVE");

            UpdateContentFragment(fragment, position);

            if (!isMyLeave)
            {
                UpdateActionBarTitle(leaveRequest.EmployeeName);
            }

            if (isMyLeave)
            {
                if (isNewLeave)
                    UpdateActionBarTitle(GetString(Resource.String.action_bar_title_new_leave));
                else
                    UpdateActionBarTitle(GetString(Resource.String.action_bar_title_edit_leave));
            }
        }

        /// <summary>
        /// Opens My Leave on the tab given by the integer value of requiredStatusToShow.
        /// </summary>
        public void ShowMyLeaveFragment(LeaveStatus requiredStatusToShow)
        {

            Bundle b = new Bundle();
            b.PutInt("LeaveDetailsTab", (int)requiredStatusToShow);

            BaseFragment fragment = new MyLeaveFragment();
            fragment.Arguments = b;

            UpdateContentFragment(fragment, "MY LEAVE");
        }

        /// <summary>
        /// Objects are wrapped in JavaObjectWrapper so they can be stored with PutSerializable. The
        /// title is overwritten only for the user's own timesheet; approvals keep the APPROVE
        /// TIMESHEET menu title.
        /// </summary>
        public void ShowTimeSheetDetailFragment(bool isMyTimeSheet, bool isNewTimeSheet, DailyTimesheetInfo dailyTimesheetInfo, IList<DailyTimesheetInfo> listWorkPattern, string payrunId, bool isSalaried, string employeeId, string employeeCode, int positionSelectTimesheet)
        {

            Bundle b = new Bundle();
            b.PutBoolean("IsMyTimesheet", isMyTimeSheet);
            b.PutBoolean("IsNewTimesheet", isNewTimeSheet);
            b.PutString("PayRunId", payrunId);
            b.PutBoolean("IsSalaried", isSalaried);
            b.PutString("EmployeeId", employeeId);
            b.PutString("EmployeeCode", employeeCode);
            b.PutInt("SelectTimesheet", positionSelectTimesheet);
            b.PutSerializable("InitialTimesheet",
                new JavaObjectWrapper(dailyTimesheetInfo));
            b.PutSerializable("TimesheetWorkPattern",
                new JavaObjectWrapper(listWorkPattern));

            BaseFragment fragment = new TimeSheetDetailFragment(isMyTimeSheet, isNewTimeSheet);
            fragment.Arguments = b;

            int position = isMyTimeSheet ? _dalroLioMenu.GetMenuPosition("MY TIMESHEET") : _dalroLioMenu.GetMenuPosition("APPROVE TIMESHEET");

            UpdateContentFragment(fragment, position);

            if (isMyTimeSheet)
            {
                if (isNewTimeSheet)
                    UpdateActionBarTitle("New Entry");
                else
                    UpdateActionBarTitle("Edit Entry");
            }
        }

        /// <summary>
        /// The APPROVE TIMESHEET row is checked, and the title then becomes the selected row's
        /// Name.
        /// </summary>
        public void ShowApproveTimesheetDetailFragment(string payrunId, string payrunStatus, bool isLocked, Row approveTimesheet)
        {
            Bundle b = new Bundle();
            b.PutString("PayRunId", payrunId);
            b.PutString("PayrunStatus", payrunStatus);
            b.PutBoolean("PayrunLocked", isLocked);
            b.PutSerializable("ApproveTimesheet", new JavaObjectWrapper(approveTimesheet));

            BaseFragment fragment = new ApproveTimeSheetDetailFragment();
            fragment.Arguments = b;

            int position = _dalroLioMenu.GetMenuPosition("APPROVE TIMESHEET");

            UpdateContentFragment(fragment, position);
            UpdateActionBarTitle(approveTimesheet.Name);
        }

        #endregion

        /// <summary>
        /// Hides every options menu item while the drawer is open. The InvalidateOptionsMenu calls
        /// in the drawer open and close handlers make this run again.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var drawerIsOpen = _mDrawer.IsDrawerOpen(_drawerLayoutContainer);

            for (var i = 0; i < menu.Size(); i++)
            {
                menu.GetItem(i).SetVisible(!drawerIsOpen);
            }

            return base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Forwards each received intent to the callback given at construction, which here is
        /// OnReceivedNotification.
        /// </summary>
        private class NotificationBroadcastReceiver : BroadcastReceiver
        {
            private Action<Intent> _callback;

            public NotificationBroadcastReceiver(Action<Intent> callback)
            {
                _callback = callback;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                _callback(intent);
            }
        }
    }
}
