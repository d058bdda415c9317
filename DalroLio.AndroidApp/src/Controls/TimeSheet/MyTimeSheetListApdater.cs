/*
 * Lists daily timesheet entries with a checkbox on each row and tracks which entries the user has
 * selected. Every GetView call inflates a fresh row and fills it from the entry at that position.
 * It also wires a click handler that toggles both the checkbox and the entry's membership in the
 * shared selection list, then raises CheckBoxChanged. A row is greyed out and disabled, and its
 * entry flagged CheckHidden, in any of these cases: the employee is salaried and the component is
 * blankable, the pay run status is "Closed" or "Finalised", the entry's CheckTypeTimesheet is set,
 * its Status is "3", or the pay run is locked. Callers read the current selection through
 * GetSelectedDailyTimesheet.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using System;
using System.Collections.Generic;

namespace DalroLio.AndroidApp.Controls.TimeSheet
{
    public class MyTimeSheetListApdater : BaseAdapter
    {
        /// <summary>
        /// The argument is true when the selection is empty after a toggle.
        /// </summary>
        public delegate void UpdateOnCheckBoxChange(bool allUnchecked);

        public event UpdateOnCheckBoxChange CheckBoxChanged;

        private IList<DailyTimesheetInfo> _dailyTimesheets;

        private Context _context;

        private bool _isSalaried;

        private string _statusPayrun;

        private bool _isLockedPayrun;

        /// <summary>
        /// The currently selected entries, held by reference. Membership is decided by
        /// DailyTimesheetInfo's Equals, through List.Contains and Remove.
        /// </summary>
        private IList<DailyTimesheetInfo> _dailyTimesheetByChecked;

        public MyTimeSheetListApdater(Context context, IList<DailyTimesheetInfo> dailyTimesheets, bool isSalaried, string statusPayrun, bool isLockedPayrun)
        {
            _context = context;
            _dailyTimesheets = dailyTimesheets;
            _dailyTimesheetByChecked = new List<DailyTimesheetInfo>();
            _isSalaried = isSalaried;
            _statusPayrun = statusPayrun;
            _isLockedPayrun = isLockedPayrun;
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

        public IList<DailyTimesheetInfo> GetSelectedDailyTimesheet()
        {
            // Returns the adapter's own list rather than a copy. Later clicks change what the
            // caller holds, and changes the caller makes alter which rows show as checked.
            return _dailyTimesheetByChecked;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is always replaced with a new inflation, so no state from a previously
            // drawn row carries over. This is why the Visible settings below need no matching Gone
            // branch, and why a click handler can be attached on every call.
            convertView = LayoutInflater.From(this._context).Inflate(Resource.Layout.mytimesheet_list_layout, parent, false);
            LinearLayout itemContent = convertView.FindViewById<LinearLayout>(Resource.Id.itemContent);
            CheckBox cbSelectTimesheet = convertView.FindViewById<CheckBox>(Resource.Id.cbSelectTimesheet);
            TextView tvPayComponentDataName = convertView.FindViewById<TextView>(Resource.Id.tvPayComponentDataName);
            ImageView imgDailyTimesheetComment = convertView.FindViewById<ImageView>(Resource.Id.imgDailyTimesheetComment);
            TextView tvAmount = convertView.FindViewById<TextView>(Resource.Id.tvAmount);
            TextView tvDayOfWeek = convertView.FindViewById<TextView>(Resource.Id.tvDayOfWeek);
            TextView tvHomeCostbox = convertView.FindViewById<TextView>(Resource.Id.tvHomeCostbox);
            View vSelectOnClick = convertView.FindViewById<View>(Resource.Id.vSelectOnClick);

            vSelectOnClick.Click += (sender, e) =>
            {
                cbSelectTimesheet.Checked = !cbSelectTimesheet.Checked;
                View view = (View)sender;
                // The position comes from the Tag assigned further down, which is already set
                // before any click can happen.
                int Position = (int)view.Tag;
                if (_dailyTimesheetByChecked.Contains(_dailyTimesheets[Position]))
                {
                    _dailyTimesheetByChecked.Remove(_dailyTimesheets[Position]);
                }
                else
                {
                    _dailyTimesheetByChecked.Add(_dailyTimesheets[Position]);
                }
                if (CheckBoxChanged != null)
                {
                    CheckBoxChanged(_dailyTimesheetByChecked.Count == 0);
                }
            };

            DailyTimesheetInfo item = _dailyTimesheets[position];

            // populate data
            tvPayComponentDataName.Text = item.PayComponentData.Name;
            tvDayOfWeek.Text = item.Day.ToString("ddd, dd MMM yyyy");

            if (!string.IsNullOrEmpty(item.Comments))
            {
                imgDailyTimesheetComment.Visibility = ViewStates.Visible;
            }

            if (item.HomeCostBoxId.IsNotNullValue())
            {
                tvHomeCostbox.Visibility = ViewStates.Visible;
                tvHomeCostbox.Text = item.HomeCostBoxDisplayName.ToString();
            }

            // A zero value leaves the amount text at the layout's default. Otherwise "#,##0.####"
            // groups thousands and keeps up to four decimals, so 1234.5 shows as "1,234.5" and 8
            // shows as "8".
            if (item.Value != 0)
            {
                tvAmount.Text = item.Value.ToString("#,##0.####");
            }

            // Restores the checkbox from the selection list, because the row is rebuilt from
            // scratch each time it comes back into view.
            cbSelectTimesheet.Checked = _dailyTimesheetByChecked.Contains(_dailyTimesheets[position]);

            // set tag
            cbSelectTimesheet.Tag = position;
            vSelectOnClick.Tag = position;

            //Hidden check box when pay component is IsTimesheetBlankable

            if ((_isSalaried && item.PayComponentData.IsTimesheetBlankable)
                || _statusPayrun.Equals("Closed") || _statusPayrun.Equals("Finalised")
                || item.CheckTypeTimesheet || item.Status.Equals("3") || _isLockedPayrun)
            {
                // CheckHidden is written on the entry object itself, so it stays set after the row
                // is redrawn.
                item.CheckHidden = true;
                convertView.Enabled = false;
                itemContent.Enabled = false;
                cbSelectTimesheet.Enabled = false;
                vSelectOnClick.Enabled = false;

                tvPayComponentDataName.SetTextColor(Color.LightGray);
                tvAmount.SetTextColor(Color.LightGray);
                tvDayOfWeek.SetTextColor(Color.LightGray);
                tvHomeCostbox.SetTextColor(Color.LightGray);
            }

            return convertView;
        }
    }
}
