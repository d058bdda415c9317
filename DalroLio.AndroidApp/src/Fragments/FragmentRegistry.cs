/*
 * Decides which screen a back press should lead to, based on the title of the fragment now shown.
 * GetBackFragmentToShow sorts the title into the settings, leave, timesheet or approve-timesheet
 * group using the nested title constants. A group helper then builds a new fragment and names the
 * menu entry to select through an out string. Some helpers carry chosen Bundle values forward so
 * the earlier screen reopens in the same state, such as the PIN prompt flags or the open leave
 * tab. Any other title, including null, leads to a new landing page with HOME selected.
 */
using DalroLio.AndroidApp.Helper;
using System;
using System.Text;
using Android.App;
using Android.OS;
namespace DalroLio.AndroidApp.Fragments
{
    public class FragmentRegistry
    {
        /// <summary>
        /// Titles of the settings screens. A fragment's Title must match one of these exactly,
        /// using ordinal, case-sensitive string equality, for settings back navigation to apply.
        /// </summary>
        public class SettingsView
        {
            public const string EnterPassword   = "Enter Password";
            public const string ChangePin       = "Change Pin";
            public const string ChangePassword  = "Change Password";
            public const string ManageDevice    = "Manage Device";
        }

        public class LeaveView
        {
            public const string ReporteeLeaveRequestDetails = "Reportee Leave Request Details";
            public const string NewLeaveRequest             = "New Leave Request";
            public const string MyLeaveRequestDetails       = "My Leave Request Details";
        }

        public class TimesheetView
        {
            public const string ApproveTimesheetDetails = "Approve Timesheet";
            public const string NewTimesheet = "New Timesheet";
            public const string MyTimesheetDetails = "My Timesheet Details";
        }

        /// <summary>
        /// The group predicates are tried in order, but their title sets do not overlap, so at most
        /// one matches. menuToSelect is assigned on every path, as the out parameter requires.
        /// </summary>
        public static BaseFragment GetBackFragmentToShow(BaseFragment fragment, out string menuToSelect)
        {
            BaseFragment backFragment;
            if (IsSettingsFragment(fragment.Title))
            {
                backFragment = GetBackFragmentForSettings(fragment);
                menuToSelect = "SETTINGS";
            }
            else if (IsLeaveFragment(fragment.Title)) 
            {
                backFragment = GetBackFragmentForLeave(fragment, out menuToSelect);
            }
            else if (IsTimesheetFragment(fragment.Title))
            {
                backFragment = GetBackFragmentForTimesheet(fragment, out menuToSelect);
            }
            else if (IsApproveTimesheetFragment(fragment.Title))
            {
                backFragment = GetBackFragmentForApproveTimesheet(fragment, out menuToSelect);
            }
            else
            {
                backFragment = new LandingPageFragment();
                menuToSelect = "HOME";
            }

            return backFragment;
        }

        #region Settings
        private static bool IsSettingsFragment(string title)
        {
            // Equals is called on the constant rather than on title, so a null title gives false
            // instead of throwing and falls through to the landing page.
            return SettingsView.ChangePin.Equals(title) ||
                SettingsView.EnterPassword.Equals(title) ||
                SettingsView.ChangePassword.Equals(title) ||
                SettingsView.ManageDevice.Equals(title);
        }

        private static BaseFragment GetBackFragmentForSettings(BaseFragment fragment)
        {
            if (fragment.Title.Equals(SettingsView.ChangePin))
            {
                var changePinFragment = fragment as ChangePinFragment;
                // A ChangePin screen with IsConfirmPin true is the confirm step. Going back opens
                // a new ChangePinFragment, and the copied arguments leave out IsConfirmPin, so it
                // starts again at the first entry step. Without the flag, or with no arguments,
                // back goes to the settings list.
                if (changePinFragment != null && changePinFragment.Arguments != null && changePinFragment.Arguments.GetBoolean("IsConfirmPin"))
                {
                    var previousFragment = new ChangePinFragment();
                    CheckIsFromPinPrompt(fragment, previousFragment);
                    return previousFragment;
                }
                else
                {
                    return new SettingsFragment();
                }
            }
            else if (fragment.Title.Equals(SettingsView.EnterPassword))
            {
                // Leaving the password screen also returns to PIN entry, keeping the prompt origin
                // and the password key.
                var previousFragment = new ChangePinFragment();
                CheckIsFromPinPrompt(fragment, previousFragment);
                return previousFragment;
            }
            else if (fragment.Title.Equals(SettingsView.ChangePassword) || fragment.Title.Equals(SettingsView.ManageDevice))
            {
                return new SettingsFragment();
            }            
            else
            {
                return null;
            }
        }

