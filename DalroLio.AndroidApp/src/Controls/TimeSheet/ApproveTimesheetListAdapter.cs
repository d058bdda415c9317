/*
 * Lists timesheets awaiting approval. Each row shows the employee's name, the last word of the
 * cost box, a colour strip for the status, and the PGCP and leave cells joined as text. Tapping a
 * row toggles its checkbox and adds the Row to, or removes it from, _approveTimesheetChecked. It
 * then raises CheckBoxChanged with that list. Because every bind restores the checkbox from the
 * list, selections survive scrolling. GetSelectedApproveTimesheet returns the same live list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using DalroLio.AndroidApp.Helper;
using AndroidX.Core.Content;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;


namespace DalroLio.AndroidApp.Controls.TimeSheet
{
    public class ApproveTimesheetListAdapter : BaseAdapter
    {
        IList<Row> _approveTimesheets;
        Context _context;
        /// <summary>
        /// Membership is tested with Contains and Remove, so selection depends on Row's equality.
        /// </summary>
        IList<Row> _approveTimesheetChecked;

        public ApproveTimesheetListAdapter(Context context, IList<Row> approveTimesheets)
        {
            _context = context;
            _approveTimesheets = approveTimesheets;
            _approveTimesheetChecked = new List<Row>();
        }

        public override int Count => _approveTimesheets.Count;

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public IList<Row> GetSelectedApproveTimesheet()
        {
            return _approveTimesheetChecked;
        }

        public delegate void UpdateOnCheckBoxChange(IList<Row> approveTimesheetChecked);
        /// <summary>
        /// Handlers receive the live selection list, not a copy.
        /// </summary>
        public event UpdateOnCheckBoxChange CheckBoxChanged;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Always inflates a new view and ignores convertView, so each click handler below
            // belongs to one fresh view and handlers never stack.
            convertView = LayoutInflater.From(_context).Inflate(Resource.Layout.timesheets_approve_list_detail_fragment, parent, false);
            var cbApproveTimesheet = convertView.FindViewById<CheckBox>(Resource.Id.cb_ApproveTimesheet);
            var colorApproveTimesheet = convertView.FindViewById<View>(Resource.Id.colorApproveTimesheet);
            var txtTotalLeaveTimesheet = convertView.FindViewById<TextView>(Resource.Id.txtTotalLeaveTimesheet);
            var txtNameEmployee = convertView.FindViewById<TextView>(Resource.Id.txtNameEmployee);
            var txtCostBox = convertView.FindViewById<TextView>(Resource.Id.txtCostBox);
            var rowLayout = convertView.FindViewById<View>(Resource.Id.rowLayout);
            rowLayout.Click += (sender, e) => {
                cbApproveTimesheet.Checked = !cbApproveTimesheet.Checked;
                var view = (View)sender;
                // The row's position is read from the Tag set at the end of this bind.
                var position = (int)view.Tag;
                if (_approveTimesheetChecked.Contains(_approveTimesheets[position]))
                {
                    _approveTimesheetChecked.Remove(_approveTimesheets[position]);
                }
                else
                {
                    _approveTimesheetChecked.Add(_approveTimesheets[position]);
                }
                CheckBoxChanged?.Invoke(_approveTimesheetChecked);
            };

            var model = _approveTimesheets[position];
            txtNameEmployee.Text = model.Name.Trim();
            if (!string.IsNullOrEmpty(model.CostBox))
            {
                txtCostBox.Visibility = ViewStates.Visible;
                // Keeps only the text after the last space: "North 1234" shows "1234". With no
                // space, LastIndexOf gives -1 and the whole string shows. An empty cost box leaves
                // the view at its layout default.
                txtCostBox.Text = model.CostBox.Substring(model.CostBox.LastIndexOf(" ") + 1);
            }

            ChangeColorByStatus(colorApproveTimesheet, model.Status);

            IList<Leavecell> listTotalLeavecell = new List<Leavecell>();
            // PGCP cells are listed first, then leave cells, in their original order.
            TotalLeavecell(listTotalLeavecell, model.PgcpInfo.PGCPCells);
            TotalLeavecell(listTotalLeavecell, model.LeaveInfo.LeaveCells);

            txtTotalLeaveTimesheet.Text = FormatListTimesheetDisplay(listTotalLeavecell);

            // Restores the tick from the selection list, since the view is new on every call.
            cbApproveTimesheet.Checked = _approveTimesheetChecked.Contains(_approveTimesheets[position]);
            cbApproveTimesheet.Tag = position;
            rowLayout.Tag = position;

            return convertView;
        }

        /// <summary>
        /// "7.5 Hours" becomes "7.5"; values without " Hours" are returned unchanged.
        /// </summary>
        string FormatTimesheetValue(string valueTimesheet)
        {
            if (valueTimesheet.Contains(" Hours"))
            {
                return valueTimesheet.Replace(" Hours", "");
            }
            else
            {
                return valueTimesheet;
            }
        }

        /// <summary>
        /// Writes each cell as "Name value" with a line break between entries and none after the
        /// last. The last entry is found by comparing against the final element.
        /// </summary>
        string FormatListTimesheetDisplay(IList<Leavecell> listLeavecell)
        {
            StringBuilder stringBuilder = new StringBuilder("");
            if (Extensions.IsNotNullValue(listLeavecell) || listLeavecell.Count > 0)
            {
                foreach (var item in listLeavecell)
                {
                    stringBuilder.Append(item.Header.Name);
                    stringBuilder.Append(" ");
                    stringBuilder.Append(FormatTimesheetValue(item.Data));
                    if (item != listLeavecell[listLeavecell.Count - 1])
                    {
                        stringBuilder.AppendLine();
                    }
                }
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Statuses other than the three listed leave the strip's background as the layout sets it.
        /// </summary>
        void ChangeColorByStatus(View colorApproveTimesheet, int status)
        {
            if (status == AndroidConstants.NotSubmittedStatus)
            {
                colorApproveTimesheet.SetBackgroundColor(new Color(ContextCompat.GetColor(_context, Resource.Color.timesheet_approved_yellow)));
            }
            else if (status == AndroidConstants.PendingApprovalStatus)
            {
                colorApproveTimesheet.SetBackgroundColor(new Color(ContextCompat.GetColor(_context, Resource.Color.dark_green)));
            }
            else if(status == AndroidConstants.ApprovedStatus)
            {
                colorApproveTimesheet.SetBackgroundColor(new Color(ContextCompat.GetColor(_context, Resource.Color.SmartHoursGold)));
            }
        }

        /// <summary>
        /// Appends the cells of a non-null, non-empty list to the running total list; other lists
        /// add nothing.
        /// </summary>
        void TotalLeavecell(IList<Leavecell> listTotalLeavecell, IList<Leavecell> listLeavecell)
        {
            if (Extensions.IsNotNullValue(listLeavecell) && listLeavecell.Count > 0)
            {
                foreach (var item in listLeavecell)
                {
                    listTotalLeavecell.Add(item);
                }
            }
        }
    }
}
