/*
 * Binds a LeaveDataHelper to a single-group expandable list. The group row shows the header leave
 * type's name in upper case with its balance, and each child row shows one of the remaining leave
 * types. All counts and texts come from the helper, which must be built before the adapter; the
 * group count, the divider height and fixed row heights go to the base constructor.
 */
using Android.App;
using Android.Views;
using Android.Widget;

namespace DalroLio.AndroidApp.Controls.LeaveBalance
{
    public class LeaveExpandableDataAdapter : DalroLioExpandableListAdapter
    {
        private readonly LeaveDataHelper _helper;
        /// <summary>
        /// Heights in dp for the group and child rows, handed to the base constructor.
        /// </summary>
        private const int HeaderHeightDp = 45;
        private const int ChildHeightDp = 40;

        public LeaveExpandableDataAdapter(Activity newContext, LeaveDataHelper helper, int dividerHeight)
            : base(newContext, helper.GetGroupCount(), dividerHeight, HeaderHeightDp, ChildHeightDp)
        {
            _helper = helper;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.my_leave_group_item, null);
            }

            // With no header leave type, GetGroupName gives the generic title and the balance text
            // is empty.
            view.FindViewById<TextView>(Resource.Id.leaveName).Text = _helper.GetGroupName(groupPosition).ToUpper();
            view.FindViewById<TextView>(Resource.Id.leaveBalanceValue).Text = _helper.GetGroupBalanceText(groupPosition);

            // The header row is hidden only when there are no children and no header leave type;
            // otherwise a recycled hidden view is shown again.
            if (GetChildrenCount(groupPosition) == 0 && !_helper.HasHeaderLeaveType())
            {
                view.Visibility = ViewStates.Gone;
            }
            else
            {
                view.Visibility = ViewStates.Visible;
            }

            return view;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.my_leave_child_item, null);
            }

            // The helper returns empty strings for positions past its list instead of throwing.
            view.FindViewById<TextView>(Resource.Id.leaveName).Text = _helper.GetChildName(groupPosition, childPosition);
            view.FindViewById<TextView>(Resource.Id.leaveBalanceValue).Text = _helper.GetChildBalanceText(groupPosition, childPosition);

            return view;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _helper.GetChildrenCount(groupPosition);
        }

        public override int GroupCount => _helper.GetGroupCount();
    }
}
