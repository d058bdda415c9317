/*
 * Shows the user's annual leave balance: the number, its unit, an optional alternative-unit
 * figure, an "As at" date and a gauge. It also gives shortcuts to start an annual or sick leave
 * request, to open pending leave, and to open the leave balances screen. OnCreateView reads the
 * balance data from the fragment arguments as JSON strings, or from saved state when there are no
 * arguments, and OnSaveInstanceState writes it back under the same keys. Update rebuilds the
 * toolbar menu and animates the gauge, and it relies on OnCreateView having already run. Each
 * click sends an analytics event and navigates through HomeActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.DrawerLayout.Widget;
using DalroLio.AndroidApp.Controls.LeaveRequest;
using DalroLio.AndroidApp.CustomControls;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Constants;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.Core.ServiceAccessLayer;
using Newtonsoft.Json;
using LeaveBalanceHelper = DalroLio.AndroidApp.Helper.LeaveBalanceHelper;
using ConstantDalroLio = DalroLio.Core.BusinessLayer.Constants.DalroLioConstants;

namespace DalroLio.AndroidApp.Fragments
{
    /// <summary>
    /// Implements the toolbar menu-click interface so that SetupMenuForToolbar can register this
    /// fragment as the toolbar's listener.
    /// </summary>
    public class LeaveSummaryFragment : BaseFragment, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener
    {

        private TextView _leaveBalanceValue;
        private TextView _leaveBalanceUnit;
        private TextView _leavePPE;
        private TextView _leaveBalanceInAlternativeUnit;
        private TextView _needABreakView;
        private TextView _sickTodayView;
        private TextView _viewDetailsView;
        private Button _viewLeaveBalancesButton;

        private GaugeView _gaugeView;

        /// <summary>
        /// These three fields are filled in OnCreateView and persisted by OnSaveInstanceState.
        /// _summaryInfo is kept as the raw string and passed through unchanged to the leave
        /// balances screen.
        /// </summary>
        private AnnualLeaveInfo _annualLeaveInfo;
        private string _summaryInfo;
        private IList<LeaveTypeSummary> _availableLeaveTypes;

        /// <summary>
        /// Put in front of the effective date, giving text such as "As at " followed by a two-digit
        /// day, the full month name and a four-digit year.
        /// </summary>
        private const string EffectiveDatePrefix = "As at ";
        public LeaveSummaryFragment()
        {
            Title = "LEAVE";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with attachToRoot false, so the fragment framework attaches the returned
            // view itself.
            var leaveSummaryView = inflater.Inflate(Resource.Layout.LeaveSummaryFrag, container, false);
            HasOptionsMenu = true;

            _gaugeView = leaveSummaryView.FindViewById<GaugeView>(Resource.Id.Balance);

            _leaveBalanceValue = leaveSummaryView.FindViewById<TextView>(Resource.Id.LeaveBalanceValue);
            _leaveBalanceUnit = leaveSummaryView.FindViewById<TextView>(Resource.Id.LeaveBalanceUnits);
            _leaveBalanceInAlternativeUnit = leaveSummaryView.FindViewById<TextView>(Resource.Id.LeaveBalanceInAlternateUnit);
            _leavePPE = leaveSummaryView.FindViewById<TextView>(Resource.Id.LeavePPE);
            _needABreakView = leaveSummaryView.FindViewById<TextView>(Resource.Id.needABreakView);
            _sickTodayView = leaveSummaryView.FindViewById<TextView>(Resource.Id.sickTodayView);
            _viewDetailsView = leaveSummaryView.FindViewById<TextView>(Resource.Id.viewDetailsView);
            _viewLeaveBalancesButton = leaveSummaryView.FindViewById<Button>(Resource.Id.viewLeaveBalancesButton);

            // Runs before the data is loaded because it depends only on the hosting activity, not
            // on the leave data.
            ShowButtons(leaveSummaryView);

            // Arguments take priority. Saved state is read only when Arguments is null, and a key
            // missing from the chosen source leaves its field null.
            if (Arguments != null)
            {
                if(Arguments.ContainsKey(DalroLioArgument.AnnualLeaveInfo))                
                    _annualLeaveInfo = JsonConvert.DeserializeObject<AnnualLeaveInfo>(Arguments.GetString(DalroLioArgument.AnnualLeaveInfo));
                

                if(Arguments.ContainsKey(DalroLioArgument.SummaryInfo))                
                   _summaryInfo = Arguments.GetString(DalroLioArgument.SummaryInfo);

                if (Arguments.ContainsKey(DalroLioArgument.AvailableLeaveTypes))
                    _availableLeaveTypes = JsonConvert.DeserializeObject<IList <LeaveTypeSummary>>(Arguments.GetString(DalroLioArgument.AvailableLeaveTypes));
            }
            else if(savedInstanceState != null)
            {
                if(savedInstanceState.ContainsKey(DalroLioArgument.AnnualLeaveInfo))
                    _annualLeaveInfo = JsonConvert.DeserializeObject<AnnualLeaveInfo>(savedInstanceState.GetString(DalroLioArgument.AnnualLeaveInfo));

                if(savedInstanceState.ContainsKey(DalroLioArgument.SummaryInfo))
                    _summaryInfo = savedInstanceState.GetString(DalroLioArgument.SummaryInfo);

                if (savedInstanceState.ContainsKey(DalroLioArgument.AvailableLeaveTypes))
                    _availableLeaveTypes = JsonConvert.DeserializeObject<IList<LeaveTypeSummary>>(savedInstanceState.GetString(DalroLioArgument.AvailableLeaveTypes));

            }

            // Requires AnnualLeaveInfo to come from one of the two sources, because
            // _annualLeaveInfo is used here without a null check. With the "0.##" format, 7.5
            // shows as "7.5", 10 as "10" and 3.456 as "3.46".
            _leaveBalanceValue.Text = _annualLeaveInfo.Balance.ToString("0.##");
            _leaveBalanceUnit.Text = _annualLeaveInfo.Unit.ToUpper();

            var unitsInAlternativeUnit = string.Empty;

            // The alternative figure appears only when the unit is exactly "Weeks", the
            // alternative balance is non-zero and the alternative unit is non-empty. For example,
            // 75 and "Hours" give " (75 HOURS)"; otherwise the text is left empty.
            if (_annualLeaveInfo.Unit.Equals("Weeks") && _annualLeaveInfo.BalanceInAlternativeUnit != 0 && !_annualLeaveInfo.AlternativeUnit.Equals(string.Empty))
            {
                unitsInAlternativeUnit = $" ({_annualLeaveInfo.BalanceInAlternativeUnit.ToString("0.##")} {_annualLeaveInfo.AlternativeUnit.ToUpper()})";
            } 

            _leaveBalanceInAlternativeUnit.Text = unitsInAlternativeUnit;
            _leavePPE.Text = string.Format(EffectiveDatePrefix + _annualLeaveInfo.EffectiveDate.ToString("dd MMMM yyyy"));

            // Must run after the fields are loaded, because SetupListeners inspects
            // _availableLeaveTypes to decide which click handler each shortcut gets.
            SetupListeners();
            return leaveSummaryView;
        }

        /// <summary>
        /// Writes only the fields that are not null, under the same keys OnCreateView reads, so a
        /// missing field simply stays unset after the fragment is recreated.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            if (_annualLeaveInfo != null)
                outState.PutString(DalroLioArgument.AnnualLeaveInfo, JsonConvert.SerializeObject(_annualLeaveInfo));

            if (_summaryInfo != null)
                outState.PutString(DalroLioArgument.SummaryInfo, _summaryInfo);

            if (_availableLeaveTypes != null)
                outState.PutString(DalroLioArgument.AvailableLeaveTypes, JsonConvert.SerializeObject(_availableLeaveTypes));

        }

        /// <summary>
        /// Does nothing unless the host is a HomeActivity. UserHasLeave picks which of the two
        /// button groups becomes visible, and the other group keeps its layout default.
        /// </summary>
        private void ShowButtons(View leaveSummaryView)
        {
            if (!(Activity is HomeActivity activity))
                return;

            var buttonViewId = activity.UserHasLeave ? Resource.Id.LeaveButtons : Resource.Id.ButtonsForNoLeaveUsers;
            var button = leaveSummaryView.FindViewById<LinearLayout>(buttonViewId);
            button.Visibility = ViewStates.Visible;
        }

        private void SetupListeners()
        {
            // Both shortcuts stay clickable either way: when the leave type is available the click
            // goes to OnViewClick, and when it is not, the click shows the unavailable dialog
            // instead.
            if (_availableLeaveTypes.HasAnnualLeave())
            {
                _needABreakView.Click += OnViewClick; 
            }
            else
            {
                _needABreakView.Click += OnDisabledLeaveTypeButtonClick; 
            }
            // The sick shortcut is enabled when any available leave type has an id in
            // SickLeaveTypeIds.
            if (_availableLeaveTypes.Any(x => ConstantDalroLio.SickLeaveTypeIds.Contains(x.LeaveTypeId)))
            {
                _sickTodayView.Click += OnViewClick; 
            }
            else
            {
                _sickTodayView.Click += OnDisabledLeaveTypeButtonClick; 
            }

            // The details link and the balances button are wired up unconditionally.
            _viewDetailsView.Click += OnViewClick;
            _viewLeaveBalancesButton.Click += OnLeaveBalanceButtonClick;
        }

        /// <summary>
        /// Chooses the action from the tapped view's id. The analytics event defaults to
        /// Select/Balances with the tapped text as its label, and it is sent after navigation has
        /// been triggered.
        /// </summary>
        private void OnViewClick(object sender, EventArgs e)
        {
            if (!(sender is View view))
                return;

            var gaEvent = new GAEvent
            {
                Action = GAEventAction.Select,
                Category = GAEventCategory.Balances,
            };


            switch (view.Id)
            {
                case Resource.Id.needABreakView:
                    gaEvent.Label = _needABreakView.Text;
                    CreateNewAnnualLeave();
                    break;
                case Resource.Id.viewDetailsView:
                    // The details link is tracked as a list action under the My Leave category.
                    // The two leave shortcuts keep the Select/Balances defaults.
                    gaEvent.Action =  GAEventAction.List;
                    gaEvent.Category = GAEventCategory.MyLeave;
                    gaEvent.Label = _viewDetailsView.Text;
                    NavigateToLeaveDetails();
                    break;
                case Resource.Id.sickTodayView:
                    gaEvent.Label = _sickTodayView.Text;
                    CreateNewSickLeave();
                    break;
            }

            this.BaseActivity.SendGAEvent(gaEvent);
        }

        /// <summary>
        /// Both disabled shortcuts show the same message, so the switch only confirms that the
        /// sender is one of them.
        /// </summary>
        private void OnDisabledLeaveTypeButtonClick(object sender, EventArgs e)
        {
            if (!(sender is View view))
                return;

            switch (view.Id)
            {
                case Resource.Id.needABreakView:
                    ShowLeaveTypeUnavailableDialog();
                    break;

                case Resource.Id.sickTodayView:
                    ShowLeaveTypeUnavailableDialog();
                    break;
            }
        }

        private void ShowLeaveTypeUnavailableDialog()
        {
            BaseActivity.ShowAlertDialog("This leave type is unavailable. Please contact your payroll administrator for assistance.");
        }

        private void CreateNewSickLeave()
        {
            // Only the LeaveTypeId is copied into a new summary. If no sick leave type is found,
            // the request is created with a null leave type.
            var sickLeave = _availableLeaveTypes.GetSickLeave();
            var leaveTypes = sickLeave != null ? new LeaveTypeSummary() { LeaveTypeId = sickLeave.LeaveTypeId } : null;
            NavigateToNewLeaveRequest(DalroLioLeaveRequest.NewLeaveRequest(leaveTypes));
        }

        private void CreateNewAnnualLeave()
        {
            // Annual leave is found by the exact name "Annual Leave". If nothing matches, null is
            // passed and the new request has no preselected type.
            var annualLeave = _availableLeaveTypes.FirstOrDefault(leave => leave.Name == "Annual Leave");
            var leaveTypes = annualLeave != null ? new LeaveTypeSummary() {LeaveTypeId = annualLeave.LeaveTypeId} : null;
            NavigateToNewLeaveRequest(DalroLioLeaveRequest.NewLeaveRequest(leaveTypes));
        }

        private void NavigateToNewLeaveRequest(DalroLioLeaveRequest leaveRequest)
        {
            // Navigation only happens inside HomeActivity; under any other host the tap does
            // nothing beyond the analytics event.
            if (!(Activity is HomeActivity activity))
                return;

            activity.ShowLeaveRequestFragment(leaveRequest, true, true);
        }

        private void NavigateToLeaveDetails()
        {
            if (!(Activity is HomeActivity activity))
                return;

            // The details link always opens My Leave on the Pending status.
            activity.ShowMyLeaveFragment(LeaveStatus.Pending);
        }

        /// <summary>
        /// A null value is ignored. Otherwise the gauge is given the data first and then moves its
        /// pointer, so the pointer moves to the new balance.
        /// </summary>
        private void UpdateAnnualLeaveView(AnnualLeaveInfo annualLeaveInfo)
        {
            if (annualLeaveInfo == null)
                return;

            _gaugeView.UpdateData(annualLeaveInfo);
            _gaugeView.MoveGaugePointer(true);

        }

        /// <summary>
        /// Routes through the toolbar item's handler so the button and the menu item share the same
        /// analytics and navigation. It depends on Update having set up menu_leave_summary, because
        /// otherwise FindItem has no item to return.
        /// </summary>
        private void OnLeaveBalanceButtonClick(object sender, EventArgs e)
        {
            var leaveBalanceMenuItem = DalroLioSupportActionBar.Menu.FindItem(Resource.Id.leaveBalanceItem);
            OnMenuItemClick(leaveBalanceMenuItem);
        }

        /// <summary>
        /// Forces a garbage collection and waits for finalizers, then rebuilds the toolbar menu and
        /// refreshes the gauge. Any exception is passed to HandleException with "Bad Data", and
        /// false is returned; otherwise the result is true.
        /// </summary>
        public override bool Update()
        {
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                SetupMenuForToolbar(Resource.Menu.menu_leave_summary);
                UpdateAnnualLeaveView(_annualLeaveInfo);
            }
            catch (Exception exception)
            {
                HandleException(exception, "Bad Data");
                return false;
            }
            return true;

        }

        protected override void SetupMenuForToolbar(int? resId)
        {
            base.SetupMenuForToolbar(resId);

            // Registered after the base call sets up the menu, so item clicks reach
            // OnMenuItemClick below.
            DalroLioSupportActionBar.SetOnMenuItemClickListener(this);
        }

        /// <summary>
        /// The leave balance item logs a List/Payslip event labelled with the item's title and then
        /// opens the balances screen with the stored summary string. Any other item falls through
        /// to the base options handling.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            var itemId = item.ItemId;
            if (itemId == Resource.Id.leaveBalanceItem)
            {
                this.BaseActivity.SendGAEvent(new GAEvent
                {
                    Action = GAEventAction.List,
                    Category = GAEventCategory.Payslip,
                    Label = item.TitleFormatted.ToString()
                });
                LeaveBalanceHelper.ShowLeaveBalances(this, _summaryInfo);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

    }
}