        private static void CheckIsFromPinPrompt(BaseFragment fragmentFrom, BaseFragment fragmentTo)
        {
            // When the source has no arguments, fragmentTo is left as it is. Otherwise only two
            // values are copied: IsFromPinPrompt, which defaults to false, and passwordKey. For
            // example, source arguments {IsConfirmPin: true, IsFromPinPrompt: true, passwordKey:
            // k} give the target {IsFromPinPrompt: true, passwordKey: k}.
            if (fragmentFrom.Arguments != null)
            {
                var args = new Bundle();
                args.PutBoolean("IsFromPinPrompt", fragmentFrom.Arguments.GetBoolean("IsFromPinPrompt", false));
                args.PutString("passwordKey", fragmentFrom.Arguments.GetString("passwordKey"));

                fragmentTo.Arguments = args;
            }
        }
        #endregion

        #region Leave
        private static bool IsLeaveFragment(string title)
        {
            return LeaveView.NewLeaveRequest.Equals(title) || LeaveView.MyLeaveRequestDetails.Equals(title) || LeaveView.ReporteeLeaveRequestDetails.Equals(title);
        }

        /// <summary>
        /// New requests and the user's own request details go back to My Leave, and reportee
        /// details go back to Approve Leave. Both keep the leave tab that was open.
        /// </summary>
        private static BaseFragment GetBackFragmentForLeave(BaseFragment fragment, out string menuToSelect)
        {
            // fragment to show is MyLeave
            if (fragment.Title.Equals(LeaveView.NewLeaveRequest) || fragment.Title.Equals(LeaveView.MyLeaveRequestDetails))
            {
                menuToSelect = "MY LEAVE";

                var myLeaveFragment = new MyLeaveFragment();
                PutLeaveArguments(myLeaveFragment, fragment.Arguments);

                return myLeaveFragment;
            }

            // fragment to show is ApproveLeave
            if (fragment.Title.Equals(LeaveView.ReporteeLeaveRequestDetails))
            {
                menuToSelect = "APPROVE LEAVE";

                var approveLeaveFragment = new ApproveLeaveFragment();
                PutLeaveArguments(approveLeaveFragment, fragment.Arguments);

                return approveLeaveFragment;
            }

            // fragment to show is Home
            menuToSelect = "HOME";
            return null;
        }                
        #endregion

        #region Timesheet
        private static bool IsTimesheetFragment(string title)
        {
            return TimesheetView.NewTimesheet.Equals(title) || TimesheetView.MyTimesheetDetails.Equals(title);
        }

        /// <summary>
        /// Approve Timesheet is kept out of IsTimesheetFragment so that its back press reaches
        /// ApproveTimeSheetFragment instead of My Timesheet.
        /// </summary>
        private static bool IsApproveTimesheetFragment(string title)
        {
            return TimesheetView.ApproveTimesheetDetails.Equals(title);
        }

        private static BaseFragment GetBackFragmentForTimesheet(BaseFragment fragment, out string menuToSelect)
        {
            // fragment to show is MyTimesheet
            if (fragment.Title.Equals(TimesheetView.NewTimesheet) || fragment.Title.Equals(TimesheetView.MyTimesheetDetails))
            {
                menuToSelect = "MY TIMESHEET";
                
                // The new fragment gets no arguments, so no tab or selection is carried back to My
                // Timesheet.
                var myTimeSheetFragment = new MyTimeSheetFragment();

                return myTimeSheetFragment;
            }

            // fragment to show is Home
            menuToSelect = "HOME";
            return null;
        }                

        private static BaseFragment GetBackFragmentForApproveTimesheet(BaseFragment fragment, out string menuToSelect)
        {
            // fragment to show is ApproveTimesheet
            if (fragment.Title.Equals(TimesheetView.ApproveTimesheetDetails))
            {
                menuToSelect = "APPROVE TIMESHEET";

                var approveTimeSheetFragment = new ApproveTimeSheetFragment();

                return approveTimeSheetFragment;
            }

            // fragment to show is Home
            menuToSelect = "HOME";
            return null;
        }
        #endregion

        #region Common
        private static void PutLeaveArguments(BaseLeaveFragment backFragment, Bundle args)
        {
            // A new Bundle always replaces the target's arguments, so only LeaveDetailsTab
            // survives. For example, args holding LeaveDetailsTab 2 give the target
            // {LeaveDetailsTab: 2}. Null args, or args without that key, give an empty bundle.
            var selectedTab = new Bundle();
            if (args != null && args.ContainsKey("LeaveDetailsTab"))
            {
                selectedTab.PutInt("LeaveDetailsTab", args.GetInt("LeaveDetailsTab"));
            }

            backFragment.Arguments = selectedTab;
        }
        #endregion
    }
}
