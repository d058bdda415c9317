/*
 * Shows pay groups as a single-choice radio list and publishes the chosen position to
 * ApproveTimeSheetFragment.PositionPayGroupSelect. Each GetView call inflates a new row, labels it
 * "Pay Group: " followed by the group name, and checks the radio only on the row at
 * _selectedPosition.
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
    public class PayGroupListAdapter : BaseAdapter
    {
        private IList<PayGroup> _listPayGroup;

        private Context _context;

        /// <summary>
        /// The initial 1 is always overwritten by the constructor argument.
        /// </summary>
        private int _selectedPosition = 1;

        public PayGroupListAdapter(Context context, IList<PayGroup> listPayGroup, int selectedPosition)
        {
            _listPayGroup = listPayGroup;
            _context = context;
            _selectedPosition = selectedPosition;
        }

        /// <summary>
        /// Reports zero rows when IsNotNullValue fails for the list, so a missing list shows as an
        /// empty list.
        /// </summary>
        public override int Count => _listPayGroup.IsNotNullValue() ? _listPayGroup.Count : 0;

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
            convertView = LayoutInflater.From(this._context).Inflate(Resource.Layout.paygroup_list_layout, parent, false);
            TextView tvPayGroup = convertView.FindViewById<TextView>(Resource.Id.tvPayGroup);
            RadioButton rbSelectPayGroup = convertView.FindViewById<RadioButton>(Resource.Id.rbSelectPayGroup);
            PayGroup item = _listPayGroup[position];

            // populate data
            tvPayGroup.Text = string.Format("Pay Group: {0}", item.PayGroupName);

            rbSelectPayGroup.Checked = position == _selectedPosition;

            // set tag
            rbSelectPayGroup.Tag = position;

            rbSelectPayGroup.Click += (sender, e) =>
            {
                _selectedPosition = (int)rbSelectPayGroup.Tag;
                ApproveTimeSheetFragment.PositionPayGroupSelect = _selectedPosition;
                // Redrawing every row unchecks the radio of the previous choice, because each
                // row's Checked state is derived from _selectedPosition.
                NotifyDataSetChanged();
            };

            return convertView;
        }
    }
}
