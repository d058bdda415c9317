/*
 * Shows the leave balance dialog over a fragment, with the serialised summary in the dialog's
 * arguments under "SummaryInfo".
 */
using Android.OS;
using AndroidX.Fragment.App;
using DalroLio.AndroidApp.Fragments.Dialogs;

namespace DalroLio.AndroidApp.Helper
{
    public static class LeaveBalanceHelper
    {
        /// <summary>
        /// Shows the leave balances.
        /// </summary>
        /// <param name="fragment">The fragment.</param>
        /// <param name="serialisedSummaryInfo">The serialised summary information.</param>
        public static void ShowLeaveBalances(global::AndroidX.Fragment.App.Fragment fragment, string serialisedSummaryInfo)
        {
            DialogFragment dialog = new LeaveBalanceDialogFragment();
            var bundle = new Bundle();
            bundle.PutString("SummaryInfo", serialisedSummaryInfo);
            dialog.Arguments = bundle;
            // The dialog is added to the fragment's child manager with the tag
            // "LeaveBalanceDialog", so it belongs to that fragment. Commit schedules the
            // transaction rather than running it at once.
            var transaction = fragment.ChildFragmentManager.BeginTransaction();
            transaction.Add(dialog, "LeaveBalanceDialog");
            transaction.Commit();
        }
    }
}
