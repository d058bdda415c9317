/*
 * Shows an employee's daily timesheet rows for one pay run and lets them pick a pay run, open or
 * add a row, submit the period or withdraw selected rows. When the user has new-timesheet access,
 * loading is a chain of callbacks: user info, then the employee's pay runs, then the daily values,
 * then the timesheet config JSON, and finally the list adapter and status view. Without that
 * access, only the legacy layout is shown, with a link chosen by the default country. The fields
 * hold the selected pay run's id, status and lock, the loaded rows and the inactive pay and
 * costing names, and these are shared across all of those steps. Menu enabling uses
 * `_actionBarMenu`, which `SetupMenuForToolbar` assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Controls.TimeSheet;
using DalroLio.Core.BusinessLayer;
using static DalroLio.Core.BusinessLayer.Extensions;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using DalroLio.Core.ServiceAccessLayer.API;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AndroidX.Core.Content;

using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;



namespace DalroLio.AndroidApp.Fragments
{
    public class MyTimeSheetFragment : BaseFragment, Toolbar.IOnMenuItemClickListener
    {
        /// <summary>
        /// Index into `_onlinePayRunsOrderedByStatus` of the pay run chosen in the selection
        /// dialog. The OK handler reads it, and it is static, so every instance of this fragment
        /// shares it. Index 0 always holds a status header row, so the OK handler treats 0 as no
        /// selection.
        /// </summary>
        public static int PositionPayRunSelect { get; set; }

        private LinearLayout _layoutOldTimesheet;
        private LinearLayout _layoutMainTimesheet;
        private TextView _linkDalroLio;
        private Button _btnSubmitAllTimeSheet;
        private Button _btnWithdrawTimeSheet;
        private TextView _txtSelectPayRun;
        private TextView _txtMessageSubmit;
        private TextView _timeEntriesMessageText;
        /// <summary>
        /// Pay runs offered for selection. When an unlocked "In Progress" run exists, these are the
        /// server's list minus its "Pending" runs.
        /// </summary>
        private IList<OnlinePayRunInfo> _onlinePayRuns = new List<OnlinePayRunInfo>();
        /// <summary>
        /// Grouped copy of `_onlinePayRuns` built for the dialog. Each group starts with a header
        /// entry that has only `Status` set, followed by that status's runs with the latest period
        /// end first.
        /// </summary>
        private IList<OnlinePayRunInfo> _onlinePayRunsOrderedByStatus = new List<OnlinePayRunInfo>();
        private ListView _listViewMyTimeSheet;
        private MyTimeSheetListApdater _adapterTimesheet;
        private LinearLayout _txtTimesheetBlank;
        private LinearLayout _viewMessageSubmit;
        private LinearLayout _timeEntriesMessageLayout;
        private string _employeeCode;
        private string _employeeId;
        private string _payrunId;
        /// <summary>
        /// Raw config JSON for the selected pay run. Pay components and cost box names are read
        /// from it.
        /// </summary>
        private string _jsonTimesheetInfo;
        private string _statusPayrun;
        private bool _isSalaried;
        private bool _isLockedPayrun;
        private IMenu _actionBarMenu;
        /// <summary>
        /// Rows shown in the list: the nonzero daily values plus one row per leave entry, sorted by
        /// day and then pay component name. The adapter receives this same list, so list positions
        /// index into it.
        /// </summary>
        private IList<DailyTimesheetInfo> _listDailyTimesheet;
        /// <summary>
        /// Daily values with no `Id`. Item clicks and the detail screen use this list, and a row's
        /// index in it is the position passed on.
        /// </summary>
        private IList<DailyTimesheetInfo> _listWorkPattern = new List<DailyTimesheetInfo>();
        private DailyTimesheet _dailyTimesheetData;
        /// <summary>
        /// Names of pay components whose ids are not found in the config JSON. A non-empty set
        /// triggers a warning and disables submit.
        /// </summary>
        private HashSet<string> _inactivePayComponents;
        /// <summary>
        /// Costing leaf names from rows flagged `InactiveCosting`. They are shown only when no pay
        /// component warning applies.
        /// </summary>
        private HashSet<string> _inactiveCostBoxes;
        /// <summary>
        /// Set by `UpdateViewByStatus` from the saved rows. `UpdateButtonVisibility` reads it later
        /// when checkboxes change.
        /// </summary>
        private bool _allSubmitted;
        private bool _allApproved;
        /// <summary>
        /// True when any loaded row has a time entry. It hides the submit button and shows the time
        /// entries message.
        /// </summary>
        private bool _hasTimeEntries;

        private Color _dalroLioPrimary;
        private Color _blueMessageSubmit;
        private Color _greenMessageSubmit;
        private Color _greenViewSubmit;
        private Color _orangeMessageSubmit;
        private Color _orangeViewSubmit;

        /// <summary>
        /// The title of timesheet appear on AppBar.
        /// </summary>
        public MyTimeSheetFragment()
        {
            this.Title = "MY TIMESHEET";
        }
        public override void OnResume()
        {
            base.OnResume();

            // Without new-timesheet access the toolbar menu is left unset, so `_actionBarMenu`
            // stays null.
            if (DalroLioApplication.DalroLioAccessInfo.HasAccessToNewTimesheets)
            {
                SetupMenuForToolbar(Resource.Menu.main);

                // The add item starts enabled here. ShowNewButton narrows it once the selected pay
                // run's status and lock are known, and again on resume when they already are.
                if (_statusPayrun != null)
                    ShowNewButton(_statusPayrun, _isLockedPayrun);
                else
                    _actionBarMenu.FindItem(Resource.Id.menu_add).SetEnabled(true);
            }
        }

        /// <summary>
        /// Inflates the add menu only for users with new-timesheet access, the same check that
        /// `OnResume` and `SetupMenuForToolbar` apply.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (DalroLioApplication.DalroLioAccessInfo.HasAccessToNewTimesheets)
            {
                inflater.Inflate(Resource.Menu.main, menu);
            }
        }

        /// <summary>
        /// Besides the base setup, stores the toolbar menu so later code can enable or disable the
        /// add item. It also routes item clicks to `OnMenuItemClick`.
        /// </summary>
        protected override void SetupMenuForToolbar(int? resId)
        {
            base.SetupMenuForToolbar(resId);

            if (DalroLioApplication.DalroLioAccessInfo.HasAccessToNewTimesheets)
            {
                _actionBarMenu = DalroLioSupportActionBar.Menu;
                DalroLioSupportActionBar.SetOnMenuItemClickListener(this);
            }
        }

        /// <summary>
        /// The add item opens a blank detail screen through `CreatNewTimeSheet`. Every other item
        /// is passed to the base options handling.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            int itemId = item.ItemId;
            if (itemId == Resource.Id.menu_add)
            {
                CreatNewTimeSheet();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Initiate view for Xml file
        /// </summary>
        /// <param name="view_myTimesheet"></param>
        private void InitView(View view_myTimesheet)
        {
            // The message bar colours are resolved once here. `UpdateViewByStatus` and its helpers
            // then reuse them: blue for all submitted, green for all approved, orange for warnings
            // and read-only pay runs.
            _dalroLioPrimary = new Color(ContextCompat.GetColor(Context, Resource.Color.dalrolio_primary));
            _blueMessageSubmit = new Color(ContextCompat.GetColor(Context, Resource.Color.blue_message));
            _greenMessageSubmit = new Color(ContextCompat.GetColor(Context, Resource.Color.green_message_for_period));
            _greenViewSubmit = new Color(ContextCompat.GetColor(Context, Resource.Color.green_view_for_period));
            _orangeMessageSubmit = new Color(ContextCompat.GetColor(Context, Resource.Color.orange_message_submit));
            _orangeViewSubmit = new Color(ContextCompat.GetColor(Context, Resource.Color.orange_view_submit));

            _layoutOldTimesheet = view_myTimesheet.FindViewById<LinearLayout>(Resource.Id.layout_oldTimesheet);
            _layoutMainTimesheet = view_myTimesheet.FindViewById<LinearLayout>(Resource.Id.layout_myTimesheet);
            _linkDalroLio = view_myTimesheet.FindViewById<TextView>(Resource.Id.text_link_dalroLio);
            _txtSelectPayRun = view_myTimesheet.FindViewById<TextView>(Resource.Id.text_selectPayRun);
            _txtTimesheetBlank = view_myTimesheet.FindViewById<LinearLayout>(Resource.Id.text_myTimesheetBlank);
            _viewMessageSubmit = view_myTimesheet.FindViewById<LinearLayout>(Resource.Id.view_message_submit);
            _txtMessageSubmit = view_myTimesheet.FindViewById<TextView>(Resource.Id.text_message_submit);

            _btnSubmitAllTimeSheet= view_myTimesheet.FindViewById<Button>(Resource.Id.btn_submitAll_myTimesheet);
            _btnWithdrawTimeSheet = view_myTimesheet.FindViewById<Button>(Resource.Id.btn_withdrawt_myTimesheet);
            _listViewMyTimeSheet = view_myTimesheet.FindViewById<ListView>(Resource.Id.listview_myTimeSheet);

            _timeEntriesMessageLayout = view_myTimesheet.FindViewById<LinearLayout>(Resource.Id.time_entries_message_layout);
            _timeEntriesMessageText = view_myTimesheet.FindViewById<TextView>(Resource.Id.time_entries_message_text);

            // Handlers are attached once per created view. The list click looks up the row in
            // `_listDailyTimesheet` by position.
            _btnSubmitAllTimeSheet.Click += OnClickSubmitAllTimesheet;
            _btnWithdrawTimeSheet.Click += OnClickWithdrawTimeSheet;
            _listViewMyTimeSheet.ItemClick += OnTimesheetItemClick;
            
        }
        
        /// <summary>
        /// Override the default CreateView
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="savedInstanceState"></param>
        /// <returns></returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent. The base `OnCreateView` result is not used, and this view
            // is what the fragment returns.
            View view_myTimesheet = inflater.Inflate(Resource.Layout.Fragment_MyTimesheet, null);
            base.OnCreateView(inflater, container, savedInstanceState);

            InitView(view_myTimesheet);

            // The loading dialog stays up until the chain ends: `GetTimeSheetConfigData`, a blank
            // view, a failure handler or `GetCountryDataSuccess`.
            ShowProgressDialog("Loading data...");

            if (DalroLioApplication.DalroLioAccessInfo.HasAccessToNewTimesheets)
            {
                _layoutOldTimesheet.Visibility = ViewStates.Gone;
                _layoutMainTimesheet.Visibility = ViewStates.Visible;
                // Starts the new-timesheet chain. A successful user lookup moves on to
                // `GetUserInfo`, and failures go to `GetListPayRunFailure`.
                TimeSheet.GetUserInfo(ApiRequest.Username, GetUserInfo, GetListPayRunFailure);
            }
            else
            {
                _layoutOldTimesheet.Visibility = ViewStates.Visible;
                _layoutMainTimesheet.Visibility = ViewStates.Gone;
                // The legacy layout only needs the country list to pick which external link to
                // show.
                PublicHolidays.GetCountries(GetCountryDataSuccess, HandleException);
            }

            _inactivePayComponents = new HashSet<string>();
            _inactiveCostBoxes = new HashSet<string>();

            return view_myTimesheet;
        }

        private void OnTimesheetItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // `e.Position` indexes `_listDailyTimesheet` because the adapter was built on that
            // list. Hidden rows (see `CheckHiddenTimesheet`) do not open details.
            var dailyTimesheetInfo = _listDailyTimesheet[e.Position];
            if (!dailyTimesheetInfo.CheckHidden)
                UpdateFragmentForTimesheet(dailyTimesheetInfo, _listWorkPattern.IndexOf(dailyTimesheetInfo), true, _isSalaried);
        }


        /// <summary>
        /// Opens the detail screen with the current pay run, the employee and the unsaved rows. It
        /// does nothing when the context is not a `HomeActivity`.
        /// </summary>
        public void UpdateFragmentForTimesheet(DailyTimesheetInfo timesheetInfo, int positionSelectTimesheet, bool isMyTimesheet, bool isSalaried)
        {
            if (Context is HomeActivity activity && activity.IsNotNullValue())
            {
                activity.ShowTimeSheetDetailFragment(isMyTimesheet, false, timesheetInfo, _listWorkPattern, _payrunId, isSalaried, _employeeId, _employeeCode, positionSelectTimesheet);
            }
        }

        /// <summary>
        /// Sets the link text only for a country flagged `Default` whose name is "New Zealand" or
        /// "Australia". If several match, the last one wins. If none match, the layout's own text
        /// stays.
        /// </summary>
        private void GetCountryDataSuccess(IList<CountryInfo> countries)
        {
            if(countries.IsNotNullValue())
            {
                foreach (var country in countries)
                {
                    if (country.Name.Equals("New Zealand") && country.Default)
                    {
                        _linkDalroLio.TextFormatted = Html.FromHtml("<a href =\"http://www.payroll-nz.example/Payroll-Software-HRIS/Employee-Self-Service\">http://www.payroll-nz.example</a>");
                    }
                    else if (country.Name.Equals("Australia") && country.Default)
                    {
                        _linkDalroLio.TextFormatted = Html.FromHtml("<a href =\"http://www.payroll-au.example/Payroll-Software-HRIS/Employee-Self-Service\">http://www.payroll-au.example</a>");
                    }
                }
            }

            // Needed so the anchor from `Html.FromHtml` responds to taps. It is set even when the
            // country list is null.
            _linkDalroLio.MovementMethod = LinkMovementMethod.Instance;

            HideProgressDialog();
        }

        /// <summary>
        /// Reloads the view for another pay run, or for the same one after a submit. The caller
        /// must first set `_statusPayrun` and `_isLockedPayrun` for the target run, because the add
        /// button is set from them before the data request.
        /// </summary>
        public void UpdateTimeSheetUI(int payrunId, string employeeCode)
        {
            ShowProgressDialog("Loading data...");

            _payrunId = payrunId.ToString();
            // Warnings are collected again for this pay run.
            _inactivePayComponents.Clear();
            _inactiveCostBoxes.Clear();

            ShowNewButton(_statusPayrun, _isLockedPayrun);

            // Show the timesheet for this pay run.
            TimeSheet.GetDailyEmployeeTimesheet(payrunId, employeeCode, GetListDailyTimesheet, HandleException);
        }

        /// <summary>
        /// Shows an orange warning and disables submit. The button's visibility is left as the
        /// caller set it.
        /// </summary>
        private void SetupInactiveMessage(string message)
        {
            _viewMessageSubmit.Visibility = ViewStates.Visible;
            ChangeMessageColor(message, _orangeMessageSubmit, _orangeViewSubmit);
            _btnSubmitAllTimeSheet.Enabled = false;
        }

        /// <summary>
        /// Only one warning is shown: pay components take precedence over costings. With both sets
        /// empty, nothing changes.
        /// </summary>
        private void ShowInactiveMessage()
        {
            if (_inactivePayComponents.Any())
            {
                string payComponentStr = "The following type of pay(s) are not available at the moment. Please remove the row(s) and save/submit: " +
                                         String.Join(", ", _inactivePayComponents.ToList());
                SetupInactiveMessage(payComponentStr);
            }
            else if (_inactiveCostBoxes.Any())
            {
                string costBoxStr = "The following costing(s) are not available at the moment. Please remove/edit the row(s) and save/submit: " +
                                         String.Join(", ", _inactiveCostBoxes.ToList());
                SetupInactiveMessage(costBoxStr);
            }
        }

        /// <summary>
        /// Sets the message bar, the submit and withdraw buttons and the add item from the loaded
        /// rows. "Past" rows are those with an `Id`, and these alone decide the all submitted and
        /// all approved flags.
        /// </summary>
        public void UpdateViewByStatus()
        {
            // Check timesheet info.
            CheckHiddenTimesheet();

            // Get all past submitted timesheet.
            var pastTimesheets = _listDailyTimesheet.Where(x => x.Id.IsNotNullValue()).ToList();

            // Status "2" is the submitted case and "3" the approved case, as the messages below
            // show. For example, statuses [2, 2] give all submitted, while [2, 3] give neither, so
            // the editable branch falls to the final else. With no past rows, both flags are
            // false.
            _allSubmitted = pastTimesheets.Any() && pastTimesheets.All(x => x.Status.Equals("2"));
            _allApproved = pastTimesheets.Any() && pastTimesheets.All(x => x.Status.Equals("3"));

            // An editable pay run can show submitted, approved or plain states. A non-editable run
            // always gets an orange read-only message.
            if (_dailyTimesheetData.IsEditable)
            {
                if (_allSubmitted)
                {
                    // All past timesheets were submitted.

                    ShowReSubmitButton();

                    // The message depends on whether any row's value changed since it was
                    // submitted.
                    var message = _listDailyTimesheet.Any(x => x.SubmittedValueChanged) ? Resources.GetString(Resource.String.resubmit_message_check_two) : Resources.GetString(Resource.String.resubmit_message_check_three);

                    ChangeMessageColor(message, _dalroLioPrimary, _blueMessageSubmit);
                    _btnSubmitAllTimeSheet.Visibility = ViewStates.Gone;

                    ShowInactiveMessage();
                }
                else if (_allApproved)
                {
                    // All past timesheets were approved.

                    ShowReSubmitButton();

                    ChangeMessageColor(Resources.GetString(Resource.String.resubmit_message_check_ApprovedOnly), _greenMessageSubmit, _greenViewSubmit);

                    _btnSubmitAllTimeSheet.Visibility = ViewStates.Gone;

                    _actionBarMenu.FindItem(Resource.Id.menu_add).SetEnabled(false);
                    
                    _timeEntriesMessageLayout.Visibility = ViewStates.Gone;
                }
                else
                {
                    _viewMessageSubmit.Visibility = ViewStates.Gone;
                    // Submit is offered only when no row has time entries and at least one row is
                    // not hidden. The caption is set here because `OnClickSubmitAllTimesheet` acts
                    // only on this exact text.
                    _btnSubmitAllTimeSheet.Visibility = _hasTimeEntries ? ViewStates.Gone : ViewStates.Visible;
                    _btnSubmitAllTimeSheet.Text = "Submit for Period";
                    _btnSubmitAllTimeSheet.Enabled = !_hasTimeEntries && !_listDailyTimesheet.All(x => x.CheckHidden);
                    _btnWithdrawTimeSheet.Visibility = ViewStates.Gone;
                    
                    ShowInactiveMessage();
                }
            }
            else
            {
                _timeEntriesMessageLayout.Visibility = ViewStates.Gone;

                if (_allApproved)
                {
                    UpdateViewByPayRunEditable(Resources.GetString(Resource.String.submit_message_check_ApprovedOnly));
                    _actionBarMenu.FindItem(Resource.Id.menu_add).SetEnabled(false);
                }
                else
                {
                    // Picks between the two read-only messages. Hourly staff get the first one
                    // when any row is shown. Salaried staff get it only when some row has been
                    // saved.
                    bool showReadOnlyForPeriod = _dailyTimesheetData.IsNotNullValue() &&
                        (!_dailyTimesheetData.IsSalaried && _listDailyTimesheet.Count > 0 ||
                        _dailyTimesheetData.IsSalaried && pastTimesheets.Any());

                    UpdateViewByPayRunEditable(showReadOnlyForPeriod ? Resources.GetString(Resource.String.submit_message_check_one) : Resources.GetString(Resource.String.submit_message_check_two));
                }
            }
        }

        /// <summary>
        /// Check for timesheet change in view mode
        /// </summary>
        private void CheckHiddenTimesheet()
        {
            // A row is hidden (not openable) when any of these holds: a salaried employee with a
            // blankable pay component, a pay run that is "Closed" or "Finalised", a row with
            // `CheckTypeTimesheet`, an approved row (status "3"), or a locked pay run.
            foreach (var timesheet in _listDailyTimesheet)
            {
                timesheet.CheckHidden = ( _isSalaried && timesheet.PayComponentData.IsTimesheetBlankable) ||
                 (_statusPayrun.Equals("Closed") || _statusPayrun.Equals("Finalised") || timesheet.CheckTypeTimesheet || timesheet.Status.Equals("3")) || _isLockedPayrun;
            }
        }

        private void ChangeMessageColor(string message, Color messageColor, Color backgroundColor)
        {
            _txtMessageSubmit.Text = message;
            _txtMessageSubmit.SetTextColor(messageColor);
            _viewMessageSubmit.SetBackgroundColor(backgroundColor);
        }

        /// <summary>
        /// Update message colors when the pay run is not editable
        /// </summary>
        private void UpdateViewByPayRunEditable(string message)
        {
            // Also hides withdraw and shows the message bar. Unlike `ChangeMessageColor`, the
            // colours here are fixed to orange.
            ShowReSubmitButton();
            _txtMessageSubmit.Text = message;
            _txtMessageSubmit.SetTextColor(_orangeMessageSubmit);
            _viewMessageSubmit.SetBackgroundColor(_orangeViewSubmit);
            _btnSubmitAllTimeSheet.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Despite the name, this only hides withdraw and makes the message bar visible. Callers
        /// set the text and colours themselves.
        /// </summary>
        private void ShowReSubmitButton()
        {
            _btnWithdrawTimeSheet.Visibility = ViewStates.Gone;
            _viewMessageSubmit.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Get employee information
        /// </summary>
        /// <param name="userInfo"></param>
        private void GetUserInfo(UserInfo userInfo)
        {
            // When the user info is null, nothing more is requested, and the loading dialog stays.
            if (userInfo.IsNotNullValue())
            {
                _employeeCode = userInfo.EmployeeCode;
                _employeeId = userInfo.EmployeeId.ToString();
                TimeSheet.GetEmployeeOnlinePayRuns(GetListPayRun, GetListPayRunFailure);
            }
        }

        /// <summary>
        /// Get the pay run list (first display)
        /// </summary>
        /// <param name="listOnlinePayRun"></param>
        protected void GetListPayRun(IList<OnlinePayRunInfo> listOnlinePayRun)
        {
            // Chooses the pay run with the latest period end as the initial selection and then
            // requests its daily values. A null list is ignored.
            if (listOnlinePayRun.IsNotNullValue())
            {
                _onlinePayRuns = listOnlinePayRun;

                // If there is any unlocked pay run "In Progress", remove the pending ones from the drop down list
                bool isExitPayrunInProgress = listOnlinePayRun.Any(x => x.Status.Equals("In Progress") && !x.Locked);
                if (isExitPayrunInProgress)
                {
                    _onlinePayRuns = listOnlinePayRun.Where(x => !x.Status.Equals("Pending")).ToList();
                }

                // The selector becomes clickable only once pay runs have loaded. Each call to this
                // method attaches the handler again.
                _txtSelectPayRun.Click += OnClickSelectPayRun;

                var currentPayRun = _onlinePayRuns.OrderByDescending(x => x.PeriodEndDate).First();
                _txtSelectPayRun.Text = $"PE {currentPayRun.PeriodEndDate.ToString("d MMM yyyy")}, Pay Run {currentPayRun.Id}";
                // Preselects index 1 of the grouped dialog list, which is the first pay run after
                // the first status header.
                PositionPayRunSelect = 1;
                _payrunId = currentPayRun.Id;
                _statusPayrun = currentPayRun.Status;
                _isLockedPayrun = currentPayRun.Locked;

                ShowNewButton(_statusPayrun, _isLockedPayrun);
                TimeSheet.GetDailyEmployeeTimesheet(Int32.Parse(_payrunId), _employeeCode, GetListDailyTimesheet, HandleException);
            }
        }

        /// <summary>
        /// Enables add only for an unlocked pay run whose status is "In Progress" or "Pending".
        /// Every other combination disables it.
        /// </summary>
        private void ShowNewButton(string statusPayrun, bool isLockedPayrun)
        {
            if (statusPayrun.Equals("In Progress") || statusPayrun.Equals("Pending"))
            {
                if (!isLockedPayrun)
                {
                    _actionBarMenu.FindItem(Resource.Id.menu_add).SetEnabled(true);
                    return;
                }
            }

            _actionBarMenu.FindItem(Resource.Id.menu_add).SetEnabled(false);
        }

        /// <summary>
        /// When faild to get pay run list
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool GetListPayRunFailure(Exception ex, string result)
        {
            HideProgressDialog();
            if (!result.Equals("Not Found"))
                this.BaseActivity.HandleException(ex, result);

            _txtTimesheetBlank.Visibility = ViewStates.Visible;
            _actionBarMenu.FindItem(Resource.Id.menu_add).SetEnabled(false);

            return true;
        }

        /// <summary>
        /// Get list timesheet after choose pay run number
        /// </summary>
        /// <param name="dailyTimesheetData"></param>
        protected void GetListDailyTimesheet(DailyTimesheet dailyTimesheetData)
        {
            // The blank view is shown when there are no daily values and no leave. With no values
            // but some leave, the code carries on and lists the leave alone.
            if (dailyTimesheetData.EmployeeDailyTimesheetValues.Count == 0 ||
                dailyTimesheetData.EmployeeDailyTimesheetValues.IsNullValue())
            {
                if (dailyTimesheetData.Leave.IsNullValue() || dailyTimesheetData.Leave.Count == 0)
                {
                    ShowTimesheetBlankView();

                    return;
                }
            }

            // When there are daily values and every one is zero, the blank view is also shown, even
            // if leave exists.
            if (dailyTimesheetData.EmployeeDailyTimesheetValues.Count > 0 && dailyTimesheetData.EmployeeDailyTimesheetValues.All(timesheet => timesheet.Value == 0))
            {
                ShowTimesheetBlankView();

                return;
            }

            // Reached only with real data, so `_dailyTimesheetData` and `_isSalaried` keep the
            // previous pay run's values whenever the blank view is shown instead.
            _dailyTimesheetData = dailyTimesheetData;
            _listWorkPattern = dailyTimesheetData.EmployeeDailyTimesheetValues.Where(timesheet => timesheet.Id.IsNullValue()).ToList();
            _isSalaried = dailyTimesheetData.IsSalaried;

            _txtTimesheetBlank.Visibility = ViewStates.Gone;
            _listViewMyTimeSheet.Visibility = ViewStates.Visible;

            // Zero values are dropped from the display. For example, values of 8, 0 and 4 hours
            // give two rows, plus any leave rows.
            _listDailyTimesheet = new List<DailyTimesheetInfo>(dailyTimesheetData.EmployeeDailyTimesheetValues.Where(timesheet => timesheet.Value != 0));

            if (dailyTimesheetData.Leave.IsNotNullValue() && dailyTimesheetData.Leave.Count > 0)
            {

                foreach (var leave in dailyTimesheetData.Leave)
                {
                    // Leave is shown as an ordinary row whose pay component carries only the leave
                    // type name.
                    var leaveData = new DailyTimesheetInfo(leave.Day, leave.LeaveHours, 
                                                        new PayComponent(leave.LeaveTypeName), true);
                    _listDailyTimesheet.Add(leaveData);
                }
            }

            // Get timesheet configuration for this pay run
            TimeSheet.GetTimeSheetConfig(int.Parse(_payrunId), GetTimeSheetConfigData, HandleException);
        }

        private void ShowTimesheetBlankView()
        {
            _txtTimesheetBlank.Visibility = ViewStates.Visible;
            _listViewMyTimeSheet.Visibility = ViewStates.Gone;
            _viewMessageSubmit.Visibility = ViewStates.Gone;
            _btnSubmitAllTimeSheet.Visibility = ViewStates.Gone;
            _btnWithdrawTimeSheet.Visibility = ViewStates.Gone;
            _timeEntriesMessageLayout.Visibility = ViewStates.Gone;

            HideProgressDialog();
        }

        /// <summary>
        /// For each row without a cost box name, resolves the pay component and cost box from the
        /// config and records any inactive costing. Then it sorts the rows, binds the adapter and
        /// applies the status view.
        /// </summary>
        private void GetTimeSheetConfigData(string timeSheetConfigData)
        {
            _jsonTimesheetInfo = timeSheetConfigData;
            foreach (var timesheet in _listDailyTimesheet)
            {
                // Rows that already have a display name are skipped entirely, so their pay
                // component is not looked up either.
                if (string.IsNullOrEmpty(timesheet.HomeCostBoxDisplayName))
                {
                    GetPayComponentData(timesheet);
                    GetHomeCostBoxDisplayName(timesheet);

                    if (timesheet.InactiveCosting && !string.IsNullOrEmpty(timesheet.HomeCostBoxDisplayName) &&
                        !_inactiveCostBoxes.Contains(timesheet.HomeCostBoxDisplayName))
                    {
                        string leafCostName;
                        // Only a leaf name the helper reports as found is recorded. The set itself
                        // prevents duplicates.
                        if (MessageHelper.GetCostingLeafName(timesheet.HomeCostBoxDisplayName, "->", out leafCostName))
                        {
                            _inactiveCostBoxes.Add(leafCostName);
                        }
                    }
                }
            }

            _hasTimeEntries = _listDailyTimesheet.Any(x => x.HasTimeEntry);
            _timeEntriesMessageLayout.Visibility = _hasTimeEntries ? ViewStates.Visible : ViewStates.Gone;

            // Sorting must come before the adapter is built, so that list positions match
            // `_listDailyTimesheet`. Sorting reads `PayComponentData.Name`, so it must run after
            // the lookups above.
            SortListTimesheet();

            // Update data for first view
            _adapterTimesheet = new MyTimeSheetListApdater(Activity, _listDailyTimesheet, _isSalaried, _statusPayrun, _isLockedPayrun);
            _listViewMyTimeSheet.Adapter = _adapterTimesheet;

            // Checkbox changes switch between the submit and withdraw buttons through
            // `UpdateButtonVisibility`.
            _adapterTimesheet.CheckBoxChanged += UpdateButtonVisibility;

            // Runs after `_hasTimeEntries` is set, because the submit button's state depends on
            // it.
            UpdateViewByStatus();

            HideProgressDialog();
        }

        /// <summary>
        /// Get name and Id of pay component
        /// </summary>
        /// <param name="timeSheetInfo"></param>
        private void GetPayComponentData(DailyTimesheetInfo timeSheetInfo)
        {
            // Parses the whole config once per row that has a pay component id. Rows without an id
            // keep their existing `PayComponentData`.
            if (timeSheetInfo.PayComponentId.IsNotNullValue())
            {
                var timesheetCollection = JObject.Parse(_jsonTimesheetInfo);

                var payComponentMatches = timesheetCollection["PayComponents"].Values<JObject>().Where(
                    component =>
                        component["Id"].Value<string>() == timeSheetInfo.PayComponentId);
                var payComponentMatch = payComponentMatches.FirstOrDefault();
                // An id that is missing from the config's `PayComponents` gets a name-only
                // component and is recorded as inactive.
                if (payComponentMatch == null)
                {
                    var payComponent = new PayComponent(timeSheetInfo.PayComponentName);
                    timeSheetInfo.PayComponentData = payComponent;
                    if (!_inactivePayComponents.Contains(payComponent.Name))
                    {
                        _inactivePayComponents.Add(payComponent.Name);
                    }
                }
                else
                {
                    timeSheetInfo.PayComponentData = payComponentMatch.ToObject<PayComponent>();
                }
            }
        }

        /// <summary>
        /// Fills the row's cost box name from the config. When there is no match, the failed group
        /// yields an empty name.
        /// </summary>
        private void GetHomeCostBoxDisplayName(DailyTimesheetInfo timeSheetInfo)
        {
            if (timeSheetInfo.HomeCostBoxId.IsNotNullValue())
            {
                // Scans the raw config JSON instead of parsing it. It matches a DisplayName that
                // comes just before the given whole Id, and the name may not contain '}'.
                string regexTemplate = "\"DisplayName\":\"(((?!}).)*)\",\"Id\":" + timeSheetInfo.HomeCostBoxId + "\\b";
                Regex regex = new Regex(regexTemplate, RegexOptions.IgnoreCase);

                Match match = regex.Match(_jsonTimesheetInfo.ToString());
                Group group = match.Groups[1];
                timeSheetInfo.HomeCostBoxDisplayName = group.ToString();
            }
        }

        /// <summary>
        /// Adds a header entry, then that status's pay runs with the latest period end first.
        /// Statuses with no pay runs add nothing, not even a header.
        /// </summary>
        private void AppendPayRunsToOrderedList(string status)
        {
            var payRunOrderList = _onlinePayRuns.Where(x => x.Status.Equals(status)).OrderByDescending(x => x.PeriodEndDate).ToList();
            if (payRunOrderList.Any())
            {
                _onlinePayRunsOrderedByStatus.Add(new OnlinePayRunInfo { Status = status });
                payRunOrderList.ForEach(x => _onlinePayRunsOrderedByStatus.Add(x));
            }
        }

        /// <summary>
        /// Rebuilds the grouped list in the fixed order Pending, In Progress, Finalised, Closed.
        /// Pay runs with any other status are left out. For example, P1 pending and I1, I2 in
        /// progress give [Pending header, P1, In Progress header, the later of I1/I2, the other].
        /// </summary>
        private void SortListPayRun()
        {
            _onlinePayRunsOrderedByStatus.Clear();
            
            AppendPayRunsToOrderedList("Pending");
            AppendPayRunsToOrderedList("In Progress");
            AppendPayRunsToOrderedList("Finalised");
            AppendPayRunsToOrderedList("Closed");
        }

        private void SortListTimesheet()
        {
            // Ordering by day, then by pay component name, keeps a day's rows together in a stable
            // order.
            _listDailyTimesheet = _listDailyTimesheet.OrderBy(timesheet => timesheet.Day).ThenBy(timesheetName => timesheetName.PayComponentData.Name).ToList();
        }

        /// <summary>
        /// Show alert dialog for pay run selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickSelectPayRun(object sender, EventArgs e)
        {
            // Rebuilds the grouped list each time the dialog opens, so the dialog shows the
            // current `_onlinePayRuns`.
            if (_txtSelectPayRun.Text.IsNotNullValue())
            {
                SortListPayRun();

                View view_PayrunList = Activity.LayoutInflater.Inflate(Resource.Layout.Dialog_PayrunsList, null);

                var btnCancle = (Button)view_PayrunList.FindViewById(Resource.Id.btn_cancelConnectFile);
                var btnOk = (Button)view_PayrunList.FindViewById(Resource.Id.btn_OKConnectFile);

                var listViewPayRuns = (ListView)view_PayrunList.FindViewById(Resource.Id.listview_payRunList);
                // Header entries have no `Id`, so only a real pay run can match. If the current
                // one is missing, the position is -1.
                var selectedPosition = _onlinePayRunsOrderedByStatus.IndexOf(_onlinePayRunsOrderedByStatus.FirstOrDefault(x => x.Id == _payrunId));

                PayRunListAdapter payRunApdater = new PayRunListAdapter(Activity, _onlinePayRunsOrderedByStatus, selectedPosition, "");
                listViewPayRuns.Adapter = payRunApdater;

                // The dialog style depends on the device's API level, with Lollipop as the cutoff.
                var dialogBulider = Build.VERSION.SdkInt < BuildVersionCodes.Lollipop
                    ? new AlertDialog.Builder(Activity, Resource.Style.custom_alert_dialog_v20)
                    : new AlertDialog.Builder(Activity, Resource.Style.custom_alert_dialog_v21);

                dialogBulider.SetView(view_PayrunList);
                dialogBulider.SetCancelable(false);

                var dialogPayRun = dialogBulider.Create();

                btnCancle.Click += (obj, ev) => { dialogPayRun.Dismiss(); };
                btnOk.Click += (obj, ev) =>
                {
                    // The index is used directly against the grouped list. Status and lock are
                    // copied before `UpdateTimeSheetUI`, which reads them for the add button.
                    if (PositionPayRunSelect != 0)
                    {
                        _txtSelectPayRun.Text = $"PE {_onlinePayRunsOrderedByStatus[PositionPayRunSelect].PeriodEndDate.ToString("d MMM yyyy")}, Pay Run {_onlinePayRunsOrderedByStatus[PositionPayRunSelect].Id}";
                        _statusPayrun = _onlinePayRunsOrderedByStatus[PositionPayRunSelect].Status;
                        _isLockedPayrun = _onlinePayRunsOrderedByStatus[PositionPayRunSelect].Locked;

                        UpdateTimeSheetUI(Int32.Parse(_onlinePayRunsOrderedByStatus[PositionPayRunSelect].Id), _employeeCode);
                    }
                    dialogPayRun.Dismiss();
                };

                dialogPayRun.Show();
            }
        }

        /// <summary>
        /// Called by the adapter when checkboxes change. When none are checked, submit uses the
        /// same conditions as the editable plain state, and withdraw is hidden. Any checked row
        /// hides submit and shows withdraw.
        /// </summary>
        public void UpdateButtonVisibility(bool allUnchecked)
        {
            if (allUnchecked)
            {
                bool showSubmitButton = _dailyTimesheetData.IsEditable && !_allApproved && !_allSubmitted && !_hasTimeEntries;

                _btnSubmitAllTimeSheet.Visibility = showSubmitButton ? ViewStates.Visible : ViewStates.Gone;
                _btnWithdrawTimeSheet.Visibility = ViewStates.Gone;
            }
            else
            {
                _btnSubmitAllTimeSheet.Visibility = ViewStates.Gone;
                _btnWithdrawTimeSheet.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Submit all daily timesheet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickSubmitAllTimesheet(object sender, EventArgs e)
        {
            // The analytics event is sent on every click. The confirmation appears only when the
            // button shows the "Submit for Period" caption.
            Button submitButton = sender as Button;

            BaseActivity.SendGAEvent(new GAEvent { Action = GAEventAction.SubmitTimesheet, Category = GAEventCategory.MyTimesheet, Label = "Submit Timesheet" });

            // The submit model is built from the whole loaded dataset and this employee's code
            // alone.
            var submitTimesheetModel = new SubmitTimesheetModel(_dailyTimesheetData, new List<string> {_employeeCode});

            if (submitButton.Text.Equals("Submit for Period"))
            {
                ShowWarningDialog(submitTimesheetModel, Resources.GetString(Resource.String.submit_timesheet_title),
                                Resources.GetString(Resource.String.submit_timesheet_message));
            }
        }

        /// <summary>
        /// "Yes" submits the prepared model, and "No" does nothing.
        /// </summary>
        private void ShowWarningDialog(SubmitTimesheetModel submitTimesheetModel, string title, string message)
        {
            this.BaseActivity.ShowPrompt(title, message, (a, b) => { SubmitAllTimeSheet(submitTimesheetModel);}, (a, b) => { }, "Yes", "No");
        }

        /// <summary>
        /// Delete all selected timesheet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickWithdrawTimeSheet(object sender, EventArgs e)
        {
            // Only selected rows that have a server `Id` are sent for deletion. Unsaved rows are
            // skipped.
            var dailyTimesheetsToDelete = new EmployeeTimesheetDeleteModel();
            IList<DateTime> entriesExistDays = new List<DateTime>();

            foreach (var timesheet in _adapterTimesheet.GetSelectedDailyTimesheet())
            {
                if (!String.IsNullOrEmpty(timesheet.Id))
                {
                    dailyTimesheetsToDelete.EmployeeTimesheetValueIdsToDelete.Add(int.Parse(timesheet.Id));
                    // Each day is listed once. For example, two selected rows with time entries on
                    // the same day add that day a single time.
                    if (timesheet.HasTimeEntry && !entriesExistDays.Contains(timesheet.Day))
                    {
                        entriesExistDays.Add(timesheet.Day);
                    }
                }
            }

            var title = Resources.GetString(Resource.String.withdraw_timesheet_title);
            var message = Resources.GetString(Resource.String.withdraw_timesheet_message);
            var positiveBtn = "Yes";
            var negativeBtn = "No";

            // If any selected day has time entries, the prompt changes to list those days with
            // their entries and switches its buttons to OK and Cancel.
            if (entriesExistDays.Any())
            {
                message = "Time entries already exist on the following days. If you choose to continue they will be deleted: " +
                          String.Join(", ", entriesExistDays.Select(x => x.ToString("d")));
                positiveBtn = "OK";
                negativeBtn = "Cancel";
            }

            this.BaseActivity.ShowPrompt(title, message, 
                        (a, b) => { DeleteTimeSheet(dailyTimesheetsToDelete); },
                        (a, b) => { }, positiveBtn, negativeBtn);
        }

        /// <summary>
        /// Call to server to delete all selected timesheet
        /// </summary>
        /// <param name="dailyTimesheetsToDelete"></param>
        private void DeleteTimeSheet(EmployeeTimesheetDeleteModel dailyTimesheetsToDelete)
        {
            // With no deletable ids, no request is made and the no-item alert is shown instead.
            if (dailyTimesheetsToDelete.EmployeeTimesheetValueIdsToDelete.Count > 0)
            {
                ShowProgressDialog("Updating...");
                TimeSheet.DeleteTimeSheet(Int32.Parse(_payrunId), dailyTimesheetsToDelete, DeleteTimesheetSuccess, this.HandleException);
            }
            else
            {
                ShowAlertDialog(Resources.GetString(Resource.String.no_one_item_selected), null); 
            }
        }

        /// <summary>
        /// Handle success event
        /// </summary>
        /// <param name="result"></param>
        private void DeleteTimesheetSuccess(string result)
        {
            HideProgressDialog();
            // A result of "400" is shown as the same no-item alert as an empty selection.
            if (result.Equals("400"))
            {
                ShowAlertDialog(Resources.GetString(Resource.String.no_one_item_selected), null);
            }
            else
            {
                ShowToastMessage(Resources.GetString(Resource.String.delete_timesheet_success), null);
                // After a delete, the screen is replaced by a new fragment, so everything is
                // reloaded from the server.
                ShowFragmentView(new MyTimeSheetFragment(), "MY TIMESHEET");
            }
        }

        /// <summary>
        /// Call to server to submit all timesheet
        /// </summary>
        /// <param name="submitTimesheetModel"></param>
        private void SubmitAllTimeSheet(SubmitTimesheetModel submitTimesheetModel)
        {
            ShowProgressDialog("Updating...");

            TimeSheet.SubmitAllTimeSheet(Int32.Parse(_payrunId), submitTimesheetModel, SubmitAllSuccess, HandleException);
        }

        /// <summary>
        /// After submit all timesheet
        /// </summary>
        /// <param name="message"></param>
        private void SubmitAllSuccess(string message)
        {
            // Reloads the same pay run, so the submitted statuses update the messages and buttons.
            UpdateTimeSheetUI(Int32.Parse(_payrunId), _employeeCode);

            HideProgressDialog();
        }

        /// <summary>
        /// Opens the detail screen in new-row mode, with no existing row and position -1, and
        /// passes along the unsaved rows and the current pay run.
        /// </summary>
        private void CreatNewTimeSheet()
        {
            if (Activity is HomeActivity activity && activity.IsNotNullValue())
            {
                activity.ShowTimeSheetDetailFragment(true, true, null, _listWorkPattern, _payrunId, _isSalaried, _employeeId, _employeeCode, -1);
            }
        }
    }
}
