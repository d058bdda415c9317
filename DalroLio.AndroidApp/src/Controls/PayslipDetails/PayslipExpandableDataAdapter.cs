/*
 * Binds a PayComponentDataHelper to an expandable list. Each group row shows a category name in
 * upper case with that category's total, and each child row shows one payslip line's name, amount
 * and optional summary. The group count and the fixed header and child heights in dp are given to
 * the base adapter once, at construction; row content is read from the helper every time a view is
 * requested. Rows are recycled through convertView, and a holder object stored in the view's Tag
 * means the child views are looked up only once per inflated row. Money values use the "C"
 * currency format with the NumberFormatInfo returned by FormatHelper.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalroLio.Core.BusinessLayer.Helper;

namespace DalroLio.AndroidApp.Controls.PayslipDetails
{
    public class PayslipExpandableDataAdapter : DalroLioExpandableListAdapter
    {
        private readonly PayComponentDataHelper _helper;

        /// <summary>
        /// Height in dp passed to the base class for group header rows.
        /// </summary>
        private const int HeaderHeightDp = 45;

        /// <summary>
        /// Height in dp passed to the base class for child rows.
        /// </summary>
        private const int ChildHeightDp = 40;

        private readonly System.Globalization.NumberFormatInfo _moneyFormat;

        /// <summary>
        /// The group count is read from the helper before the constructor body runs, so the helper
        /// must already be fully built when the adapter is created.
        /// </summary>
        public PayslipExpandableDataAdapter(Activity newContext, PayComponentDataHelper helper, int dividerHeight) : base(newContext, helper.GetGroupCount(), dividerHeight, HeaderHeightDp, ChildHeightDp)
        {
            _helper = helper;
            _moneyFormat = FormatHelper.GetMoneyFormat();
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            GroupViewHolder holder;

            View view = convertView;
            // A null convertView means there is no recycled row, so a new one is inflated and its
            // holder created. Otherwise the holder saved in Tag is reused.
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.payslip_header_item, null);
                holder = new GroupViewHolder();
                holder.GroupIndicator = view.FindViewById<ImageView>(Resource.Id.group_indicator);
                holder.GroupName = view.FindViewById<TextView>(Resource.Id.group_name);
                holder.GroupData = view.FindViewById<TextView>(Resource.Id.data_value);

                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as GroupViewHolder;
            }

            view.FindViewById<TextView>(Resource.Id.group_name).Text = _helper.GetGroupText(groupPosition).ToUpper();
            view.FindViewById<TextView>(Resource.Id.data_value).Text = _helper.GetGroupTotal(groupPosition).ToString("C", _moneyFormat);
            if (isExpanded)
            {
                // Below Android 6.0 (API 23, M) the indicator gets the selector background plus
                // the plain arrow; from M onward only the white arrow image is set. The image is
                // set on every call because a recycled header may have last been drawn in the
                // other expanded state.
                if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                {
                    holder.GroupIndicator.SetBackgroundResource(Resource.Drawable.list_header_selector);
                    holder.GroupIndicator.SetImageResource(Resource.Drawable.arrow_up);
                }
                else
                {
                    holder.GroupIndicator.SetImageResource(Resource.Drawable.arrow_up_white);
                }

            }
            else
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                {
                    holder.GroupIndicator.SetBackgroundResource(Resource.Drawable.list_header_selector);
                    holder.GroupIndicator.SetImageResource(Resource.Drawable.arrow_down);
                }
                else
                {
                    holder.GroupIndicator.SetImageResource(Resource.Drawable.arrow_down_white);
                }
            }

            return view;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            Core.BusinessLayer.Model.Payslip.PayslipLine payComponentData = _helper.GetChild(groupPosition, childPosition);

            ChildViewHolder holder;

            View view = convertView;
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.payslip_child_item, null);
                holder = new ChildViewHolder();
                holder.DataName = view.FindViewById<TextView>(Resource.Id.data_name);
                holder.DataValue = view.FindViewById<TextView>(Resource.Id.data_value);
                holder.Summary = view.FindViewById<TextView>(Resource.Id.summary);

                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as ChildViewHolder;
            }

            holder.DataName.Text = payComponentData.ComponentName;
            holder.DataValue.Text = payComponentData.ComponentAmount.ToString("C", _moneyFormat);
            // Visibility is set in both branches because a recycled row may still carry the state
            // of a different line. Gone also removes the space the summary would take up, not just
            // its text.
            if (string.IsNullOrEmpty(payComponentData.Summary))
            {
                holder.Summary.Visibility = ViewStates.Gone;
            }
            else
            {
                holder.Summary.Visibility = ViewStates.Visible;
                holder.Summary.Text = payComponentData.Summary;
            }

            return view;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _helper.GetChildrenCount(groupPosition);
        }

        public override int GroupCount
        {
            get
            {
                return _helper.GetGroupCount();
            }
        }

        /// <summary>
        /// The holders derive from Java.Lang.Object because View.Tag accepts only Java objects.
        /// </summary>
        private class ChildViewHolder : Java.Lang.Object
        {
            public TextView DataName;
            public TextView DataValue;
            public TextView Summary;
        }

        private class GroupViewHolder : Java.Lang.Object
        {
            public ImageView GroupIndicator;
            public TextView GroupName;
            public TextView GroupData;
        }
    }
}
