/*
 * Shows the pay-day summary: a wheel of the pay period's days, the next pay date, and buttons that
 * lead to the last payslip and to payroll setup. The summary comes in as a JSON string, taken from
 * the fragment arguments or, when there are none, from saved instance state, and is turned into a
 * SummaryInfo object. The same string is handed on when the leave-balances menu item is tapped. A
 * toolbar with that menu item is set up only when the arguments or saved state ask for it.
 */
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Helper;
using DalroLio.AndroidApp.CustomControls;
using DalroLio.Core.BusinessLayer.Model.Summary;
using Newtonsoft.Json;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;

namespace DalroLio.AndroidApp.Fragments
{
    public class SummaryFragment : BaseFragment, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener
    {
        private View _paydayView;
        private WheelView _wheelView;

        private SummaryInfo _summaryInfo;

        /// <summary>
        /// Kept alongside _summaryInfo because LeaveBalanceHelper is given the JSON text, not the
        /// object.
        /// </summary>
        private string _serialisedSummaryInfo;

        /// <summary>
        /// Stays false unless the key is present and set to true.
        /// </summary>
        private bool _showLeaveBalancesButton;

        public SummaryFragment()
        {
            Title = "PAY";
        }  

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _paydayView = inflater.Inflate(Resource.Layout.fragment_summaary, null);
			// Arguments win: when any are set, saved state is not read at all, whichever keys
			// either one holds.
			if (Arguments != null)
			{
				if (Arguments.ContainsKey("SummaryInfo"))
				{
					_serialisedSummaryInfo = Arguments.GetString("SummaryInfo");
                    _summaryInfo = JsonConvert.DeserializeObject<SummaryInfo>(_serialisedSummaryInfo);
				}

				if (Arguments.ContainsKey("ShowLeaveBalancesOnPayDayScreen"))
				{
					_showLeaveBalancesButton = Arguments.GetBoolean("ShowLeaveBalancesOnPayDayScreen");
				}
			}
			else if (savedInstanceState != null)
			{
				if (savedInstanceState.ContainsKey("SummaryInfo"))
				{
					_serialisedSummaryInfo = savedInstanceState.GetString("SummaryInfo");
                    _summaryInfo = JsonConvert.DeserializeObject<SummaryInfo>(_serialisedSummaryInfo);
				}

				if (savedInstanceState.ContainsKey("ShowLeaveBalancesOnPayDayScreen"))
				{
					_showLeaveBalancesButton = savedInstanceState.GetBoolean("ShowLeaveBalancesOnPayDayScreen");
				}
			}

			if (_showLeaveBalancesButton)
			{
				SetupMenuForToolbar(Resource.Menu.summary_menu);
			}

            CreateSummaryView(_summaryInfo);

            return _paydayView;
        }

		/// <summary>
		/// Only the summary is written, under the same key that OnCreateView reads back; it is
		/// serialised again from _summaryInfo.
		/// </summary>
		public override void OnSaveInstanceState(Android.OS.Bundle outState)
		{
			base.OnSaveInstanceState(outState);

            if(_summaryInfo != null)
            {
                outState.PutString("SummaryInfo", JsonConvert.SerializeObject(_summaryInfo));
            }
		}

        /// <summary>
        /// With no summary, the inflated layout is shown without the wheel, the dates or any button
        /// handlers.
        /// </summary>
        private void CreateSummaryView(SummaryInfo summaryInfo)
        {
            if (summaryInfo == null)
			{
				return;
			}
		
            _wheelView = _paydayView.FindViewById<WheelView>(Resource.Id.wheelView);

            var nextPayDateInfo = summaryInfo.NextPayDateInfo;

            // The wheel gets the frequency text, the total days in the period and the days
            // remaining, all taken from the next pay date info.
            _wheelView.SetDays(nextPayDateInfo.GetPayFrequencyDisplay(), nextPayDateInfo.GetDaysInPeriod(), nextPayDateInfo.GetDaysRemaining());

            var nextPayDateTextView = _paydayView.FindViewById<TextView>(Resource.Id.nextPayDate);
            nextPayDateTextView.Text = nextPayDateInfo.NextDCDate.ToString("dd MMMMM yyyy");


            // The message is replaced only when zero days remain; otherwise the layout's own text
            // stays.
            if (nextPayDateInfo.GetDaysRemaining() == 0)
            {
                var nextPayDateMessageTextView = _paydayView.FindViewById<TextView>(Resource.Id.nextPayDateMessage);
                nextPayDateMessageTextView.Text = "TODAY IS YOUR";
            }

            var viewLastPayslipButton = _paydayView.FindViewById<Button>(Resource.Id.viewLastPayslipButton);
            // These handlers are added once per CreateSummaryView call, and each call works on a
            // newly inflated view.
            viewLastPayslipButton.Click += (sender, e) =>
            {
				BaseActivity.SendGAEvent(new GAEvent{Category = GAEventCategory.Payslip,
                                                     Action = GAEventAction.View,
                                                     Label = viewLastPayslipButton.Text});
                GoToViewLastPayslip();
			};

            var payrollSetupButton = _paydayView.FindViewById<Button>(Resource.Id.viewPayrollSetupButton);
            payrollSetupButton.Click += (sender, e) =>
            {
                GoToViewPayrollSetup();
            };

            _wheelView.StartAnimation();
        }

        private void GoToViewPayrollSetup()
        {
			// Navigation happens only when the host is a HomeActivity; under any other host the
			// tap does nothing.
			var homeActivity = Activity as HomeActivity;
			if (homeActivity!=null)
			{
				homeActivity.ShowPayrollSetupFragment(null);
			}

        }

        private void GoToViewLastPayslip()
        {
			var homeActivity = Activity as HomeActivity;
			if (homeActivity!=null)
			{
				homeActivity.ShowPayslipFragment(null);
         	}
        }

		/// <summary>
		/// Inflates the same menu resource that the toolbar setup uses.
		/// </summary>
		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate(Resource.Menu.summary_menu, menu);
		}

		/// <summary>
		/// Ignores resId unless the flag is set. When it is set, this fragment also becomes the
		/// toolbar's item-click listener, which sends taps to OnMenuItemClick.
		/// </summary>
		protected override void SetupMenuForToolbar(int? resId)
		{
			if (_showLeaveBalancesButton)
			{
				base.SetupMenuForToolbar(resId);
				this.DalroLioSupportActionBar.SetOnMenuItemClickListener(this);
			}
		}

		/// <summary>
		/// A leave-balance tap logs an analytics event using the item title, then opens balances
		/// with the serialised summary, which is null when no summary was supplied. Other items go
		/// to OnOptionsItemSelected.
		/// </summary>
		public bool OnMenuItemClick(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.leaveBalanceMenu:
					{
						this.BaseActivity.SendGAEvent(new GAEvent
                        {
                            Action = GAEventAction.View,
							Category = GAEventCategory.Balances,
				            Label = item.TitleFormatted.ToString()
						});
                        LeaveBalanceHelper.ShowLeaveBalances(this, _serialisedSummaryInfo);
						return true;
					}
				default:
					return this.OnOptionsItemSelected(item);
			}
		}
    }
}
