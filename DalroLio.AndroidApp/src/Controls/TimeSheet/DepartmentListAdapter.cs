/*
 * Lets the user pick one department from a list that can be narrowed by a search query. The
 * adapter starts with the shown list and the full list as the same object. SuggestionsFilter
 * searches the full list on Android's filter worker thread, and PublishResults swaps in the
 * matches and refreshes the view. Picking a row records its Id in SelectedDepartmentId and in a
 * static field on TimeSheetDetailFragment, raises RadioButtonChanged, and redraws every row so
 * only the matching Id stays checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Helper;
using DalroLio.AndroidApp.Fragments;
using DalroLio.Core.BusinessLayer;
using Extensions = DalroLio.Core.BusinessLayer.Extensions;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using Android.Views.InputMethods;


namespace DalroLio.AndroidApp.Controls.TimeSheet
{
    /// <summary>
    /// Department picker with a text filter. It searches _listOriginalDepartment and shows the
    /// matches from _listDepartmentShow.
    /// </summary>
    public class DepartmentListAdapter : BaseAdapter, IFilterable
    {
        Context _context;
        IList<ChildrenModel> _listDepartmentShow;
        IList<ChildrenModel> _listOriginalDepartment;
        /// <summary>
        /// This holds a department Id, not a list position.
        /// </summary>
        public int SelectedDepartmentId { get; set; }

        public DepartmentListAdapter(Context context, IList<ChildrenModel> listDepartment)
        {
            _listDepartmentShow = listDepartment;
            // Both fields start as the same list instance. Filtering later replaces only
            // _listDepartmentShow, so _listOriginalDepartment still holds every department for the
            // next search.
            _listOriginalDepartment = listDepartment;
            _context = context;
            Filter = new SuggestionsFilter(this);
        }

        public delegate void UpdateOnRadioButtonChange(bool allUnchecked);
        /// <summary>
        /// This event is raised with true on every pick, and no path here passes false.
        /// </summary>
        public event UpdateOnRadioButtonChange RadioButtonChanged;

        public override int Count
        {
            get
            {
                // A list rejected by Extensions.IsNotNullValue counts as empty, so the view shows
                // no rows.
                if (!Extensions.IsNotNullValue(_listDepartmentShow))
                {
                    return 0;
                }
                else
                {
                    return _listDepartmentShow.Count;
                }
            }
        }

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
            // A fresh row is inflated on each call, so the Click handler below is attached once
            // per view and captures this row's model.
            convertView = LayoutInflater.From(_context).Inflate(Resource.Layout.timesheet_department_list_dropdown, parent, false);
            var txtDepartmentName = convertView.FindViewById<TextView>(Resource.Id.txtDepartmentName);
            var txtDepartmentCode = convertView.FindViewById<TextView>(Resource.Id.txtDepartmentCode);
            var rbSelectDepartment = convertView.FindViewById<RadioButton>(Resource.Id.rbSelectDepartment);
           
            var model = _listDepartmentShow[position];
            txtDepartmentName.Text = model.DisplayName;
            txtDepartmentCode.Text = model.Name;
            // A row's button is checked when its model Id equals SelectedDepartmentId, so only one
            // department appears selected at a time.
            rbSelectDepartment.Checked = model.Id == SelectedDepartmentId;
            // The Id is boxed into Tag here and unboxed back to an int on click.
            rbSelectDepartment.Tag = model.Id;

            rbSelectDepartment.Click += (sender, e) =>
            {
                var imm = (InputMethodManager)_context.GetSystemService(Context.InputMethodService);
                // Hides the keyboard left open by the search box when a department is picked.
                imm.HideSoftInputFromWindow(convertView.WindowToken, HideSoftInputFlags.None);
               
                SelectedDepartmentId = (int)rbSelectDepartment.Tag;
                // Stores the chosen department in a static field on the fragment, so the choice is
                // shared across instances.
                TimeSheetDetailFragment.IdDepartmentSelect = model.Id;
                    
               
                RadioButtonChanged?.Invoke(true);
                // Redraws all rows so the previously checked button is cleared, because each row's
                // check state comes only from SelectedDepartmentId.
                NotifyDataSetChanged();
            };

            return convertView;
        }

        public Filter Filter { get; }

        public class SuggestionsFilter : Filter
        {
            DepartmentListAdapter _departmentAdapter;
            public SuggestionsFilter(DepartmentListAdapter adapter)
            {
                _departmentAdapter = adapter;
            }
            /// <summary>
            /// Matching is a case-insensitive substring test on DisplayName, with the search text
            /// trimmed. An empty query restores the full list.
            /// </summary>
            protected override Filter.FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                FilterResults results = new FilterResults();
                try
                {
                    // A non-empty query is filtered, and an empty one takes the else branch. For
                    // example, " Sales " becomes "sales" and matches the DisplayNames "Regional
                    // Sales" and "SALES North".
                    if (!string.IsNullOrEmpty(constraint.ToString()) || constraint.Length() > 0)
                    {
                        var searchFor = constraint.ToString();
                        var listSearch = _departmentAdapter._listOriginalDepartment.Where(i => i.DisplayName.ToLower().Contains(searchFor.Trim().ToLower()));

                        if (Extensions.IsNotNullValue(listSearch))
                        {
                            // The matches travel in the results; PublishResults shows them on the
                            // UI thread.
                            results.Values = new JavaObjectWrapper(listSearch.ToList());
                            // Count is the number of matches, taken from a second pass over the
                            // query.
                            results.Count = listSearch.ToList().Count;
                        }
                        constraint.Dispose();
                    }
                    else
                    {
                        // Count is left at its default here. PublishResults still restores the
                        // full list because it checks only Values.
                        results.Values = new JavaObjectWrapper(_departmentAdapter._listOriginalDepartment);
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged and the results built so far are returned, so the shown
                    // list may stay as it was.
                    Console.WriteLine("Error: " + ex.Message);
                }

                return results;
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                try
                {
                    // The shown list is replaced only when Values holds a wrapper. Otherwise the
                    // current list stays and is just redrawn.
                    if (results.Values is JavaObjectWrapper shown)
                        _departmentAdapter._listDepartmentShow = (IList<ChildrenModel>)shown.Object;
                    _departmentAdapter.NotifyDataSetChanged();
                    if (!string.IsNullOrEmpty(constraint.ToString()) || constraint.Length() > 0)
                    {
                        constraint.Dispose();
                    }
                    if (Extensions.IsNotNullValue(results) || results.Count > 0)
                    {
                        results.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                }
            }
        }
    }
}
