/*
 * Shows one approver's read-only view of daily timesheet entries. Each row shows the pay component
 * name, the date, the value and, when present, a comment icon and a costing name. The selection
 * checkbox is always hidden. Rows that cannot be acted on are greyed out and disabled, and their
 * model is flagged with CheckHidden.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using Android.Views;

using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;



namespace DalroLio.AndroidApp.Controls.TimeSheet
{
    public class DetailApproveTimesheetListAdapter : BaseAdapter
    {
        IList<DailyTimesheetInfo> _dailyTimesheets;
        Context _context;
        bool _isSalaried;
        bool _isLockedPayrun;
        string _payrunStatus;

        public DetailApproveTimesheetListAdapter(Context context, IList<DailyTimesheetInfo> dailyTimesheets, bool isSalaried,string payrunStatus, bool isLocked)
        {
            _context = context;
            _dailyTimesheets = dailyTimesheets;
            _isSalaried = isSalaried;
            _payrunStatus = payrunStatus;
            _isLockedPayrun = isLocked;
        }

        public override int Count => _dailyTimesheets.Count;

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A fresh view is inflated on every call, so nothing greyed out earlier carries over
            // to another row.
            convertView = LayoutInflater.From(_context).Inflate(Resource.Layout.timesheet_list_detail_fragment, parent, false);
            var grvTimesheetDetail = convertView.FindViewById<LinearLayout>(Resource.Id.grvTimesheetDetail);
            var cb_select_leave_timesheet = convertView.FindViewById<CheckBox>(Resource.Id.cb_select_leave_timesheet);
            cb_select_leave_timesheet.Visibility = ViewStates.Gone;
            var txt_namepay = convertView.FindViewById<TextView>(Resource.Id.txt_namepay);
            var imgComment = convertView.FindViewById<ImageView>(Resource.Id.img_view_comment);
            var txtTimesheetValue = convertView.FindViewById<TextView>(Resource.Id.txtTimesheetValue);
            var txtTimesheetHomeCostBoxId = convertView.FindViewById<TextView>(Resource.Id.txtTimesheetHomeCostBoxId);
            var txtTimesheetDate = convertView.FindViewById<TextView>(Resource.Id.txtTimesheetDate);
            var model = _dailyTimesheets[position];

            txt_namepay.Text = model.PayComponentData.Name.ToString();
            txtTimesheetDate.Text = model.Day.ToString("ddd, dd MMM yyyy");

            CheckAndShowData(model, imgComment, txtTimesheetHomeCostBoxId, txtTimesheetValue);

            // A row is locked when a salaried employee's pay component is blankable, or the payrun
            // is Closed or Finalised or locked, or the entry is a check-type timesheet, or its
            // status is "3". _payrunStatus must be non-null for these Equals calls.
            if ((_isSalaried && model.PayComponentData.IsTimesheetBlankable) ||
                (_payrunStatus.Equals("Closed") || _payrunStatus.Equals("Finalised") || model.CheckTypeTimesheet || model.Status.Equals("3") || _isLockedPayrun))
            {
                // Sets the flag on the shared model; nothing here sets it back to false.
                model.CheckHidden = true;
                convertView.Enabled = false;
                grvTimesheetDetail.Enabled = false;
                txt_namepay.SetTextColor(Color.LightGray);
                txtTimesheetValue.SetTextColor(Color.LightGray);
                txtTimesheetDate.SetTextColor(Color.LightGray);
                txtTimesheetHomeCostBoxId.SetTextColor(Color.LightGray);
            }

            return convertView;
        }

        /// <summary>
        /// Only switches views on; when a field is empty or zero, the view keeps its layout
        /// default.
        /// </summary>
        void CheckAndShowData(DailyTimesheetInfo dailyTimesheet, ImageView imgComment, TextView txtTimesheetHomeCostBoxId, TextView txtTimesheetValue)
        {
            if (!string.IsNullOrEmpty(dailyTimesheet.Comments))
            {
                imgComment.Visibility = ViewStates.Visible;
            }

            if (Extensions.IsNotNullValue(dailyTimesheet.HomeCostBoxId))
            {
                txtTimesheetHomeCostBoxId.Visibility = ViewStates.Visible;
                // Visibility depends on HomeCostBoxId, but the text shown is CostingName.
                txtTimesheetHomeCostBoxId.Text = dailyTimesheet.CostingName.ToString();
            }

            if (dailyTimesheet.Value != decimal.Zero)
            {
                // Thousands separators and at most four decimals: 1234.5 shows "1,234.5" and 8
                // shows "8".
                txtTimesheetValue.Text = dailyTimesheet.Value.ToString("#,##0.####");
            }
        }
    } 
}
