/*
 * Shows one status's leave requests (pending, approved or withdrawn) in an expandable list grouped
 * by employee, and lets a manager approve or withdraw selected or all pending requests. The static
 * factory filters and indexes the employee data and packs it into the fragment's arguments;
 * OnCreateView unpacks it, wires the buttons only for a manager's pending view, then builds the
 * list adapter. Each converted employee's leave-date texts are also recorded by employee name in
 * one of three static dictionaries shared across instances. Approve and withdraw turn the
 * adapter's selected (key, request) pairs into update requests, check projected balances before
 * approving, send them through Leave.ApproveLeaveRequests and on success open
 * ApproveLeaveFragment.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Animation;
using System.Linq;
using DalroLio.AndroidApp.Controls.LeaveRequest;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.Core.ServiceAccessLayer.API;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;
using ViewStates = Android.Views.ViewStates;

namespace DalroLio.AndroidApp.Fragments
{
    public class LeavePageFragment : BaseFragment
    {
        private View _view;
        /// <summary>
        /// Keys are the positions 0..n-1 given by ConvertToDataSource; the adapter gets this same
        /// dictionary, so the keys it returns with selected requests can be used here to look up
        /// the employee name and code.
        /// </summary>
        private Dictionary<int, LeaveRequestData> _leaveRequestData;
        private ExpandableListView _listView;
        private LeaveRequestBaseAdapter _adapter;
        private Button _approveAllButton;
        private Button _approveButton;
        private Button _withdrawButton;
        private LinearLayout _buttonToolbar;
        private LinearLayout _approveAllButtonToolbar;
        private bool _isMyLeave;
        private string _leaveRequestStatus;
        private GAEvent _gaEvent;
        /// <summary>
        /// Static, so one dictionary is shared by every instance of this fragment; ConvertDataShare
        /// fills it with employee name mapped to that employee's leave-date texts for the pending
        /// status.
        /// </summary>
        public static Dictionary<string, List<string>> PendingLeaveRequests
        {
            get
            {
                return _pendingLeaveRequests;
            }
            set
            {
                _pendingLeaveRequests = value;
            }
        }

        public static Dictionary<string, List<string>> ApprovedLeaveRequests {
            get {
                return _approvedLeaveRequests;
            }
            set
            {
                _approvedLeaveRequests = value;
            }
        }

        public static Dictionary<string, List<string>> WithdrawnLeaveRequests {
            get {
                return _withdrawnLeaveRequests;
            }
            set {
                _withdrawnLeaveRequests = value;
            }
        }
        /// <summary>
        /// Created once per type and never replaced by this class; entries stay between fragment
        /// instances unless AddDataForListShare clears them in my-leave mode.
        /// </summary>
        private static Dictionary<string, List<string>> _pendingLeaveRequests = new Dictionary<string, List<string>>();
        private static Dictionary<string, List<string>> _approvedLeaveRequests = new Dictionary<string, List<string>>();
        private static Dictionary<string, List<string>> _withdrawnLeaveRequests = new Dictionary<string, List<string>>();

        public LeavePageFragment()
        {
            Title = "APPROVE LEAVE";
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = inflater.Inflate(Resource.Layout.LeaveApprovalBaseFragment, null);

            _listView = _view.FindViewById<ExpandableListView>(Resource.Id.leave_approval_listView);
            _approveAllButton = _view.FindViewById<Button>(Resource.Id.approve_all_button);
            _buttonToolbar = _view.FindViewById<LinearLayout>(Resource.Id.button_toolbar);
            _approveAllButtonToolbar = _view.FindViewById<LinearLayout>(Resource.Id.approve_all_button_toolbar);
            _approveButton = _buttonToolbar.FindViewById<Button>(Resource.Id.approve_button);
            _withdrawButton = _buttonToolbar.FindViewById<Button>(Resource.Id.withdraw_button);

            // Arguments is only set by CreateLeavePageFragment, so a fragment built with the bare
            // constructor has no arguments and this line fails; the key names must match the ones
            // written there.
            _leaveRequestData = (Arguments.GetSerializable("LeaveRequests") as JavaObjectWrapper).Cast<Dictionary<int, LeaveRequestData>>();
            _gaEvent = new GAEvent
            {
                Category = GAEventCategory.ApproveLeave
            };
            // The LayoutTransition animates the toolbar swaps done by UpdateButtonVisibility, and
            // is only attached on API levels above IceCreamSandwichMr1.
            if (global::Android.OS.Build.VERSION.SdkInt > BuildVersionCodes.IceCreamSandwichMr1)
            {
                var frameLay = _view.FindViewById<LinearLayout>(Resource.Id.main_toolbar);
                var transition = new LayoutTransition();
                frameLay.LayoutTransition = transition;
            }
            _isMyLeave = Arguments.GetBoolean("IsMyLeave", false);
            _leaveRequestStatus = Arguments.GetString("LeaveRequestStatus");
            // Handlers are attached only for a manager (not my leave) viewing the pending status
            // with at least one pending request; otherwise the approve-all toolbar keeps its
            // layout state and the three buttons do nothing.
            if (_isMyLeave == false)
            {
                if (_leaveRequestStatus.Equals(LeaveStatus.Pending.ToString()))
                {
                    // Flattens every employee's requests and keeps the pending ones, e.g.
                    // employees with 0 and 2 pending requests give a count of 2, which shows the
                    // approve-all toolbar.
                    var pendingLeaveRequestInfo = _leaveRequestData.Values.SelectMany(listRequest => listRequest.LeaveRequests, (listRequest, request) =>
                   new { listRequest, request }).Where(a => a.request.Status.Equals(LeaveStatus.Pending.ToString())).Select(x => x.request).ToList();

                    if (pendingLeaveRequestInfo.Count > 0)
                    {
                        _approveAllButtonToolbar.Visibility = ViewStates.Visible;
                        _approveAllButton.Click += ApproveAllButtonOnClick;
                        _approveButton.Click += ApproveButtonOnClick;
                        _withdrawButton.Click += WithdrawButtonOnClick;
                    }
                }
            }

            SetupLeaveRequestListView();

            return _view;
        }

        private void SetupLeaveRequestListView()
        {
            HideProgressDialog();
            // In my-leave mode only the first entry is converted, whether or not it has requests,
            // because of the break; in manager mode each employee with at least one request is
            // converted.
            foreach (LeaveRequestData data in _leaveRequestData.Values)
            {
                if (_isMyLeave)
                {
                    ConvertDataShare(data);
                    break;
                }
                else if (!_isMyLeave && data.LeaveRequests.Count > 0)
                {
                    ConvertDataShare(data);
                }
            }
            _adapter = new LeaveRequestBaseAdapter(Activity, _leaveRequestData, _isMyLeave, _leaveRequestStatus);

            _listView.SetAdapter(_adapter);

            // Only groups that have children are expanded, so employees whose filtered list is
            // empty stay collapsed.
            for (int i = 0; i < _adapter.GroupCount; i++)
            {
                if (_adapter.GetChildrenCount(i) != 0)
                {
                    _listView.ExpandGroup(i);
                }
            }
            // Subscribed after the list is built and expanded; the adapter reports whether every
            // checkbox is now unchecked, and that flag picks the visible toolbar.
            _adapter.CheckBoxChanged += UpdateButtonVisibility;
        }

        /// <summary>
        /// Only the list matching _leaveRequestStatus ever gets entries, e.g. status "Approved"
        /// with two requests puts two GetLeaveDateShare texts into approveValueShare, stored under
        /// the employee name in ApprovedLeaveRequests; a status matching none of the three stores
        /// nothing.
        /// </summary>
        public void ConvertDataShare(LeaveRequestData data)
        {
            List<string> pendingValueShare = new List<string>();
            List<string> approveValueShare = new List<string>();
            List<string> withdrawValueShare = new List<string>();

                foreach (var x in data.LeaveRequests)
                {
                    if (_leaveRequestStatus.Equals(LeaveStatus.Pending.ToString()))
                    {
                        pendingValueShare.Add(x.GetLeaveDateShare());
                    }
                    else if (_leaveRequestStatus.Equals(LeaveStatus.Approved.ToString()))
                    {
                        approveValueShare.Add(x.GetLeaveDateShare());
                    }
                    else if (_leaveRequestStatus.Equals(LeaveStatus.Withdrawn.ToString()))
                    {
                        withdrawValueShare.Add(x.GetLeaveDateShare());
                    }
                }

                if (_leaveRequestStatus.Equals(LeaveStatus.Pending.ToString()))
                {
                    AddDataForListShare(data, pendingValueShare, PendingLeaveRequests);
                }
                else if (_leaveRequestStatus.Equals(LeaveStatus.Approved.ToString()))
                {
                    AddDataForListShare(data, approveValueShare, ApprovedLeaveRequests);
                }
                else if (_leaveRequestStatus.Equals(LeaveStatus.Withdrawn.ToString()))
                {
                    AddDataForListShare(data, withdrawValueShare, WithdrawnLeaveRequests);                    
                }

        }

        private void AddDataForListShare(LeaveRequestData data, List<string> listValueShare, Dictionary<string, List<string>> dictionaryShare)
        {
            if (_isMyLeave) {
                dictionaryShare.Clear();
            }
            // An employee name that is already a key gets the new list. With _isMyLeave the
            // dictionary is cleared first, so it holds exactly one entry.
            dictionaryShare[data.EmployeeName] = listValueShare;
        }

        /// <summary>
        /// The bundle keys "LeaveRequests", "LeaveRequestStatus" and "IsMyLeave" are the ones
        /// OnCreateView reads; the data is filtered before it is wrapped for PutSerializable.
        /// </summary>
        public static LeavePageFragment CreateLeavePageFragment(IList<LeaveRequestData> leaveRequestData, string leaveRequestStatus, bool isMyLeave)
        {
            LeavePageFragment fragment = new LeavePageFragment();
            Bundle bundle = new Bundle();

            bundle.PutSerializable("LeaveRequests", new JavaObjectWrapper(ConvertToDataSource(leaveRequestData, leaveRequestStatus)));
            bundle.PutString("LeaveRequestStatus", leaveRequestStatus);
            bundle.PutBoolean("IsMyLeave", isMyLeave);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Builds new LeaveRequestData copies, leaving the input objects unchanged, each holding
        /// only requests whose Status string equals leaveRequestStatus, sorted by StartDate. Every
        /// employee gets an entry even with no matching requests, e.g. input [A, B] where B has
        /// none gives {0: A filtered, 1: B with an empty list}.
        /// </summary>
        public static Dictionary<int, LeaveRequestData> ConvertToDataSource(IList<LeaveRequestData> leaveRequestData, string leaveRequestStatus)
        {
            Dictionary<int, LeaveRequestData> dataSource = new Dictionary<int, LeaveRequestData>();
            int counter = 0;
            foreach (var data in leaveRequestData)
            {
                dataSource[counter] = new LeaveRequestData
                {
                    EmployeeCode = data.EmployeeCode,
                    EmployeeName = data.EmployeeName,
                    EmployeeId = data.EmployeeId,
                    IsProxyReportee = data.IsProxyReportee,
                    LeaveRequests = data.LeaveRequests.Where(x => x.Status.Equals(leaveRequestStatus)).OrderBy(x => x.StartDate).ToList()
                };
                counter++;
            }
            return dataSource;
        }

        /// <summary>
        /// Exactly one of the two toolbars is visible after each call: approve-all when nothing is
        /// checked, approve/withdraw when something is.
        /// </summary>
        public void UpdateButtonVisibility(bool allUnchecked)
        {
            if (allUnchecked)
            {
                _buttonToolbar.Visibility = ViewStates.Gone;
                _approveAllButtonToolbar.Visibility = ViewStates.Visible;
            }
            else
            {
                _approveAllButtonToolbar.Visibility = ViewStates.Gone;
                _buttonToolbar.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The analytics fields set here are only sent by the success callbacks, so a cancelled or
        /// failed approval sends nothing.
        /// </summary>
        private void ApproveAllButtonOnClick(object sender, EventArgs e)
        {
            HideProgressDialog();

            // _gaEvent is one shared object; each click overwrites Action and Label, and the
            // success callback sends whatever the last click set.
            _gaEvent.Action = GAEventAction.ApproveLeave;
            _gaEvent.Label = _approveAllButton.Text;

            ApproveAll();
        }

        /// <summary>
        /// Empty override, so BaseFragment's RemoveMenuOnStop does nothing for this fragment.
        /// </summary>
        protected override void RemoveMenuOnStop() { }
        
        /// <summary>
        /// The selected requests come as (group key, request) pairs; the key is used later to find
        /// the employee data.
        /// </summary>
        private void ApproveButtonOnClick(object sender, EventArgs e)
        {
            var selectedLeaveRequests = _adapter.GetSelectedLeaveRequests();

            _gaEvent.Action = GAEventAction.ApproveLeave;
            _gaEvent.Label = _approveButton.Text;

            ShowNegativeBalanceWarningDialog(selectedLeaveRequests);
        }

        /// <summary>
        /// Requests count as negative only when they have a projected balance and that balance
        /// minus the leave taken is below zero. With no such request, the selected path (null
        /// callback) approves at once, while the approve-all path runs the callback to ask its own
        /// confirmation. With one or more, a warning is shown and that separate confirmation is
        /// skipped.
        /// </summary>
        private void ShowNegativeBalanceWarningDialog(IList<KeyValuePair<int, LeaveRequestInfo>> leaveRequestsToApprove, Action noNegativeBalanceRequest = null)
        {
            var balanceBelowZeroLeaveRequests = leaveRequestsToApprove.Where(x => x.Value.HasProjectedLeaveBalance && x.Value.GetProjectedBalanceReducedByLeaveTaken() < 0).ToList();

            if (balanceBelowZeroLeaveRequests.Count > 0)
            {
                var msg = string.Empty;
                if (balanceBelowZeroLeaveRequests.Count == 1)
                {
                    msg = string.Format("The leave request would exceed this employee's {0} balance of {1}.",
                        balanceBelowZeroLeaveRequests[0].Value.LeaveTypeSummary.Name,
                        balanceBelowZeroLeaveRequests[0].Value.GetProjectedBalanceDisplayText());
                }
                else
                {
                    // Distinct keeps one "Name (Code)" line per employee, e.g. two negative
                    // requests from the same employee give a single line.
                    var employeeNames = string.Join("\n", balanceBelowZeroLeaveRequests.Select(x => string.Format("{0} ({1})",
                                                                                                                    _leaveRequestData[x.Key].EmployeeName,
                                                                                                                    _leaveRequestData[x.Key].EmployeeCode)).Distinct());
                    // The {1} placeholder reads "the selected" for selected approvals and "all"
                    // when called from ApproveAll.
                    msg = string.Format("Are you sure you want to approve {1} leave requests? \n\nThe following employee(s) have negative leave balance: \n\n{0}" +
                                        "\nYou may withdraw or approve leave requests for an individual instead.", employeeNames, noNegativeBalanceRequest == null ? "the selected" : "all");
                }

                // The positive label is "APPROVE ALL" only for the approve-all path with two or
                // more negative requests; otherwise "APPROVE". The cancel button closes the dialog
                // without action.
                new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogTheme).SetTitle ("Warning").SetMessage(msg).SetNegativeButton(Resources.GetString(Resource.String.CancelButtonText).ToUpper(), delegate { })
                    .SetPositiveButton(balanceBelowZeroLeaveRequests.Count == 1 || noNegativeBalanceRequest == null ? "Approve".ToUpper() : "APPROVE ALL",
                                       delegate
                                           {
                                            // Approves the whole list passed in, including
                                            // requests whose balance stays at or above zero, not
                                            // only the flagged ones.
                                            ChangeLeaveRequestStatus(leaveRequestsToApprove, LeaveStatus.Approved);
                                           })
                    .Show();
            }
            else
            {
                if (noNegativeBalanceRequest == null)
                {
                    ChangeLeaveRequestStatus(leaveRequestsToApprove, LeaveStatus.Approved);
                }
                else
                {
                    noNegativeBalanceRequest();
                }
            }
        }

        /// <summary>
        /// The selection is captured when the button is clicked, before the prompt, so the prompt's
        /// Yes acts on that captured list; No does nothing.
        /// </summary>
        private void WithdrawButtonOnClick(object sender, EventArgs e)
        {
            var leaveRequestsToWithdraw = _adapter.GetSelectedLeaveRequests();

            _gaEvent.Action = GAEventAction.WithdrawLeave;
            _gaEvent.Label = _withdrawButton.Text;
                
            BaseActivity.ShowPrompt("Withdraw Leave", "Are you sure you would like to withdraw the selected leave requests?",
                                    (a, b) =>
                                        {
                                            ChangeLeaveRequestStatus(leaveRequestsToWithdraw, LeaveStatus.Withdrawn);
                                        },
                                    (a, b) =>
                                        {
                                        }, 
                                        "Yes", "No" );
        }

        /// <summary>
        /// Builds one DalroLioLeaveRequest per pair from the request and its employee, sets the new
        /// Status string and picks the success callback. Any status but Approved or Withdrawn
        /// throws NotSupportedException; an empty list shows an alert such as "There are no leave
        /// requests to withdraw" and sends nothing.
        /// </summary>
        private void ChangeLeaveRequestStatus(IList<KeyValuePair<int, LeaveRequestInfo>> leaveRequests, LeaveStatus status)
        {
            string action;
            Action<string> callback;
            // This list holds the requests for both approve and withdraw.
            var leaveRequestsToUpdate = new List<DalroLioLeaveRequest>();
            foreach (var leaveRequest in leaveRequests)
            {
                // The key must exist in _leaveRequestData; keys from the adapter and from
                // ApproveAll both come from this dictionary.
                leaveRequestsToUpdate.Add(DalroLioLeaveRequest.Create(leaveRequest.Value, _leaveRequestData[leaveRequest.Key]));
            }

            switch (status)
            {
                case LeaveStatus.Approved:
                    action = "approve";
                    leaveRequestsToUpdate.ForEach(x => x.Status = LeaveStatus.Approved.ToString());
                    callback = ApproveSuccess;
                    break;

                case LeaveStatus.Withdrawn:
                    action = "withdraw";
                    leaveRequestsToUpdate.ForEach(x => x.Status = LeaveStatus.Withdrawn.ToString());
                    callback = WithdrawSuccess;
                    break;

                default:
                    throw new NotSupportedException();
            }

            if (leaveRequestsToUpdate.Count > 0)
            {
                // Both approve and withdraw go through Leave.ApproveLeaveRequests; the Status
                // already set on each request tells them apart. The success callbacks hide this
                // progress dialog.
                ShowProgressDialog("Updating...");
                    Leave.ApproveLeaveRequests(leaveRequestsToUpdate, callback, HandleException);
            }
            else
            {
                ShowAlertDialog(string.Format("There are no leave requests to {0}", action), null);
            }
        }
        /// <summary>
        /// Hides the progress dialog, confirms with a toast, sends the analytics event prepared at
        /// click time, then replaces the view with a new ApproveLeaveFragment.
        /// </summary>
        private void ApproveSuccess(string result) 
        {           
            HideProgressDialog();
            ShowToastMessage("Leave request(s) have been approved", null);

            BaseActivity.SendGAEvent(_gaEvent);
            ShowFragmentView(new ApproveLeaveFragment(), "APPROVE LEAVE");
        }
        /// <summary>
        /// Same sequence as ApproveSuccess with the withdrawn message; the event's Action was set
        /// to WithdrawLeave by WithdrawButtonOnClick.
        /// </summary>
        private void WithdrawSuccess(string result) 
        {
            HideProgressDialog();
            ShowToastMessage("Leave request(s) have been withdrawn", null);

            BaseActivity.SendGAEvent(_gaEvent);
            ShowFragmentView(new ApproveLeaveFragment(), "APPROVE LEAVE");
        }
        /// <summary>
        /// Collects every pending request across all employees with its group key, then passes a
        /// callback so the extra "Approve all" confirmation appears only when no request would go
        /// below zero.
        /// </summary>
        private void ApproveAll() {
            var pendingRequestInfoList = new List<KeyValuePair<int, LeaveRequestInfo>>();
            foreach (var x in _leaveRequestData) {
                foreach (LeaveRequestInfo request in x.Value.LeaveRequests) {
                    if (request.Status == LeaveStatus.Pending.ToString()) {
                        pendingRequestInfoList.Add(new KeyValuePair<int, LeaveRequestInfo>(x.Key, request));
                    }
                }
            }

            ShowNegativeBalanceWarningDialog(pendingRequestInfoList, ()=> ShowApproveAllWarning(pendingRequestInfoList));
        }

        /// <summary>
        /// The list captured here is approved as a whole when the user taps Approve; cancel closes
        /// the dialog without changes.
        /// </summary>
        private void ShowApproveAllWarning(List<KeyValuePair<int, LeaveRequestInfo>> leaveRequests)
        {
            var builder = new AlertDialog.Builder(Activity);
            builder.SetMessage("Approve all leave requests?");
            builder.SetPositiveButton("Approve", (a, b) => {
                ChangeLeaveRequestStatus(leaveRequests, LeaveStatus.Approved);
            });
            builder.SetNegativeButton(Resource.String.CancelButtonText, (a, b) => { });
            var dialog = builder.Create();
            dialog.Show();
        }
    }
}
