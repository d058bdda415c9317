/*
 * Shows a manager the timesheets of their reportees for one pay run, lets them approve all or
 * selected ones, and lets them remind employees to fill theirs in. For users with access to new
 * timesheets, creation loads pay runs and groups them by pay group, then loads the user's company
 * code, then the timesheet summary for the chosen run. Other users see an older layout with a
 * country-specific link. Pay group and pay run are picked in dialogs through two static positions,
 * which index the group list and a status-ordered run list with header entries. Loaded rows are
 * checked for inactive pay types or costings, and either one disables approval.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Controls.TimeSheet;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using DalroLio.Core.ServiceAccessLayer.API;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.AppCompat.Widget;

namespace DalroLio.AndroidApp.Fragments
{
    /// <summary>
    /// Also serves as the toolbar's menu item listener, which SetupMenuForToolbar registers.
    /// </summary>
    public class ApproveTimeSheetFragment : BaseFragment, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener
    {
        /// <summary>
        /// Index into _onlinePayRunsOrderedByStatus, where index 0 is always a status header, so 1
        /// is the newest run under the first header. Because it is static, the value outlives this
        /// fragment instance. This code resets it to 1 whenever it points past the end or at a
        /// header.
        /// </summary>
        public static int PositionPayRunSelect { set; get; } = 1;

        /// <summary>
        /// Index into _listApprovePayGroup. Like the run position it is static, and it is reset to
        /// 0 when past the end of the group list. The pair 1 and 0 is what GetListPayRun treats as
        /// the default selection.
        /// </summary>
        public static int PositionPayGroupSelect { set; get; } = 0;

        private LinearLayout _layoutOldApproveTimesheet;
        private LinearLayout _layoutMainApproveTimesheet;
        private LinearLayout _layoutAprroveTimesheetBlank;
        private LinearLayout _layoutAprroveButton;
        private LinearLayout _warningMessage;
        private TextView _warningMessageText;
        private TextView _txtLinkApproveDalroLio;

        private TextView _txtSelectPayGroupApprove;
        private TextView _txtSelectPayrunAprrove;
        private ListView _lvApproveTimesheet;
        private Button _btnApproveTimesheet;
        private ApproveTimesheetListAdapter _adapterApproveTimesheet;
        private IList<Row> _listApproveTimesheet;
        /// <summary>
        /// Both map the name of an inactive pay type or costing to the set of employee names whose
        /// rows use it. CheckInactive rebuilds them on every call.
        /// </summary>
        private Dictionary<string, HashSet<string>> _inactivePayComponents;
        private Dictionary<string, HashSet<string>> _inactiveCostBoxes;


        /// <summary>
        /// Runs of the currently selected pay group, in no set order. _onlinePayRunsOrderedByStatus
        /// holds the same runs regrouped by status, with a header entry before each group.
        /// </summary>
        private List<OnlinePayRunInfo> _onlinePayRuns = new List<OnlinePayRunInfo>();
        private IList<OnlinePayRunInfo> _onlinePayRunsOrderedByStatus = new List<OnlinePayRunInfo>();
        private IList<PayGroup> _listApprovePayGroup = new List<PayGroup>();
        /// <summary>
        /// Keys are the same PayGroup instances held in _listApprovePayGroup, so lookups go through
        /// that list instead of building new PayGroup objects.
        /// </summary>
        private Dictionary<PayGroup, IList<OnlinePayRunInfo>> _dictionaryPayRunByGroup = new Dictionary<PayGroup, IList<OnlinePayRunInfo>>();

        /// <summary>
        /// Kept as a string and parsed with int.Parse at each API call. It is null until the first
        /// pay run is chosen.
        /// </summary>
        private string _payrunId;
        private string _payrunStatus;
        private string _paygroupId;
        private string _companyCode;
        /// <summary>
        /// Set to true by the selector dialog's OK button and to false by Cancel. While true,
        /// choosing a group resets the run to the first one, and choosing a run reloads the
        /// timesheets.
        /// </summary>
        private bool _isShowDialog;
        /// <summary>
        /// Set for each loaded summary. It is true when every row is approved or the run is locked;
        /// it then keeps the approve button disabled and makes checkbox changes do nothing.
        /// </summary>
        private bool _allApprovedOrLocked;

        public ApproveTimeSheetFragment ()
		{
			Title = "APPROVE TIMESHEET";
		}

        /// <summary>
        /// The more-options menu, whose item opens the notify prompt, is attached only for users
        /// with access to new timesheets.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (DalroLioApplication.DalroLioAccessInfo.HasAccessToNewTimesheets)
            {
                SetupMenuForToolbar(Resource.Menu.menu_fragment_more_options);
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (DalroLioApplication.DalroLioAccessInfo.HasAccessToNewTimesheets)
            {
                inflater.Inflate(Resource.Menu.menu_fragment_more_options, menu);
            }
        }

        /// <summary>
        /// Only with access to new timesheets does this fragment receive toolbar item clicks
        /// through OnMenuItemClick.
        /// </summary>
        protected override void SetupMenuForToolbar(int? resId)
        {
            base.SetupMenuForToolbar(resId);
            if (DalroLioApplication.DalroLioAccessInfo.HasAccessToNewTimesheets)
            {
                DalroLioSupportActionBar.SetOnMenuItemClickListener(this);
            }
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menuResend:
                    // Without a loaded pay run there is no one to notify.
                    if (_payrunId != null)
                        ShowConfirmNotifyDialog("Are you sure you want to notify employees to enter their timesheets?");
                    return true;
                // Any other item falls through to the base options handling.
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Looks up every view used later and wires the approve button and row taps. OnCreateView
        /// calls it before any data request starts, so the data callbacks find these fields set.
        /// </summary>
        private void InitView(View view)
        {
            _warningMessage = view.FindViewById<LinearLayout>(Resource.Id.warningMessage);
            _warningMessageText = view.FindViewById<TextView>(Resource.Id.txtWarningMessage);
            _layoutMainApproveTimesheet = view.FindViewById<LinearLayout>(Resource.Id.layoutApproveTimesheet);
            _layoutOldApproveTimesheet = view.FindViewById<LinearLayout>(Resource.Id.layoutOldApproveTimesheet);
            _layoutAprroveTimesheetBlank = view.FindViewById<LinearLayout>(Resource.Id.aprroveTimeSheetBlank);
            _layoutAprroveButton = view.FindViewById<LinearLayout>(Resource.Id.layoutApproveButton);
            _txtSelectPayGroupApprove = view.FindViewById<TextView>(Resource.Id.txtSelectPayGroupApprove);
            _txtSelectPayrunAprrove = view.FindViewById<TextView>(Resource.Id.txtSelectPayrunApprove);
            _lvApproveTimesheet = view.FindViewById<ListView>(Resource.Id.approveTimesheetListView);
            _btnApproveTimesheet = view.FindViewById<Button>(Resource.Id.btnApproveTimesheet);
            _txtLinkApproveDalroLio = view.FindViewById<TextView>(Resource.Id.txtLinkApproveDalroLio);
            _btnApproveTimesheet.Click += OnClickApproveTimesheet;
            _lvApproveTimesheet.ItemClick += OnApproveTimesheetItemClick;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.approve_timesheet_layout, null);
            base.OnCreateView(inflater, container, savedInstanceState);
            InitView(view);

            // Users with access to new timesheets start the pay-run load, which chains to user
            // info and then the summary. Others get the older layout and only a country lookup to
            // fill its link.
            if (DalroLioApplication.DalroLioAccessInfo.HasAccessToNewTimesheets)
            {
                _layoutMainApproveTimesheet.Visibility = ViewStates.Visible;
                _layoutOldApproveTimesheet.Visibility = ViewStates.Gone;
                ShowProgressDialog("Loading data...");
                TimeSheet.GetManagerOnlinePayRuns(GetListPayRun, GetListPayRunFailure);
            }
            else
            {
                _layoutMainApproveTimesheet.Visibility = ViewStates.Gone;
                _layoutOldApproveTimesheet.Visibility = ViewStates.Visible;
                PublicHolidays.GetCountries(GetCountryDataSuccess, HandleException);
            }

            return view;
        }

        /// <summary>
        /// Sets the link for whichever of the two countries is flagged as default; if neither is,
        /// the link text stays as the layout has it. LinkMovementMethod makes the anchor tappable.
        /// </summary>
        private void GetCountryDataSuccess(IList<CountryInfo> countries)
        {
            if (countries.IsNotNullValue())
            {
                foreach (var item in countries)
                {
                    if (item.Name.Equals("New Zealand") && item.Default == true)
                    {
                        _txtLinkApproveDalroLio.TextFormatted = Html.FromHtml("<a href =\"http://www.payroll-nz.example/Payroll-Software-HRIS/Employee-Self-Service\">http://www.payroll-nz.example</a>");
                    }
                    else if (item.Name.Equals("Australia") && item.Default == true)
                    {
                        _txtLinkApproveDalroLio.TextFormatted = Html.FromHtml("<a href =\"http://www.payroll-au.example/Payroll-Software-HRIS/Employee-Self-Service\">http://www.payroll-au.example</a>");
                    }
                }
            }
            _txtLinkApproveDalroLio.MovementMethod = LinkMovementMethod.Instance;
            HideProgressDialog();
        }

        /// <summary>
        /// Entry point of the load chain. On a non-null list it builds the groups and picks the
        /// displayed group and run. It then requests user info, whose handler fetches the summary
        /// for _payrunId.
        /// </summary>
        protected void GetListPayRun(IList<OnlinePayRunInfo> listOnlinePayRun)
        {
            if (listOnlinePayRun.IsNotNullValue())
            {

                IList<OnlinePayRunInfo> tmpOnlinePayRuns = listOnlinePayRun;
                // Groups that hold an unlocked In Progress run have their Pending runs dropped.
                // Example: group A has an unlocked In Progress run and a Pending run, and group B
                // has only a Pending run. A keeps just its In Progress run, while B keeps its
                // Pending run.
                IList<string> dontIncludePending = listOnlinePayRun.Where(x => x.Status.Equals("In Progress") && !x.Locked).Select(x => x.PayGroupId).Distinct().ToList();
                if (dontIncludePending.Count > 0)
                {
                    tmpOnlinePayRuns = listOnlinePayRun.Where(x => !(x.Status.Equals("Pending") && dontIncludePending.Contains(x.PayGroupId))).ToList();
                }

                // The selectors become clickable only once runs have arrived, and their handlers
                // also require non-empty text.
                _txtSelectPayGroupApprove.Click += OnClickSelectPayGroup;
                _txtSelectPayrunAprrove.Click += OnClickSelectPayRun;

                GetListPayGroup(tmpOnlinePayRuns);
                // The first group in first-appearance order is the default group, and its newest
                // run by period end is the default run.
                var firstGroupEntry = _dictionaryPayRunByGroup.First();

                _onlinePayRuns = new List<OnlinePayRunInfo>(firstGroupEntry.Value);
                var currentPayRun = _onlinePayRuns.OrderByDescending(x => x.PeriodEndDate).First();

                // At the default positions, the first group and its newest run are shown directly.
                // Otherwise the stored positions are applied through UpdateUISelectPayGroup, which
                // rebuilds the ordered run list. _isShowDialog is still false here, so that path
                // does not fetch timesheets itself.
                if (PositionPayRunSelect == 1 && PositionPayGroupSelect == 0)
                {
                    _txtSelectPayGroupApprove.Text = string.Format("Pay Group: {0}", firstGroupEntry.Key.PayGroupName);
                    _txtSelectPayrunAprrove.Text = string.Format("PE {0}, Pay Run {1}", currentPayRun.PeriodEndDate.ToString("d MMM yyyy"), currentPayRun.Id);
                    _payrunId = currentPayRun.Id;
                    _payrunStatus = currentPayRun.Status;
                    _paygroupId = currentPayRun.PayGroupId;
                }
                else
                {
                    UpdateUISelectPayGroup();
                }
                // The summary request needs the company code from user info, so it waits for this
                // call.
                TimeSheet.GetUserInfo(ApiRequest.Username, GetUserInfo, GetListPayRunFailure);
            }
            else
            {
                // A null list leaves nothing to select, so the blank page is shown and the loading
                // dialog is closed.
                ShowBlankPage(true);
                HideProgressDialog();
            }
            
        }

        /// <summary>
        /// Rebuilds the group list and the group-to-runs map from scratch. GroupBy keeps groups in
        /// the order their first run appears, and each group's name comes from its first run.
        /// </summary>
        private void GetListPayGroup(IList<OnlinePayRunInfo> listOnlinePayRun)
        {
            // A reload on the same instance starts from no groups.
            _dictionaryPayRunByGroup.Clear();
            _listApprovePayGroup.Clear();
            var payRunsByGroupId = listOnlinePayRun.GroupBy(payrun => payrun.PayGroupId).ToList();
            foreach (var payRunGroup in payRunsByGroupId)
            {
                var payGroup = new PayGroup()
                {
                    PayGroupId = payRunGroup.First().PayGroupId,
                    PayGroupName = payRunGroup.First().PayGroup
                };

                IList<OnlinePayRunInfo> listPayrunByGroup = new List<OnlinePayRunInfo>();
                foreach (var payrun in payRunGroup)
                {
                    listPayrunByGroup.Add(payrun);
                }
                _dictionaryPayRunByGroup.Add(payGroup, listPayrunByGroup);
                _listApprovePayGroup.Add(payGroup);

            }
        }

        /// <summary>
        /// Adds a header entry, which is a run with only Status set and a null Id, followed by the
        /// runs with that status, newest first. Nothing is added for a status that has no runs.
        /// </summary>
        private void AppendPayRunsToOrderedList(string status)
        {
            var payruns = _onlinePayRuns.Where(x => x.Status.Equals(status))
                .OrderByDescending(x => x.PeriodEndDate)
                .ToList();
            if (payruns.Any())
            {
                _onlinePayRunsOrderedByStatus.Add(new OnlinePayRunInfo { Status = status });
                payruns.ForEach(x => _onlinePayRunsOrderedByStatus.Add(x));
            }
        }

        /// <summary>
        /// Orders the current group's runs as Pending, In Progress, Finalised, Closed, and a run
        /// with any other status is left out of the selector. Example: two Pending runs and one
        /// Closed run give [Pending header, newer Pending, older Pending, Closed header, Closed
        /// run].
        /// </summary>
        private void SortListPayRun()
        {
            _onlinePayRunsOrderedByStatus.Clear();
            AppendPayRunsToOrderedList("Pending");
            AppendPayRunsToOrderedList("In Progress");
            AppendPayRunsToOrderedList("Finalised");
            AppendPayRunsToOrderedList("Closed");
        }

        private void OnClickSelectPayGroup(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_txtSelectPayGroupApprove.Text))
            {
                ShowDialogForSelect("PayGroup");
            }
        }

        /// <summary>
        /// The run list is rebuilt before the dialog opens, so the dialog reflects the current
        /// group.
        /// </summary>
        private void OnClickSelectPayRun(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(_txtSelectPayrunAprrove.Text))
            {
                SortListPayRun();
                ShowDialogForSelect("PayRunApprove");
            }
        }

        /// <summary>
        /// Both selectors share one dialog layout, and typeSelect picks the title, the adapter and
        /// what OK applies. The pay-run dialog keeps the layout's own title text.
        /// </summary>
        private void ShowDialogForSelect(string typeSelect)
        {
            var alertLayout = Activity.LayoutInflater.Inflate(Resource.Layout.select_dialog_layout, null);
            TextView txtSelectText = (TextView)alertLayout.FindViewById(Resource.Id.txtSelectText);
            Button btnCancelDialog = (Button)alertLayout.FindViewById(Resource.Id.btnCancelDialog);
            Button btnOkDialog = (Button)alertLayout.FindViewById(Resource.Id.btnOkDialog);
            ListView lvPayRun = (ListView)alertLayout.FindViewById(Resource.Id.lvPayRun);

            if (!typeSelect.Equals("PayRunApprove"))
            {
                txtSelectText.Text = "Select Pay Group";
            }
            CreateAdapter(typeSelect, lvPayRun);
            CreateViewDialog(alertLayout, btnCancelDialog, btnOkDialog, typeSelect);
        }

        private void CreateAdapter(string typeSelect, ListView lvPayRun)
        {
            if (typeSelect.Equals("PayRunApprove"))
            {
                // The highlighted row is the entry whose Id equals _payrunId, or -1 when none
                // matches. Header entries have a null Id, so they never match a loaded run.
                var positonSelect = _onlinePayRunsOrderedByStatus.IndexOf(_onlinePayRunsOrderedByStatus.FirstOrDefault(payrun => payrun.Id == _payrunId));
                var approvePayrunAdapter = new PayRunListAdapter(Activity, _onlinePayRunsOrderedByStatus, positonSelect, typeSelect);
                lvPayRun.Adapter = approvePayrunAdapter;
            }
            else
            {
                // Same lookup for groups, matched on _paygroupId.
                var positonSelect = _listApprovePayGroup.IndexOf(_listApprovePayGroup.FirstOrDefault(payrun => payrun.PayGroupId == _paygroupId));
                var approvePayGroupAdapter = new PayGroupListAdapter(Activity, _listApprovePayGroup, positonSelect);
                lvPayRun.Adapter = approvePayGroupAdapter;
            }
        }

        private void CreateViewDialog(View alertLayout, Button btnCancelDialog, Button btnOkDialog, string typeSelect)
        {
            AlertDialog.Builder alert;
            // Devices below Lollipop get a different dialog theme.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                alert = new AlertDialog.Builder(Activity, Resource.Style.AppTheme_AlertDialogTheme);
            }
            else
            {
                alert = new AlertDialog.Builder(Activity, Resource.Style.AppTheme_AlertDialogTheme_Lollipop);
            }
            alert.SetView(alertLayout);
            // The dialog is not cancelable, so only Cancel or OK closes it, and each of them sets
            // _isShowDialog.
            alert.SetCancelable(false);
            AlertDialog dialog = alert.Create();
            InitEventButtonInDialog(dialog, btnCancelDialog, btnOkDialog, typeSelect);
        }

        private void InitEventButtonInDialog(AlertDialog dialogPayRun, Button btnCancelDialog, Button btnOkDialog, string typeSelect)
        {

            btnCancelDialog.Click += delegate (object obj, EventArgs ev)
            {
                _isShowDialog = false;
                dialogPayRun.Dismiss();
            };

            // OK applies the stored position for the dialog's type. With _isShowDialog now true,
            // the update resets the run or reloads the timesheets as described on that field.
            btnOkDialog.Click += delegate (object obj, EventArgs ev)
            {
                _isShowDialog = true;
                if (typeSelect.Equals("PayRunApprove"))
                {
                    UpdateUISelectPayRun();
                }
                else
                {
                    UpdateUISelectPayGroup();
                }
                dialogPayRun.Dismiss();
            };
            dialogPayRun.Show();
        }

        private void UpdateUISelectPayGroup()
        {
            // A stored group that no longer exists falls back to the first group.
            if (PositionPayGroupSelect >= _listApprovePayGroup.Count)
                PositionPayGroupSelect = 0;
            _txtSelectPayGroupApprove.Text = string.Format("Pay Group: {0}", _listApprovePayGroup[PositionPayGroupSelect].PayGroupName);
            _paygroupId = _listApprovePayGroup[PositionPayGroupSelect].PayGroupId;
            UpdateListPayRunByPayGroup();
        }

        /// <summary>
        /// Replaces the current group's runs from the map and re-sorts them. After a dialog choice
        /// the run goes back to position 1, the newest run under the first header.
        /// </summary>
        private void UpdateListPayRunByPayGroup()
        {
            if (_isShowDialog)
            {
                PositionPayRunSelect = 1;
            }

            _onlinePayRuns.Clear();
            _onlinePayRuns = new List<OnlinePayRunInfo>(_dictionaryPayRunByGroup[_listApprovePayGroup[PositionPayGroupSelect]]);
            SortListPayRun();

            UpdateUISelectPayRun();
        }

        private void UpdateUISelectPayRun()
        {
            // A stored run that is now past the end or a later header falls back to the first run.
            if (PositionPayRunSelect >= _onlinePayRunsOrderedByStatus.Count || (PositionPayRunSelect != 0 && _onlinePayRunsOrderedByStatus[PositionPayRunSelect].Id == null))
                PositionPayRunSelect = 1;
            // Example of the fallback above: with [Pending header, run, Closed header, run],
            // position 3 is a header and becomes 1, and position 5 is past the end and becomes 1.
            // A position of 0 points at a header and leaves the displayed run unchanged.
            if (PositionPayRunSelect != 0)
            {
                _txtSelectPayrunAprrove.Text = string.Format("PE {0}, Pay Run {1}", _onlinePayRunsOrderedByStatus[PositionPayRunSelect].PeriodEndDate.ToString("d MMM yyyy"), _onlinePayRunsOrderedByStatus[PositionPayRunSelect].Id.ToString());
                _payrunId = _onlinePayRunsOrderedByStatus[PositionPayRunSelect].Id.ToString();
                _payrunStatus = _onlinePayRunsOrderedByStatus[PositionPayRunSelect].Status;
                if (_isShowDialog)
                {
                    UpdateListTimesheetByPayRun();
                }
            }
        }

        /// <summary>
        /// Hides the loader and reports the error unless its text mentions Not Found or Internal
        /// Error. It then shows the blank page. Every step of the load chain uses it.
        /// </summary>
        public bool GetListPayRunFailure(Exception ex, string result) {
            HideProgressDialog();
            if (!result.Contains("Not Found") && !result.Contains("Internal Error")) {
                BaseActivity.HandleException(ex, result);
            }
            ShowBlankPage(true);
            return true;
        }

        /// <summary>
        /// A null user skips the summary request and goes straight to the blank page through
        /// GetListTimesheetApprove(null).
        /// </summary>
        private void GetUserInfo(UserInfo userInfo)
        {
            if (userInfo.IsNotNullValue())
            {
                _companyCode = userInfo.CompanyCode;
                TimeSheet.GetReporteeTimesheetSummary(int.Parse(_payrunId), _companyCode, GetListTimesheetApprove, GetListPayRunFailure);
            }
            else
            {
                GetListTimesheetApprove(null);
            }
        }

        /// <summary>
        /// Rows are ordered by status, then by trimmed name. The same list backs the adapter, so
        /// row positions in the list view index into it.
        /// </summary>
        protected void GetListTimesheetApprove(ReporteeTimesheet reporteeTimesheetData)
        {
            if (reporteeTimesheetData.IsNotNullValue())
            {
                if (reporteeTimesheetData.Rows.IsNotNullValue() && reporteeTimesheetData.Rows.Count > 0)
                {
                    _listApproveTimesheet = new List<Row>(reporteeTimesheetData.Rows.OrderBy(timesheet => timesheet.Status).ThenBy(timesheetName => timesheetName.Name.Trim()).ToList());
                    _btnApproveTimesheet.Text = "Approve All";
                    // The locked flag comes from the current group's run whose Id matches
                    // _payrunId.
                    _allApprovedOrLocked = _listApproveTimesheet.All(timesheet => timesheet.Status == TimesheetStatus.Approved) || _onlinePayRuns.First(payrun => payrun.Id == _payrunId).Locked;

                    _layoutAprroveButton.Visibility = ViewStates.Visible;
                    _adapterApproveTimesheet = new ApproveTimesheetListAdapter(Activity, _listApproveTimesheet);
                    _adapterApproveTimesheet.CheckBoxChanged += CheckBoxChanged;
                    _lvApproveTimesheet.Adapter = _adapterApproveTimesheet;
                    ShowBlankPage(false);
                    CheckInactive(_listApproveTimesheet);
                }
                else
                {
                    ShowBlankPage(true);
                }
            }
            else
            {
                ShowBlankPage(true);
            }

            // This is where the loading dialog started by any summary request closes.
            HideProgressDialog();

        }

        /// <summary>
        /// Collects inactive pay types and costings from the given rows, then sets the warning and
        /// the button. Pay-type warnings take precedence over costing warnings, and either one
        /// disables approval. With neither, the button is enabled unless everything is approved or
        /// locked.
        /// </summary>
        private void CheckInactive(IList<Row> approveTimesheetRows)
        {
            _inactivePayComponents = new Dictionary<string, HashSet<string>>();
            _inactiveCostBoxes = new Dictionary<string, HashSet<string>>();

            foreach (var approveTimesheetRow in approveTimesheetRows)
            {
                AddInvalidComponentsForWarning(approveTimesheetRow);
                AddInvalidCostBoxesForWarning(approveTimesheetRow);
            }

            _warningMessageText.Text = string.Empty;
            _warningMessage.Visibility = ViewStates.Gone;

            _btnApproveTimesheet.Enabled = !_allApprovedOrLocked;
            if (_inactivePayComponents.Any())
            {
                var message = "The following type of pay(s) are not available at the moment. Please ask your reportee(s) to remove the row(s) and save/submit: " + MessageHelper.CreateInactiveWarningMessage(_inactivePayComponents);
                _warningMessageText.Text = message;
                _warningMessage.Visibility = ViewStates.Visible;
                _btnApproveTimesheet.Enabled = false;
            }
            else if (_inactiveCostBoxes.Any())
            {
                var message = "The following costing(s) are not available at the moment. Please ask your reportee(s) to remove/edit the row(s) and save/submit: " + MessageHelper.CreateInactiveWarningMessage(_inactiveCostBoxes);
                _warningMessageText.Text = message;
                _warningMessage.Visibility = ViewStates.Visible;
                _btnApproveTimesheet.Enabled = false;
            }
        }

        /// <summary>
        /// A row counts only when it is flagged with an inactive costing, its cost box is not
        /// empty, and the helper can extract a leaf name using the &gt;&gt; separator.
        /// </summary>
        private void AddInvalidCostBoxesForWarning(Row row)
        {
            var cosboxValue = row.CostBox;
            string leafName;
            if (row.InactiveCostBox && !String.IsNullOrEmpty(cosboxValue) && MessageHelper.GetCostingLeafName(cosboxValue, ">>", out leafName))
            {
                AddInvalidToDictionary(ref _inactiveCostBoxes, leafName, row.Name);
            }
        }

        /// <summary>
        /// Every cell whose header is inactive or deleted records that header's name against the
        /// row's employee name.
        /// </summary>
        private void AddInvalidComponentsForWarning(Row row)
        {
            foreach (var cell in row.PgcpInfo.PGCPCells)
            {
                if (cell.Header.InactiveOrDeleted)
                {
                   AddInvalidToDictionary(ref _inactivePayComponents, cell.Header.Name, row.Name);
                }
            }
        }

        /// <summary>
        /// Creates the set for a key the first time the key is seen, and stores each employee name
        /// once per key. Example: two rows of the same employee that use one inactive pay type give
        /// that key a single name.
        /// </summary>
        private void AddInvalidToDictionary(ref Dictionary<string, HashSet<string>> dictionary, string key, string value)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, new HashSet<string>());
            }

            if (!dictionary[key].Contains(value))
            {
                dictionary[key].Add(value);
            }
        }

        /// <summary>
        /// The blank page and the approve button area are shown one at a time.
        /// </summary>
        private void ShowBlankPage(bool isShow) {
            if (isShow) {
                _layoutAprroveTimesheetBlank.Visibility = ViewStates.Visible;
                _layoutAprroveButton.Visibility = ViewStates.Gone;
            }
            else {
                _layoutAprroveTimesheetBlank.Visibility = ViewStates.Gone;
                _layoutAprroveButton.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Reloads the summary for the newly chosen run, reusing the company code fetched during
        /// the initial load.
        /// </summary>
        private void UpdateListTimesheetByPayRun()
        {
            ShowProgressDialog("Loading data...");
            TimeSheet.GetReporteeTimesheetSummary(int.Parse(_payrunId), _companyCode, GetListTimesheetApprove, GetListPayRunFailure);
        }

        private void OnApproveTimesheetItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The position indexes _listApproveTimesheet, which is the list given to the adapter.
            var approveTimesheet = _listApproveTimesheet[e.Position];
               HomeActivity homeActivity = Context as HomeActivity;
            if (homeActivity.IsNotNullValue())
            {
                // Opens the detail view with the run's id, status and locked flag. Nothing happens
                // when the context is not a HomeActivity.
                homeActivity.ShowApproveTimesheetDetailFragment(_payrunId, _payrunStatus, _onlinePayRuns.FirstOrDefault(payrun => payrun.Id == _payrunId).Locked, approveTimesheet);
            }
        }

        /// <summary>
        /// The adapter calls this with the checked rows. The button text set here also picks the
        /// branch in OnClickApproveTimesheet.
        /// </summary>
        public void CheckBoxChanged(IList<Row> approveTimesheetChecked)
        {
            if (_allApprovedOrLocked)
                return;

            if (approveTimesheetChecked.Count == 0)
            {
                _btnApproveTimesheet.Text = "Approve All";
                CheckInactive(_listApproveTimesheet);
            }
            else
            {
                _btnApproveTimesheet.Text = "Approve Selected";
                // Keeps every loaded row whose EmployeeId matches a checked row, so the warnings
                // cover only the selection. Example: checked rows for employees 5 and 9 select all
                // rows with id 5 or 9, each kept once after Distinct.
                var checkedTimesheets = approveTimesheetChecked.SelectMany(checkedRow => _listApproveTimesheet, (checkedRow, row) => new { checkedRow, row })
                                 .Where(a => a.checkedRow.EmployeeId == a.row.EmployeeId).Select(a => a.row).Distinct().ToList();
                CheckInactive(checkedTimesheets);
            }
        }

        private void OnClickApproveTimesheet(object sender, EventArgs e)
        {
            Button btnApproveTimesheet = sender as Button;
            var approveTimesheetModel = new ApproveTimesheetModel();
            approveTimesheetModel.DailyTimesheet.EmployeeDailyTimesheetValues = new List<DailyTimesheetInfo>();

            // The branch follows the button text. Approve All sends every loaded row, and any
            // other text sends only the rows the adapter reports as selected.
            if (btnApproveTimesheet.Text.Equals("Approve All"))
            {
                BaseActivity.SendGAEvent(new GAEvent()
                {
                    Action = GAEventAction.ApproveAllTimesheets,
                    Category = GAEventCategory.ApproveTimesheet,
                    Label = "Approve All Timesheets"
                });

                foreach (var approveTimesheet in _listApproveTimesheet)
                {
                    CheckNotSubmitTimesheet(approveTimesheetModel, approveTimesheet);
                }

                // Nothing is sent until the user confirms in the prompt.
                ShowWarningDialog(approveTimesheetModel, "Approve All", "Are you sure you want to approve all timesheet(s)?");
            }
            else
            {
                BaseActivity.SendGAEvent(new GAEvent()
                {
                    Action = GAEventAction.ApproveTimsheet,
                    Category = GAEventCategory.ApproveTimesheet,
                    Label = "Approve Timesheet"
                });

                foreach (var approveTimesheet in _adapterApproveTimesheet.GetSelectedApproveTimesheet())
                {
                    CheckNotSubmitTimesheet(approveTimesheetModel, approveTimesheet);
                }

                ShowWarningDialog(approveTimesheetModel, "Approve", "Are you sure you want to approve this timesheet?");
            }
        }

        /// <summary>
        /// Every row adds its employee code. A not-submitted row also adds its unsubmitted daily
        /// values, so they go along with the approval; rows in other states add only the code.
        /// </summary>
        private void CheckNotSubmitTimesheet(ApproveTimesheetModel approveTimesheetModel, Row approveTimesheet)
        {
            approveTimesheetModel.EmployeeCodes.Add(approveTimesheet.EmployeeCode);
            if (approveTimesheet.Status == TimesheetStatus.NotSubmitted)
            {
                if (approveTimesheet.UnsubmittedTimesheetValues.IsNotNullValue())
                {
                    if (approveTimesheet.UnsubmittedTimesheetValues.Count > 0)
                    {
                        foreach (var unsubmittedTimesheet in approveTimesheet.UnsubmittedTimesheetValues)
                        {
                            approveTimesheetModel.DailyTimesheet.EmployeeDailyTimesheetValues.Add(unsubmittedTimesheet);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a two-button prompt whose confirm label is typeApprove. Only confirm calls
        /// ApproveTimesheet, and Cancel does nothing.
        /// </summary>
        private void ShowWarningDialog(ApproveTimesheetModel approveTimesheetModel, string typeApprove, string message)
        {
            BaseActivity.ShowPrompt("Warning", message,
             (butnPop, press) => ApproveTimesheet(approveTimesheetModel),
             (butnPop, press) => { }, typeApprove, "Cancel");
        }

        /// <summary>
        /// Failures go through NotifyTimesheetFailure, which hides the loader but leaves the
        /// current list on screen.
        /// </summary>
        private void ApproveTimesheet(ApproveTimesheetModel approveTimesheetModel)
        {
            ShowProgressDialog("Loading data...");
            TimeSheet.ApproveTimesheet(int.Parse(_payrunId), approveTimesheetModel, AprroveTimesheetSuccess, NotifyTimesheetFailure);
        }

        /// <summary>
        /// The loader stays up until the reloaded summary reaches GetListTimesheetApprove, which
        /// refreshes the rows and the button state.
        /// </summary>
        private void AprroveTimesheetSuccess(string result)
        {
            Toast.MakeText(Context, "Timesheet has been approved.", ToastLength.Short).Show();
            TimeSheet.GetReporteeTimesheetSummary(int.Parse(_payrunId), _companyCode, GetListTimesheetApprove, GetListPayRunFailure);
        }

        private void ShowConfirmNotifyDialog(string message)
        {
            // The analytics event is sent when the prompt opens, whether or not the user confirms.
            // Yes sends the notification for the loaded run.
            BaseActivity.SendGAEvent(new GAEvent()
            {
                Action = GAEventAction.SendEmailNotifyTimesheets,
                Category = GAEventCategory.ApproveTimesheet,
                Label = "Send Email To Notify Timesheets"
            });

            BaseActivity.ShowPrompt("Warning", message,
                 (butnPop, press) => NotifyEmployeesTimesheet(int.Parse(_payrunId)),
                 (butnPop, press) => { }, "Yes", "No");
        }

        private void NotifyEmployeesTimesheet(int payrunId)
        {
            ShowProgressDialog("Loading data...");
            TimeSheet.NotifyEmployeesTimesheet(payrunId, NotifyTimesheetSuccess, NotifyTimesheetFailure);
        }

        /// <summary>
        /// Uses the same error filter as GetListPayRunFailure, but does not switch to the blank
        /// page.
        /// </summary>
        private bool NotifyTimesheetFailure(Exception ex, string result)
        {
            HideProgressDialog();
            if (!result.Contains("Not Found") && !result.Contains("Internal Error")) {
                BaseActivity.HandleException(ex, result);
            }
            return true;
        }

        /// <summary>
        /// Closes the loader started by NotifyEmployeesTimesheet and confirms with a short toast.
        /// </summary>
        private void NotifyTimesheetSuccess(string result)
        {
            HideProgressDialog();
            Toast.MakeText(Context, "Employees have been notified.", ToastLength.Short).Show();
        }
    }
}
