/*
 * A dialog with two tabs, each holding a date picker, for choosing a start and an end date.
 * NewInstance creates it with the initial dates and the listener. OnCreateView inflates the
 * layout, seeds both pickers and builds the tabs, and OnStart sizes the window to its content. The
 * button dismisses the dialog and reports both dates. The listener is held only in a field, so an
 * instance made through the parameterless constructor reports nothing and starts from default
 * dates.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace DalroLio.AndroidApp.Fragments.Dialogs
{
    public class DateRangePickerDialogFragment : DialogFragment, View.IOnClickListener
    {
        private IOnDateRangeSelectedListener _onDateRangeSelectedListener;
        private TabHost _tabHost;
        private DatePicker _startDatePicker;
        private DatePicker _endDatePicker;
        private Button _btnSetDateRange;
        private DateTime _startDate;
        private DateTime _endDate;

        /// <summary>
        /// Used when the framework recreates the fragment; the dates keep their default values.
        /// </summary>
        public DateRangePickerDialogFragment()
        {
        }

        public DateRangePickerDialogFragment(DateTime start, DateTime end)
        {
            _startDate = start;
            _endDate = end;                                           
        }

        public static DateRangePickerDialogFragment NewInstance(IOnDateRangeSelectedListener callback, DateTime start, DateTime end)
        {
            var dateRange = new DateRangePickerDialogFragment(start, end);
            dateRange.SetOnDateRangeSelectedListener(callback);
            return dateRange;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.DateRangePicker, container, false);
            // A window feature has to be requested before the dialog's content is set, and
            // OnCreateView runs before that happens.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            _tabHost = view.FindViewById<TabHost>(Resource.Id.date_range_tab_host);        
            _btnSetDateRange = view.FindViewById<Button>(Resource.Id.button_set_date_range);
            _startDatePicker = view.FindViewById<DatePicker>(Resource.Id.start_date_range_picker);
            _endDatePicker = view.FindViewById<DatePicker>(Resource.Id.end_date_range_picker);

            _btnSetDateRange.SetOnClickListener(this);

            // DatePicker months are zero-based.
            _startDatePicker.UpdateDate(_startDate.Year, _startDate.Month - 1, _startDate.Day);
            _endDatePicker.UpdateDate(_endDate.Year, _endDate.Month - 1, _endDate.Day);
            
            // A TabHost found by id needs Setup before any tab is added.
            _tabHost.Setup();

            var specStart = _tabHost.NewTabSpec("start");
            // Each tab shows a picker that already exists in the layout, so only one picker is
            // visible at a time.
            specStart.SetContent(Resource.Id.start_date_range_picker);
            specStart.SetIndicator("Start");

            var specEnd = _tabHost.NewTabSpec("end");
            specEnd.SetContent(Resource.Id.end_date_range_picker);
            specEnd.SetIndicator("End");

            _tabHost.AddTab(specStart); 
            _tabHost.AddTab(specEnd);

            return (view);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (Dialog == null)
                return;

            // Without this the dialog keeps the default dialog width rather than fitting its
            // content.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent);
        }        

        public void SetOnDateRangeSelectedListener(IOnDateRangeSelectedListener callback)
        {
            _onDateRangeSelectedListener = callback;
        }

        public void OnClick(View v)
        {
            Dismiss();
            // The months passed on come from DatePicker.Month, which is zero-based, so March
            // arrives as 2.
            _onDateRangeSelectedListener?.OnDateRangeSelected(_startDatePicker.DayOfMonth, _startDatePicker.Month, _startDatePicker.Year,
                      _endDatePicker.DayOfMonth, _endDatePicker.Month, _endDatePicker.Year);
        }
    }
}
