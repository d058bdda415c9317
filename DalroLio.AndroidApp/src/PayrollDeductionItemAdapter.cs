/*
 * Binds a list of DeductionInfo items to rows of the PayrollDetailItem layout, each showing a pie
 * chart of the deduction's percentage, its name and its formatted amount. Row views are recycled:
 * when a row is first inflated, its child views are looked up once and kept in a holder stored in
 * the view's Tag. Later reuse reads the holder back from there. Item ids are simply the positions.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DalroLio.AndroidApp.CustomControls;
using DalroLio.Core.BusinessLayer.Model.Summary;
using System.Collections.Generic;

namespace DalroLio.AndroidApp
{
    public class PayrollDeductionItemAdapter : BaseAdapter
    {
        private IList<DeductionInfo> _deductions;
        private Context _context;

        public PayrollDeductionItemAdapter(Context context, IList<DeductionInfo> list)
        {
            _context = context;
            _deductions = list;
        }

        public override int Count => _deductions.Count;

        public override Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DeductionViewHolder holder;

            if (convertView == null)
            {
                // Inflated with no parent, so the list view attaches the row itself.
                convertView = LayoutInflater.From(_context).Inflate(Resource.Layout.PayrollDetailItem, null);

                holder = new DeductionViewHolder
                {
                    PieChart = convertView.FindViewById<SimplePieChart>(Resource.Id.SimplePieChart),
                    TvName = convertView.FindViewById<TextView>(Resource.Id.TvDeductionName),
                    TvAmount = convertView.FindViewById<TextView>(Resource.Id.TvDeductionAmount),
                };

                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as DeductionViewHolder;
            }

            var deduction = _deductions[position];

            holder.PieChart.SetData(deduction.Percentage);
            holder.TvName.Text = deduction.Name;
            holder.TvAmount.Text = deduction.DisplayAmountString();

            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag can only hold Java objects.
        /// </summary>
        private class DeductionViewHolder : Object
        {
            public SimplePieChart PieChart;
            public TextView TvName;
            public TextView TvPercentage;
            public TextView TvAmount;
        }
    }
}
