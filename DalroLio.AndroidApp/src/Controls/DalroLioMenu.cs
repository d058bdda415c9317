/*
 * Builds the navigation drawer entries from the user's access flags and guest status, and keeps
 * the last list it built so that labels and positions can be mapped in both directions. Home
 * always comes first, then the access-gated entries, then Notifications for non-guests, and
 * Settings and Log Out always come last. GetMenus must run before the lookup methods are used.
 * Until then, GetMenuText returns an empty string, GetMenuPosition returns -1 and ContainsMenuItem
 * returns false.
 */
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.Navigation;
using System.Collections.Generic;

namespace DalroLio.AndroidApp.Controls
{
    public class DalroLioMenu
    {
        /// <summary>
        /// These labels are both the text shown in the drawer and the keys that GetMenuPosition and
        /// the menu adapter compare against.
        /// </summary>
        public const string Summary = "HOME";
        public const string PayDay = "PAY";
        public const string LeaveSummary = "LEAVE";
        public const string Payslip = "PAYSLIP";
        public const string MyLeave = "MY LEAVE";
        public const string ApproveLeave = "APPROVE LEAVE";
        public const string Profile = "EMPLOYEE INFO";
        public const string Settings = "SETTINGS";
        public const string LogOut = "LOG OUT";
        public const string Notifications = "NOTIFICATIONS";
        public const string PayrollSetup = "PAYROLL SETUP";
        public const string MyTimeSheet = "MY TIMESHEET";
        public const string ApproveTimeSheet = "APPROVE TIMESHEET";

        public const string PayrollSummary = "Payroll Summary";
        public const string PublicHoliday = "Public Holiday";

        /// <summary>
        /// Replaced on every GetMenus call, so the lookup methods always work on the latest list.
        /// </summary>
        List<NavigationDrawerItem> _navigationDrawerItems;

        public List<NavigationDrawerItem> GetMenus(DalroLioAccessInfo dalroLioAccessInfo, bool isGuest)
        {
            _navigationDrawerItems = new List<NavigationDrawerItem>();
            _navigationDrawerItems.Add(new NavigationDrawerItem(Summary, Resource.Drawable.summary_green));


            // Each access flag is read only when the access info is not null. With null access
            // info, a guest gets just Home, Settings and Log Out, and a non-guest also gets
            // Notifications.
            if (dalroLioAccessInfo.IsNotNullValue() && dalroLioAccessInfo.HasAccessToPersonalDetails)
            {
                _navigationDrawerItems.Add(new NavigationDrawerItem(Profile, Resource.Drawable.personal_details));
            }

            if (dalroLioAccessInfo.IsNotNullValue() && dalroLioAccessInfo.HasMyLeave)
            {
                _navigationDrawerItems.Add(new NavigationDrawerItem(MyLeave, Resource.Drawable.my_leave));
			}

			if (dalroLioAccessInfo.IsNotNullValue() && dalroLioAccessInfo.HasApproveLeave)
			{
				_navigationDrawerItems.Add(new NavigationDrawerItem(ApproveLeave, Resource.Drawable.approve_leave));
			}

			if (dalroLioAccessInfo.IsNotNullValue() && dalroLioAccessInfo.HasMyTimesheet)
			{
                _navigationDrawerItems.Add(new NavigationDrawerItem(MyTimeSheet, Resource.Drawable.timesheet));
			}

			if (dalroLioAccessInfo.IsNotNullValue() && dalroLioAccessInfo.HasApproveTimesheet)
			{
                _navigationDrawerItems.Add(new NavigationDrawerItem(ApproveTimeSheet, Resource.Drawable.approve_leave));
			}
			// Guests never see the Notifications entry, so ContainsMenuItem(Notifications) is
			// false for them.
			if (!isGuest)
            {
                _navigationDrawerItems.Add(new NavigationDrawerItem(Notifications, Resource.Drawable.notification_bell));
            }

            _navigationDrawerItems.Add(new NavigationDrawerItem(Settings, Resource.Drawable.settings));
            _navigationDrawerItems.Add(new NavigationDrawerItem(LogOut, Resource.Drawable.logout));

            return _navigationDrawerItems;
        }

        public string GetMenuText(int position)
        {
            if (_navigationDrawerItems == null)
            {
                return string.Empty;
            }
            // Throws when position lies outside the latest list.
            return _navigationDrawerItems[position].DrawerItemName;
        }

        public int GetMenuPosition(string menuText)
        {
            if (_navigationDrawerItems == null)
            {
                return -1;
            }

            // The comparison ignores case, so "log out" finds LOG OUT. FindIndex returns the first
            // match, or -1 when there is none.
            return _navigationDrawerItems.FindIndex(x => x.DrawerItemName.Equals(menuText, System.StringComparison.InvariantCultureIgnoreCase));
        }

        public bool ContainsMenuItem(string menuItem)
        {
            return GetMenuPosition(menuItem) != -1;
        }
    }
}
