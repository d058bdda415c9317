/*
 * Builds a dialog that lists leave balances. OnCreateDialog reads a SummaryInfo JSON string from
 * Arguments and inflates the LeaveBalances layout. When the summary is present,
 * SetupLeaveBalancesList gives its LeaveSummaries to a LeaveDataListAdapter.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using DalroLio.AndroidApp.Controls.LeaveBalance;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using DalroLio.Core.BusinessLayer.Model.Summary;
using Newtonsoft.Json;
using System.Collections.Generic;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace DalroLio.AndroidApp.Fragments.Dialogs
{
    /// <summary>
    /// Lists leave balances from SummaryInfo, passed as JSON in Arguments; without it the list is
    /// empty.
    /// </summary>
    public class LeaveBalanceDialogFragment : DialogFragment
    {
        private ListView _leaveBalancesListView;

        public const string FragmentTag = "LeaveBalanceDialog";

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            SummaryInfo summaryInfo = null;
            // Arguments are kept when the fragment is recreated, so a recreated dialog parses the
            // same JSON again and rebuilds the same list.
            if (Arguments != null && Arguments.ContainsKey("SummaryInfo"))
            {
                summaryInfo = JsonConvert.DeserializeObject<SummaryInfo>(Arguments.GetString("SummaryInfo"));
            }

            // The parent is null because the layout is attached to the dialog later, through
            // SetView.
            var view = Activity.LayoutInflater.Inflate(Resource.Layout.LeaveBalances, null);

            // This must be set before SetupLeaveBalancesList runs, because that method writes the
            // adapter onto this field.
            _leaveBalancesListView = view.FindViewById<ListView>(Resource.Id.leaveBalancesListView);

            if(summaryInfo != null)
                SetupLeaveBalancesList(summaryInfo.LeaveSummaries);

            var builder = new AlertDialog.Builder(Activity);
            builder.SetView(view);
            builder.SetTitle("Leave Balances");

            return builder.Create();
        }

        private void SetupLeaveBalancesList(IList<LeaveTypeSummary> leaveBalances)
        {
            // The hosting activity must be a BaseActivity, or this cast throws.
            _leaveBalancesListView.Adapter = new LeaveDataListAdapter(leaveBalances, ((BaseActivity)Activity));
        }
    }
}
