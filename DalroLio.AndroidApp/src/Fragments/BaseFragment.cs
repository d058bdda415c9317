/*
 * Gives the app's fragments one base class that forwards progress dialogs, alerts, toasts,
 * keyboard control, unit conversion and exception handling to the hosting BaseActivity, and drives
 * the HomeActivity toolbar and navigation drawer. The protected helpers reach the activity through
 * the cached BaseActivity property. OnCreateView sets toolbar visibility and the drawer lock each
 * time a fragment's view is built. SetupMenuForToolbar swaps in a fragment's toolbar menu, and
 * OnStop clears it again, so a fragment's menu items do not stay on the toolbar after it stops.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using DalroLio.AndroidApp.Helper;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;

namespace DalroLio.AndroidApp.Fragments
{
    public class BaseFragment : AndroidX.Fragment.App.Fragment
    {
        //access to activity containing the fragment
        private BaseActivity _baseActivity;
        
        public string Title { get; set; }
        
        public AndroidX.AppCompat.Widget.Toolbar DalroLioSupportActionBar => (Activity as HomeActivity).DalroLioSupportActionBar;

        protected virtual bool HandleException(Exception e, string message)
        {
            return BaseActivity.HandleException(e, message); 
        }

        /// <summary>
        /// Unlike HandleException, this ignores the exception and message. It only closes the
        /// progress dialog and returns true, so the user sees no alert.
        /// </summary>
        protected virtual bool HandleExceptionNoAlert(Exception e, string message)
        {
            HideProgressDialog();
            return true;
        }

        protected void ShowProgressDialog(string message = "Loading data...")
        {
            BaseActivity.ShowProgressDialog(message);
        }

        protected void HideProgressDialog()
        {
            BaseActivity.HideProgressDialog();
        }

        protected void ShowKeyboard(View view)
        {
            BaseActivity.ShowKeyboard(view);
        }

        protected void HideKeyboard()
        {
            BaseActivity.HideKeyboard();
        }

        protected void ShowAlertDialog(string message, EventHandler  alertDismissEvent = null)
        {
            BaseActivity.ShowAlertDialog(message, alertDismissEvent);
        }

        protected void ShowAlertDialogWithTitle(string title, string message, EventHandler alertDismissEvent = null)
        {
            BaseActivity.ShowAlertDialogWithTitle(title, message, alertDismissEvent);
        }

        protected void ShowToastMessage(string messsage, View view = null)
        {
            BaseActivity.ShowToastMessage(messsage, view);
        }

        /// <summary>
        /// Casts Activity lazily and caches the result in _baseActivity. While the host is not a
        /// BaseActivity the cast yields null, nothing is cached, and the next read tries again.
        /// </summary>
        public BaseActivity BaseActivity {

            get {
                return _baseActivity ?? (_baseActivity = Activity as BaseActivity);
            }

        }

        protected DalroLioApplication DalroLioApplication => BaseActivity.DalroLioApplication;

        protected void ResizeFooterView(LinearLayout footerSpaceLinearLayout, int expandableViewHeightPx)
        {
            BaseActivity.ResizeFooterView(footerSpaceLinearLayout, expandableViewHeightPx);
        }

        protected int ConvertDpToPixel(int dps)
        {
            return BaseActivity.ConvertDpToPixel(dps);
        }

        protected void SetupTouchListener(View view)
        {
            EventHelper.SetupTouchListener(view, BaseActivity);
        }

        /// <summary>
        /// Does nothing when the host is not a HomeActivity. Otherwise the HomeActivity replaces
        /// its content with the given fragment and selects the named menu entry.
        /// </summary>
        protected void ShowFragmentView(BaseFragment fragment, string menuToSelect)
        {
            var homeActivity = Activity as HomeActivity;
            homeActivity?.UpdateContentFragment(fragment, menuToSelect);
        }

        /// <summary>
        /// The default returns true and does nothing else, so derived fragments that need it can
        /// override it.
        /// </summary>
        public virtual bool Update()
        {
            return true;
        }

        /// <summary>
        /// The menu is cleared before inflating because inflating adds items to whatever the
        /// toolbar menu already holds. A null resource id just leaves the menu empty.
        /// </summary>
        protected virtual void SetupMenuForToolbar(int? resId)
        {
            var homeActivity = Activity as HomeActivity;
            if (resId == null)
            {
                homeActivity?.DalroLioSupportActionBar.Menu?.Clear();
                return;
            }
            homeActivity?.DalroLioSupportActionBar.Menu?.Clear();
            homeActivity?.DalroLioSupportActionBar.InflateMenu(resId.Value);
        }

        public override void OnStop()
        {
            RemoveMenuOnStop();
            base.OnStop();
        }

        /// <summary>
        /// Virtual so a derived fragment can change what happens to the toolbar menu when it stops.
        /// </summary>
        protected virtual void RemoveMenuOnStop()
        {
            (Activity as HomeActivity)?.DalroLioSupportActionBar.Menu?.Clear();
        }

        /// <summary>
        /// Derived fragments call this before inflating their own layout. The toolbar is hidden and
        /// the drawer locked only for a fragment titled "Change Pin" whose arguments set
        /// IsFromPinPrompt to true. ChangePinFragment sets that title and passes the flag on
        /// between its entry and confirm screens, so both stay locked. Any other fragment hosted by
        /// a HomeActivity restores the toolbar and unlocks the drawer.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            BaseActivity.SupportInvalidateOptionsMenu();
            var homeActivity = BaseActivity as HomeActivity;
            if (homeActivity != null && Title == "Change Pin" && Arguments != null && Arguments.GetBoolean("IsFromPinPrompt"))
            {
                homeActivity.DalroLioSupportActionBar.Visibility = ViewStates.Gone;
                homeActivity.LockNavigationDrawer(true);
            }
            else {
                if (homeActivity != null)
                {
                    homeActivity.DalroLioSupportActionBar.Visibility = ViewStates.Visible;
                    homeActivity.LockNavigationDrawer(false);
                }
            }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
    }
}
