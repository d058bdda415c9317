/*
 * Shows a flat list of leave type summaries, one row per summary with its name and balance text. A
 * null list counts as empty: Count returns 0 and the indexer returns null, so GetView then leaves
 * the row's text untouched. Rows are recycled through convertView, and the simple item layout is
 * inflated only when no view is passed in.
 */
using System.Collections.Generic;
using Object = Java.Lang.Object;
using Android.Views;
using Android.Widget;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;

namespace DalroLio.AndroidApp.Controls.LeaveBalance
{
    public class LeaveDataListAdapter : BaseAdapter<LeaveTypeSummary>
    {
        private readonly IList<LeaveTypeSummary> _leaveSummary;
        private readonly BaseActivity _activity;

        public LeaveDataListAdapter(IList<LeaveTypeSummary> leaveSummary, BaseActivity activity)
        {
            _leaveSummary = leaveSummary;
            _activity = activity;
        }

        public override int Count
        {
            get
            {
                if (_leaveSummary == null)
                {
                    return 0;
                }

                return _leaveSummary.Count;
            }
        }

        public override LeaveTypeSummary this[int position]
        {
            get
            {
                if (_leaveSummary == null)
                {
                    return null;
                }
                
                return _leaveSummary[position];
            }
        }

        /// <summary>
        /// The position doubles as the item id, so ids follow list order rather than the summary.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Passing attachToRoot false lets the parent supply layout params while the list view
            // adds the row itself.
            var view = convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.leave_balance_simple_item, parent, false);

            var title = view.FindViewById<TextView>(Resource.Id.leaveBalanceName);
            var value = view.FindViewById<TextView>(Resource.Id.leaveBalanceValue);

            if (this[position] != null)
            {
                title.Text = this[position].Name;
                value.Text = this[position].GetBalanceDisplayText(false);
            }

            return view;
        }
    }
}
