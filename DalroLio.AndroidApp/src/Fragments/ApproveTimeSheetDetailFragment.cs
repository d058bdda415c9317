/*
 * Shows one employee's non-zero daily timesheet rows for a pay run and lets a manager approve
 * them. OnCreateView reads the pay run id, status, lock flag and selected row from Arguments, then
 * asks for the daily timesheet. Its callback drops zero-value rows, adds leave rows and asks for
 * the timesheet config. The config callback resolves each row's pay component from the JSON,
 * gathers inactive pay components and costings into two sets, sorts the rows, binds the adapter
 * and shows any warning. Approving goes through a confirmation prompt, then the approve request,
 * then navigation back on success.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using DalroLio.Core.ServiceAccessLayer.API;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DalroLio.AndroidApp.Fragments
{
    public class ApproveTimeSheetDetailFragment : BaseFragment
    {
        private LinearLayout _layoutTimesheetApproveDetailBlank;
        private LinearLayout _layoutTimesheetApproveDetailMain;
        private Button _btnDetailTimesheetApprove;
        private ListView _lvDetailTimesheetApprove;
        private TextView _approveTimesheetDetailMessage;

        /// <summary>
        /// Rows shown in the list; after sorting, its order matches the adapter, so list positions
        /// index straight into it.
        /// </summary>
        private IList<DailyTimesheetInfo> _listDailyTimesheet;
        private Controls.TimeSheet.DetailApproveTimesheetListAdapter _adapterTimesheet;
        private string _payrunId;
        private string _payrunStatus;
        /// <summary>
        /// The employee row chosen on the previous screen; it supplies the employee code, the
        /// approval status and any unsubmitted values.
        /// </summary>
        private Row _approveTimesheet;
        private bool _isSalaried;
        private bool _isLocked;
        /// <summary>
        /// Raw timesheet config JSON, kept so each row can look up its pay component by id.
        /// </summary>
        private string _jsonTimesheetInfo;
        private BaseFragment _fragmentToShow;
        private string _menuToSelect;
        private HashSet<string> _inactivePayComponents;
        private HashSet<string> _inactiveCostBoxes;

        public ApproveTimeSheetDetailFragment() : base()
        {
            Title = "Approve Timesheet";
        }

        /// <summary>
        /// Callbacks and handlers touch these views, so this runs in OnCreateView before the daily
        /// timesheet request is issued.
        /// </summary>
        public void InitView(View view)
        {
            _approveTimesheetDetailMessage = view.FindViewById<TextView>(Resource.Id.TimesheetApproveDetailMessage);
            _layoutTimesheetApproveDetailMain = view.FindViewById<LinearLayout>(Resource.Id.LayoutTimesheetApproveDetailMain);
            _layoutTimesheetApproveDetailBlank = view.FindViewById<LinearLayout>(Resource.Id.LayoutTimesheetApproveDetailBlank);
            _btnDetailTimesheetApprove = view.FindViewById<Button>(Resource.Id.Timesheet_Approve_Detail_btn);
            _lvDetailTimesheetApprove = view.FindViewById<ListView>(Resource.Id.Timesheet_Approve_lv_Detail);

            _btnDetailTimesheetApprove.Click += OnClickApproveTimesheet;
            _lvDetailTimesheetApprove.ItemClick += OnApproveDetailItemClick;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.Timesheet_Approve_Detail_Fragment, container, false);
            _payrunId = Arguments.GetString("PayRunId");
            _payrunStatus = Arguments.GetString("PayrunStatus");
            _isLocked = Arguments.GetBoolean("PayrunLocked");
            // The selected row arrives wrapped in a JavaObjectWrapper and is unwrapped to a Row
            // here.
            _approveTimesheet = (Arguments.GetSerializable("ApproveTimesheet") as JavaObjectWrapper).Cast<Row>();
            InitView(view);
            ShowProgressDialog("Loading data...");
            // int.Parse throws if the PayRunId argument is not numeric; the progress dialog stays
            // open until a callback hides it.
            TimeSheet.GetDailyEmployeeTimesheet(int.Parse(_payrunId), _approveTimesheet.EmployeeCode, GetListDailyTimesheet, HandleException);
            _inactivePayComponents = new HashSet<string>();
            _inactiveCostBoxes = new HashSet<string>();
            return view;
        }

        /// <summary>
        /// A null or empty value list and an all-zero list both end on the blank page. Otherwise
        /// the zero rows are dropped, leave rows are appended and the config is requested next.
        /// </summary>
        private void GetListDailyTimesheet(DailyTimesheet dailyTimesheetData)
        {
            if (dailyTimesheetData.EmployeeDailyTimesheetValues.IsNotNullValue() && dailyTimesheetData.EmployeeDailyTimesheetValues.Count > 0)
            {
                // For example, values 0 and 0 give the blank page, while 0 and 7.5 keep only the
                // 7.5 row.
                if (dailyTimesheetData.EmployeeDailyTimesheetValues.All(timesheet => timesheet.Value == decimal.Zero))
                {
                    ShowBlankPage();
                    HideProgressDialog();
                    return;
                }

                _isSalaried = dailyTimesheetData.IsSalaried;
                _listDailyTimesheet = new List<DailyTimesheetInfo>(dailyTimesheetData.EmployeeDailyTimesheetValues.Where(timesheet => timesheet.Value != decimal.Zero));

                if (dailyTimesheetData.Leave.IsNotNullValue() && dailyTimesheetData.Leave.Count > 0)
                {
                    foreach (var leave in dailyTimesheetData.Leave)
                    {
                        // Leave rows take the leave hours as their value and a pay component built
                        // from the leave type name.
                        var leaveDailyTimesheetInfo = new DailyTimesheetInfo(leave.Day, leave.LeaveHours, new PayComponent(leave.LeaveTypeName), true);
                        _listDailyTimesheet.Add(leaveDailyTimesheetInfo);
                    }
                }

                _layoutTimesheetApproveDetailMain.Visibility = ViewStates.Visible;
                // Approval is offered only when the row is not already approved and the pay run is
                // not locked; ShowInactiveWarning can still turn it off later.
                _btnDetailTimesheetApprove.Enabled = _approveTimesheet.Status != TimesheetStatus.Approved && !_isLocked;
                // This second request is chained so the config arrives after the list exists; the
                // progress dialog stays up until its callback.
                TimeSheet.GetTimeSheetConfig(int.Parse(_payrunId), GetTimeSheetConfigData, HandleException);
            }
            else
            {
                ShowBlankPage();
                HideProgressDialog();
            }
        }

        /// <summary>
        /// Orders by day, then by pay component name, so it must run after GetPayComponentData has
        /// filled PayComponentData.
        /// </summary>
        private void SortListTimesheet()
        {
            _listDailyTimesheet = _listDailyTimesheet.OrderBy(timesheet => timesheet.Day).ThenBy(timesheetName => timesheetName.PayComponentData.Name).ToList();
        }

        /// <summary>
        /// The adapter is built only after every row has its pay type resolved. The warning runs
        /// last so its disabling overrides the enable state set in GetListDailyTimesheet.
        /// </summary>
        private void GetTimeSheetConfigData(string timeSheetConfigData)
        {
            _jsonTimesheetInfo = timeSheetConfigData;

            foreach (var timeSheetInfo in _listDailyTimesheet)
            {
                // Every row is resolved and checked for inactive costings, whether or not it has a
                // home costing display name.
                GetPayComponentData(timeSheetInfo);
                CheckForInactiveCostBoxes(timeSheetInfo);
            }

            // Sorting happens before the adapter is built, so the adapter and
            // OnApproveDetailItemClick see the same order.
            SortListTimesheet();
            _adapterTimesheet = new Controls.TimeSheet.DetailApproveTimesheetListAdapter(Activity, _listDailyTimesheet, _isSalaried, _payrunStatus, _isLocked);
            _lvDetailTimesheetApprove.Adapter = _adapterTimesheet;
            HideProgressDialog();
            ShowInactiveWarning();
        }

        /// <summary>
        /// Only rows flagged InactiveCosting that have a costing name are recorded. The leaf
        /// display name comes from MessageHelper with "-&gt;" as the separator, and a row is
        /// skipped when that helper returns false.
        /// </summary>
        private void CheckForInactiveCostBoxes(DailyTimesheetInfo timeSheetInfo)
        {
            if (!timeSheetInfo.InactiveCosting || string.IsNullOrEmpty(timeSheetInfo.CostingName))
            {
                return;
            }

            string costBoxDisplayName;
            if (!MessageHelper.GetCostingLeafName(timeSheetInfo.CostingName, "->", out costBoxDisplayName))
            {
                return;
            }

            // Duplicate display names collapse to one entry, so each costing is listed once in the
            // warning.
            if (!_inactiveCostBoxes.Contains(costBoxDisplayName))
            {
                _inactiveCostBoxes.Add(costBoxDisplayName);
            }
        }

        /// <summary>
        /// Pay components take priority. When both sets have entries, only the pay component
        /// message shows, because of the early return. Either message disables the approve button.
        /// </summary>
        private void ShowInactiveWarning()
        {
            if (_inactivePayComponents.Any())
            {
                _approveTimesheetDetailMessage.Text =
                    "The following type of pay(s) are not available at the moment. Please ask your reportee to remove the row(s) and save/submit: " +
                    string.Join(", ", _inactivePayComponents.ToList());
                _btnDetailTimesheetApprove.Enabled = false;
                return;
            }

            if (_inactiveCostBoxes.Any())
            {
                _approveTimesheetDetailMessage.Text =
                    "The following costing(s) are not available at the moment. Please ask your reportee(s) to remove/edit the row(s) and save/submit: " +
                    string.Join(", ", _inactiveCostBoxes.ToList());
                _btnDetailTimesheetApprove.Enabled = false;
            }
        }

        /// <summary>
        /// Rows without a PayComponentId keep their existing PayComponentData, which covers leave
        /// rows whose component was set when they were built. The stored JSON is parsed again for
        /// each row, and the row id is matched as a string against each entry's "Id" in the
        /// "PayComponents" array.
        /// </summary>
        private void GetPayComponentData(DailyTimesheetInfo timeSheetInfo)
        {
            if (timeSheetInfo.PayComponentId.IsNotNullValue())
            {
                var timeSheetInfoJson = JObject.Parse(_jsonTimesheetInfo);
                var payComponent =
                    timeSheetInfoJson["PayComponents"].Values<JObject>()
                        .FirstOrDefault(x => x["Id"].Value<string>() == timeSheetInfo.PayComponentId);

                // An id missing from the config marks the component as inactive. For example, a
                // row with id "12" that is absent from the config gets a placeholder named from
                // its PayComponentName, and that name joins the inactive set.
                if (payComponent == null)
                {
                    var payComponentData = new PayComponent(timeSheetInfo.PayComponentName);
                    timeSheetInfo.PayComponentData = payComponentData;

                    if (!_inactivePayComponents.Contains(payComponentData.Name))
                    {
                        _inactivePayComponents.Add(payComponentData.Name);
                    }
                }
                else
                {
                    timeSheetInfo.PayComponentData = payComponent.ToObject<PayComponent>();
                }
            }
        }

        private void ShowBlankPage()
        {
            _layoutTimesheetApproveDetailMain.Visibility = ViewStates.Gone;
            _layoutTimesheetApproveDetailBlank.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Logs an analytics event, then builds an approval model for this one employee.
        /// </summary>
        private void OnClickApproveTimesheet(object sender, EventArgs e)
        {
            BaseActivity.SendGAEvent(new GAEvent
            {
                Action = GAEventAction.ApproveTimsheet,
                Category = GAEventCategory.ApproveTimesheet,
                Label = "Approve Timesheet"
            });
            var approveTimesheetModel = new ApproveTimesheetModel();
            approveTimesheetModel.EmployeeCodes.Add(_approveTimesheet.EmployeeCode);

            //Send timesheet if unsubmitted
            if (_approveTimesheet.Status == TimesheetStatus.SaveOnly && _approveTimesheet.UnsubmittedTimesheetValues.IsNotNullValue() && _approveTimesheet.UnsubmittedTimesheetValues.Count > 0)
            {
                approveTimesheetModel.DailyTimesheet.EmployeeDailyTimesheetValues = new List<DailyTimesheetInfo>(_approveTimesheet.UnsubmittedTimesheetValues);
            }
            var messageApprove = "Approve";
            ShowWarningDialog(approveTimesheetModel, messageApprove, "Are you sure you want to approve this timesheet?");
        }

        /// <summary>
        /// The approve request is issued only from the confirm callback; cancel does nothing.
        /// typeApprove is the confirm button text.
        /// </summary>
        private void ShowWarningDialog(ApproveTimesheetModel approveTimesheetModel, string typeApprove, string message)
        {
            BaseActivity.ShowPrompt("Warning", message,
                (a, b) =>
                {
                    ApproveTimesheet(approveTimesheetModel);
                },
                (a, b) =>
                {

                }, typeApprove, "Cancel");
        }

        private void ApproveTimesheet(ApproveTimesheetModel approveTimesheetModel)
        {

            // The progress dialog is hidden in the failure path, while the success path navigates
            // away instead.
            ShowProgressDialog("Loading data...");
            TimeSheet.ApproveTimesheet(int.Parse(_payrunId), approveTimesheetModel, ApproveTimesheetSuccess, ApproveTimesheetFailure);
        }


        private void ApproveTimesheetSuccess(string result)
        {
            Toast.MakeText(Context, "Timesheet has been approved.", ToastLength.Short).Show();
            // FragmentRegistry picks the fragment to go back to and returns the menu entry to
            // select through the out parameter.
            _fragmentToShow = FragmentRegistry.GetBackFragmentToShow(this, out _menuToSelect);
            ShowFragmentView(_fragmentToShow, _menuToSelect);
        }

        /// <summary>
        /// Results containing "Not Found" or "Internal Error" are passed over silently after the
        /// dialog is hidden; other errors go to the activity's handler. True is returned in every
        /// case.
        /// </summary>
        private bool ApproveTimesheetFailure(Exception ex, string result)
        {
            HideProgressDialog();
            if (!result.Contains("Not Found") && !result.Contains("Internal Error"))
            {
                BaseActivity.HandleException(ex, result);
            }
            return true;
        }

        private void OnApproveDetailItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The click position indexes the sorted list directly. Rows whose CheckHidden is set,
            // and rows with empty comments, do nothing.
            var timeSheetData = _listDailyTimesheet[e.Position];
            if (!timeSheetData.CheckHidden)
            {
                if (!string.IsNullOrEmpty(timeSheetData.Comments))
                {
                    ShowAlertDialogWithTitle("Comment", timeSheetData.Comments, null);
                }
            }
        }
    }
}
