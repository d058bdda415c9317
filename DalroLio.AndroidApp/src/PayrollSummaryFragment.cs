/*
 * Shows a payroll summary for a date range: total earnings, a list of deductions and an optional
 * warning banner. When the view is created the range defaults to the last three months up to now,
 * the range is written into a tappable text, a progress dialog is shown and the summary is
 * requested. Tapping the range opens a date range picker seeded with the current range. The chosen
 * dates replace _startDate and _endDate, and the same request runs again into the same success
 * callback.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Fragments;
using DalroLio.AndroidApp.Fragments.Dialogs;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.Core.ServiceAccessLayer.API;
using static Android.Views.View;

namespace DalroLio.AndroidApp
{
    public class PayrollSummaryFragment : BaseFragment, IOnClickListener, IOnDateRangeSelectedListener
    {
        private View _rootView;
        private TextView _tvFromToDate;
        private TextView _tvWarning;
        private LinearLayout _lnWarning;

        private DateTime _startDate;
        private DateTime _endDate;

        public PayrollSummaryFragment() {
            Title = "Payroll Summary";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _rootView = inflater.Inflate(Resource.Layout.payroll_summary, null);
            _tvFromToDate = _rootView.FindViewById<TextView>(Resource.Id.tvDateRange);

            _lnWarning = _rootView.FindViewById<LinearLayout>(Resource.Id.lnWarning);
            _tvWarning = _rootView.FindViewById<TextView>(Resource.Id.tvWarning);

            // AddMonths keeps the day of month where it can and otherwise clamps it. On 31 May the
            // start is the last day of February, and the time of day from Now is kept on both
            // dates.
            _startDate = DateTime.Now.AddMonths(-3);
            _endDate = DateTime.Now;

            _tvFromToDate.Text = string.Format("From {0} to {1}", _startDate.ToString("d MMM yyyy"), _endDate.ToString("d MMM yyyy"));

            // The dialog is hidden in GetPayrollSummarySuccess, once the data has been shown.
            ShowProgressDialog("Loading data...");
            PayrollSummary.GetPayrollSummary(_startDate, _endDate, GetPayrollSummarySuccess, HandleException);
            _tvFromToDate.SetOnClickListener(this);

            return _rootView;
        }

        /// <summary>
        /// Runs for both the first load and every reload after a range change, so it rebuilds the
        /// total, the list adapter and the warning banner each time from the latest result.
        /// </summary>
        private void GetPayrollSummarySuccess(PayrollSummaryInfo payrollSummaryInfo)
        {
            HideProgressDialog();

            _rootView.FindViewById<TextView>(Resource.Id.tvTimesEarnedValue).Text = payrollSummaryInfo.DisplayTotalEarningsString();

            ListView listview = _rootView.FindViewById<ListView>(Resource.Id.lvPayrollSummary);

            listview.Adapter = new PayrollDeductionItemAdapter(Activity, payrollSummaryInfo.Deductions);

            ShowWarningDialog(payrollSummaryInfo.Warning);
        }

        private void OnDateTextClick()
        {
            // Passing this fragment as the listener routes the picked range back to
            // OnDateRangeSelected. The current dates become the picker's starting selection.
            var dialog = DateRangePickerDialogFragment.NewInstance(this, _startDate, _endDate);
            dialog.Show(Activity.SupportFragmentManager, null);
        }

        private void ShowWarningDialog(string warning)
        {
            // A null or empty warning hides the whole banner. Any other text shows it with that
            // text.
            if (string.IsNullOrEmpty(warning))
            {
                _lnWarning.Visibility = ViewStates.Gone;
            }
            else
            {
                _lnWarning.Visibility = ViewStates.Visible;
                _tvWarning.Text = warning;
            }
        }

        #region Events

        public void OnClick(View v)
        {
            // Only taps on the date range text are handled here. Other views are ignored.
            if (v.Id == Resource.Id.tvDateRange)
                OnDateTextClick();
        }

        public void OnDateRangeSelected(int startDay, int startMonth, int startYear, int endDay, int endMonth, int endYear)
        {
            OnDateSelected(startDay, startMonth, startYear, endDay, endMonth, endYear);
        }

        /// <summary>
        /// Called from OnDateRangeSelected with the picker's raw day, month and year values.
        /// </summary>
        protected virtual void OnDateSelected(int startDay, int startMonth, int startYear, int endDay, int endMonth, int endYear)
        {
            ShowProgressDialog("Loading data...");
            // The month comes in zero-based, so 1 is added: startMonth 0 with startDay 5 in 2024
            // gives 5 January 2024. An impossible date makes the DateTime constructor throw before
            // any request is sent.
            _startDate = new DateTime(startYear, startMonth + 1, startDay);
            _endDate = new DateTime(endYear, endMonth + 1, endDay);
            _tvFromToDate.Text = string.Format("From {0} to {1}", _startDate.ToString("d MMM yyyy"), _endDate.ToString("d MMM yyyy"));

            PayrollSummary.GetPayrollSummary(_startDate, _endDate, GetPayrollSummarySuccess, HandleException);

        }

        #endregion
    }
}
