/*
 * Supplies the drop-down suggestions for a text field from a list of strings, narrowing it to the
 * entries that contain the typed text. The nested filter searches the adapter's full list and
 * wraps the matching strings in its results. On publish it swaps those matches into the adapter's
 * match list, which Count, GetItem and GetView then read. Until the first filter publishes, the
 * match list is the same list object that was passed to the constructor, so every entry shows.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using static DalroLio.Core.BusinessLayer.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    public class AutoReporteeAdapter : ArrayAdapter
    {
        private LayoutInflater _inflater;
        private Filter _filter;

        /// <summary>
        /// Full, unfiltered source list; every filter pass searches this list, never the current
        /// matches, so deleting typed text brings entries back.
        /// </summary>
        private List<string> _allEmployeeReportee;
        /// <summary>
        /// Entries currently offered; PublishResults replaces this reference as a whole rather than
        /// editing it.
        /// </summary>
        private List<string> _matchEmployeeReportee;

        public AutoReporteeAdapter(Activity context, int txtViewResourceId, List<string> listEmployeeReportee)
                                   : base(context, txtViewResourceId, listEmployeeReportee)
        {
            _inflater = context.LayoutInflater;
            _filter = new SuggestionsFilter(this);

            _allEmployeeReportee = listEmployeeReportee;
            _matchEmployeeReportee = listEmployeeReportee;
        }

        public override int Count
        {
            get
            {
                return _matchEmployeeReportee.Count;
            }
        }

        public override Filter Filter
        {
            get
            {
                return _filter;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return _matchEmployeeReportee[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            // Reuses a recycled row when Android passes one; otherwise it inflates the platform's
            // one-line drop-down row.
            if (view.IsNullValue())
                view = _inflater.Inflate(Android.Resource.Layout.SimpleDropDownItem1Line, null);

            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = GetItem(position).ToString();
            // Padding is in pixels: 20 on the left and right, 30 on the top and bottom.
            view.SetPadding(20, 30, 20, 30);

            return view;
        }

        private class SuggestionsFilter : Filter
        {
            private AutoReporteeAdapter _customeAdapter;

            public SuggestionsFilter(AutoReporteeAdapter adapter)
            {
                _customeAdapter = adapter;
            }

            protected override Filter.FilterResults PerformFiltering(ICharSequence constraint)
            {
                FilterResults filterResults = new FilterResults();
                // With a null constraint the results carry no values, so PublishResults keeps the
                // previous matches and only refreshes.
                if (constraint.IsNotNullValue())
                {
                    var searchFor = constraint.ToString();

                    // Case-insensitive substring match on the trimmed constraint: " an" matches
                    // both "Dana" and "Anne". A constraint of only spaces trims to empty, which
                    // every string contains, so every entry matches.
                    var autoReporteeFilter = _customeAdapter._allEmployeeReportee.
                        Where(i => i.ToLower().Contains(searchFor.Trim().ToLower()));

                    // The matches travel in the results; PublishResults hands them to the
                    // adapter on the UI thread, where Count and GetItem read them.
                    filterResults.Values = new Helper.JavaObjectWrapper(autoReporteeFilter.ToList());
                    filterResults.Count = autoReporteeFilter.ToList().Count;
                }

                return filterResults;
            }

            /// <summary>
            /// Stores the matches found during filtering and refreshes the list.
            /// </summary>
            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                if (results.Values is Helper.JavaObjectWrapper matches)
                    _customeAdapter._matchEmployeeReportee = (List<string>)matches.Object;
                _customeAdapter.NotifyDataSetChanged();
            }
        }
    }
}
