/*
 * Shows pay runs as a single-choice radio list in which entries without an Id serve as section
 * headings. A heading row uses its own layout to show the entry's Status in upper case and has no
 * radio, so it cannot be selected. Other rows show "PE", the period end date in "d MMM yyyy" form
 * and the pay run Id, plus a lock icon when Locked is set. Choosing a row stores its position in a
 * static field on ApproveTimeSheetFragment when _typeSelect is "PayRunApprove", or on
 * MyTimeSheetFragment for any other value, and then redraws the list.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Fragments;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using System.Collections.Generic;

namespace DalroLio.AndroidApp.Controls.TimeSheet
{
    public class PayRunListAdapter : BaseAdapter
    {
        private IList<OnlinePayRunInfo> _listPayRun;

        private Context _context;

        private string _typeSelect;

        /// <summary>
        /// Overwritten by the constructor argument. Heading rows take up positions too, since they
        /// share the same index range as the pay run rows.
        /// </summary>
        private int _selectedPosition = 1;

        public PayRunListAdapter(Context context, IList<OnlinePayRunInfo> listPayRun, int selectedPosition, string typeSelect)
        {
            _listPayRun = listPayRun;
            _context = context;
            _selectedPosition = selectedPosition;
            _typeSelect = typeSelect;
        }

        public override int Count => _listPayRun.IsNotNullValue() ? _listPayRun.Count : 0;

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
            OnlinePayRunInfo item = _listPayRun[position];

            if (item.Id == null)
            {
                convertView = LayoutInflater.From(this._context).Inflate(Resource.Layout.status_text_layout, parent, false);

                TextView tvStatusText = convertView.FindViewById<TextView>(Resource.Id.tvStatusText);

                tvStatusText.Text = item.Status.ToUpper();
            }
            else
            {
                // Pay run rows reuse the pay group row layout, which also holds the lock icon.
                convertView = LayoutInflater.From(this._context).Inflate(Resource.Layout.paygroup_list_layout, parent, false);

                ImageView imgLocked = convertView.FindViewById<ImageView>(Resource.Id.imgLocked);
                TextView tvPayGroup = convertView.FindViewById<TextView>(Resource.Id.tvPayGroup);
                RadioButton rbSelectPayGroup = convertView.FindViewById<RadioButton>(Resource.Id.rbSelectPayGroup);

                // populate data
                tvPayGroup.Text = string.Format("PE {0}, Pay Run {1}", item.PeriodEndDate.ToString("d MMM yyyy"), item.Id);

                if (item.Locked)
                {
                    // A fresh row is inflated on every call, so when Locked is false the icon
                    // keeps its layout default.
                    imgLocked.Visibility = ViewStates.Visible;
                }

                rbSelectPayGroup.Checked = position == _selectedPosition;

                // set tag
                rbSelectPayGroup.Tag = position;

                rbSelectPayGroup.Click += (sender, e) =>
                {
                    _selectedPosition = (int)rbSelectPayGroup.Tag;
                    if (_typeSelect.Equals("PayRunApprove"))
                    {
                        ApproveTimeSheetFragment.PositionPayRunSelect = _selectedPosition;
                    }
                    else
                    {
                        MyTimeSheetFragment.PositionPayRunSelect = _selectedPosition;
                    }

                    // Redraws the list so that only the row at the new _selectedPosition remains
                    // checked.
                    NotifyDataSetChanged();
                };
            }

            return convertView;
        }
    }
}
