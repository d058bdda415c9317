/*
 * Shows a single daily timesheet entry so the user can create a new one, or edit or withdraw an
 * existing one, within a pay run. Loading is a chain of callbacks: OnCreateView reads the
 * arguments and requests the employee's home cost box. Its success handler then requests the pay
 * run's timesheet config, and that handler fills the pay type and costing spinners and attaches
 * the change handlers. The costing spinner holds a single item; the real choice is made in a
 * department dialog that shares its selection through the static IdDepartmentSelect. Saving merges
 * the entry into the passed-in work pattern list and either saves or submits it. Deleting sends
 * the entry's id to the delete service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalroLio.AndroidApp.Controls;
using DalroLio.AndroidApp.Controls.TimeSheet;
using DalroLio.AndroidApp.CustomControls;
using DalroLio.AndroidApp.Fragments.Dialogs;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using DalroLio.Core.ServiceAccessLayer.API;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using static DalroLio.AndroidApp.Controls.TimeSheet.DepartmentListAdapter;
using static DalroLio.Core.BusinessLayer.Extensions;

namespace DalroLio.AndroidApp.Fragments
{
    /// <summary>
    /// Besides the base fragment, it listens for toolbar menu clicks (the save action) and for the
    /// amount dialog's OK result.
    /// </summary>
    public class TimeSheetDetailFragment : BaseFragment, Toolbar.IOnMenuItemClickListener,
        LeaveAmountDialogFragment.IHoursDialogListener
    {
        private LinearLayout _timesheetLinearLayout;
        private LinearLayout _notificationMessage;

        private TextView _notificationMessageText,
            _txtDate,
            _txtAmount,
            _txtCommentTimesheet;

        private Spinner _spPayType,
            _spCosting;

        /// <summary>
        /// Static, so the selected department id outlives this instance and is shared by everything
        /// that reads it; 0 means no department is picked and the home costing applies.
        /// </summary>
        public static int IdDepartmentSelect { get; set; }
        /// <summary>
        /// Cleared by both department dialog buttons; nothing else in this class reads or sets it.
        /// </summary>
        public static bool NotFoundDepartment { get; set; }

        private BaseFragment _fragmentToShow;

        private Button _btnWithdrawTimeSheetOnEdit;

        private string _menuToSelect,
            _payrunId,
            _employeeId,
            _employeeCode;

        private bool _isNewTimesheet,
            _isSalaried;

        /// <summary>
        /// _originalIdDepartmentSelect holds the last committed department id; Cancel in the
        /// department dialog restores IdDepartmentSelect from it and OK overwrites it.
        /// </summary>
        private int _originalIdDepartmentSelect,
            _positionSelectTimesheet;

        private IMenu _actionBarMenu;

        /// <summary>
        /// Replaced by the config's pay components, with a placeholder inserted at index 0 so
        /// spinner positions match list indices.
        /// </summary>
        private IList<PayComponent> _listPayType = new List<PayComponent>();
        private IList<ChildrenModel> _listDepartmentShow = new List<ChildrenModel>();
        private IList<ChildrenModel> _listCosting = new List<ChildrenModel>();
        /// <summary>
        /// The other entries passed in by the caller; AddWorkPattern copies this list and adds or
        /// replaces the edited entry before sending it.
        /// </summary>
        private IList<DailyTimesheetInfo> _listWorkPattern = new List<DailyTimesheetInfo>();

        /// <summary>
        /// Pay run bounds come from the config's first and last day; _selectDateValue is the date
        /// that will be saved.
        /// </summary>
        private DateTime _startDayOfPayRun,
            _endDayOfPayRun,
            _selectDateValue;

        /// <summary>
        /// The entry being edited; the code checks it for null, and the edit-only paths read it
        /// without a check.
        /// </summary>
        private DailyTimesheetInfo _initialTimesheet;
        private HomeCostBoxInfo _homeCostBoxInfo;

        /// <summary>
        /// isMyTimesheet only affects the title: a new entry gets "New Timesheet" regardless,
        /// otherwise the flag picks between the two detail titles.
        /// </summary>
        public TimeSheetDetailFragment(bool isNewTimesheet, bool isMyTimesheet)
        {
            Title = isNewTimesheet ? "New Timesheet" :
                isMyTimesheet ? "My Timesheet Details" :
                "Approve Timesheet";
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Lets the fragment take part in options menu handling so the save toolbar item works.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.layout_timesheet_detail, container, false);
            _payrunId = Arguments.GetString("PayRunId");
            _employeeId = Arguments.GetString("EmployeeId");
            _employeeCode = Arguments.GetString("EmployeeCode");
            _isNewTimesheet = Arguments.GetBoolean("IsNewTimesheet");
            _isSalaried = Arguments.GetBoolean("IsSalaried");
            // Index of the edited entry inside the work pattern list (-1 for a saved entry);
            // AddWorkPattern replaces the item at this index when saving an edit.
            _positionSelectTimesheet = Arguments.GetInt("SelectTimesheet");
            // Complex objects travel in the bundle wrapped in JavaObjectWrapper and are cast back
            // to their .NET types here.
            _initialTimesheet = (Arguments.GetSerializable("InitialTimesheet") as JavaObjectWrapper)
                .Cast<DailyTimesheetInfo>();

            _listWorkPattern = (Arguments.GetSerializable("TimesheetWorkPattern") as JavaObjectWrapper)
                .Cast<IList<DailyTimesheetInfo>>();

            // Views are looked up before any request is started, so the callbacks below always
            // find their fields set.
            InitView(view);
            ShowProgressDialog("Loading data...");
            // Starts the load chain: home cost box first, then the timesheet config in
            // GetHomeCostBoxInfoSuccess, then view setup in GetTimesheetConfigSuccess; failures at
            // either step go to HandleException.
            TimeSheet.GetHomeCostBoxForEmployee(_employeeId, GetHomeCostBoxInfoSuccess, HandleException);
            SetupMenuForToolbar(Resource.Menu.layout_timesheet_detail_toolbar);
            return view;
        }

        private void GetHomeCostBoxInfoSuccess(HomeCostBoxInfo homeCostBoxInfo)
        {
            _homeCostBoxInfo = homeCostBoxInfo;
            // The config request waits for the home cost box because GetTimesheetConfigSuccess
            // filters departments by _homeCostBoxInfo.Id.
            TimeSheet.GetTimeSheetConfigObject(int.Parse(_payrunId), GetTimesheetConfigSuccess, HandleException);
        }

        /// <summary>
        /// Locks amount, comment and costing and shows the reason in the notification bar; the pay
        /// type and date are already locked for edits by InitViewEditTimesheet.
        /// </summary>
        private void DisableEdit(string errorMessage)
        {
            _txtAmount.Enabled = false;
            _txtCommentTimesheet.Enabled = false;
            _spCosting.Enabled = false;
            _notificationMessage.Visibility = ViewStates.Visible;
            _notificationMessageText.Text = errorMessage;
        }

        private void GetTimesheetConfigSuccess(TimesheetConfig timesheetConfig)
        {
            if (Extensions.IsNotNullValue(timesheetConfig))
            {
                // A config with no pay components or no days only hides the progress dialog; the
                // spinners get no adapters and no handlers are attached.
                if (Extensions.IsNullValue(timesheetConfig.PayComponents) || timesheetConfig.PayComponents.Count == 0 ||
                    Extensions.IsNullValue(timesheetConfig.Days) || timesheetConfig.Days.Count == 0)
                {
                    HideProgressDialog();
                    return;
                }

                // If the edited entry's pay type is no longer offered, it is appended so the
                // spinner can still display it, and editing is disabled.
                if (_initialTimesheet != null &&
                    timesheetConfig.PayComponents.All(paytype => _initialTimesheet.PayComponentId != paytype.Id))
                {
                    timesheetConfig.PayComponents.Add(new PayComponent
                    {
                        Id = _initialTimesheet.PayComponentId,
                        Name = _initialTimesheet.PayComponentName
                    });
                    DisableEdit("Please remove this entry as the pay type is not available.");
                }
                _listPayType = timesheetConfig.PayComponents;
                _startDayOfPayRun = timesheetConfig.Days.First().Day;
                _endDayOfPayRun = timesheetConfig.Days.Last().Day;

                if (Extensions.IsNotNullValue(timesheetConfig.HomeCostBox))
                {
                    // Fills _listDepartmentShow by ref from the home cost box children through
                    // CostingHelper.FlattenAndFilterInactive.
                    CostingHelper.FlattenAndFilterInactive(timesheetConfig.HomeCostBox.Children, ref _listDepartmentShow);
                }
                // The employee's own home cost box is dropped from the department list; choosing
                // it is done through the "no department" option, id 0.
                _listDepartmentShow = _listDepartmentShow
                    .Where(x => x.Id != _homeCostBoxInfo.Id)
                    .ToList();

                // Must run before InitViewEditTimesheet, which looks up the selected pay type's
                // index in the list after the placeholder has been inserted.
                SetupPayTypeSpinner();

                if (_isNewTimesheet)
                {
                    InitViewNewTimesheet();
                }
                else
                {
                    InitViewEditTimesheet();
                }

                // Handlers are attached only after the fields are filled, so filling the amount
                // and comment text does not trigger UpdateSaveButtonEnabled.
                InitEventForView();
            }

            HideProgressDialog();
        }

        public void InitView(View view)
        {
            _timesheetLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.llTimeSheetDetails);

            _txtDate = view.FindViewById<TextView>(Resource.Id.txtDate);
            _txtAmount = view.FindViewById<TextView>(Resource.Id.txtAmount);
            _spPayType = view.FindViewById<Spinner>(Resource.Id.spPayType);
            _spCosting = view.FindViewById<Spinner>(Resource.Id.spCosting);
            _txtCommentTimesheet = view.FindViewById<TextView>(Resource.Id.txtCommentTimesheet);
            _btnWithdrawTimeSheetOnEdit = view.FindViewById<Button>(Resource.Id.btnWithdrawTimeSheetOnEdit);
            _notificationMessage = view.FindViewById<LinearLayout>(Resource.Id.notificationBarTimesheetDetails);
            _notificationMessageText = view.FindViewById<TextView>(Resource.Id.notificationMessageTimesheetDetails);
            // Withdrawing only makes sense for an existing entry, so the button is hidden for a
            // new one.
            if (_isNewTimesheet)
            {
                _btnWithdrawTimeSheetOnEdit.Visibility = ViewStates.Gone;
            }
            else
            {
                _btnWithdrawTimeSheetOnEdit.Visibility = ViewStates.Visible;
            }
        }

        private void InitViewNewTimesheet()
        {
            // A new entry defaults to the first day of the pay run and to home costing (department
            // id 0).
            _txtDate.Text = _startDayOfPayRun.ToString("ddd, dd MMM yyyy");
            _selectDateValue = _startDayOfPayRun;
            _originalIdDepartmentSelect = 0;
            IdDepartmentSelect = _originalIdDepartmentSelect;

            SetupCostingSpinner(true);
        }

        private void InitViewEditTimesheet()
        {
            // Finds the position of the entry's pay type in the list that already holds the
            // placeholder, for example index 2 if it is the second real pay type.
            var indexPayType =
                _listPayType.IndexOf(
                    _listPayType.FirstOrDefault(paytype => paytype.Id.Equals(_initialTimesheet.PayComponentId)));
            _spPayType.SetSelection(indexPayType);

            _txtDate.Text = _initialTimesheet.Day.ToString("ddd, dd MMM yyyy");
            _selectDateValue = _initialTimesheet.Day;
            _spPayType.Enabled = false;
            _txtDate.Enabled = false;
            // Shows up to four decimals with thousands grouping, for example 1234.5 becomes
            // "1,234.5".
            _txtAmount.Text = _initialTimesheet.Value.ToString("#,##0.####");
            if (!string.IsNullOrEmpty(_initialTimesheet.Comments))
            {
                _txtCommentTimesheet.Text = _initialTimesheet.Comments;
            }

            // A stored cost box id means a department was chosen; it is parsed to an int to match
            // ChildrenModel ids.
            if (Extensions.IsNotNullValue(_initialTimesheet.HomeCostBoxId))
            {
                _originalIdDepartmentSelect = int.Parse(_initialTimesheet.HomeCostBoxId);
                IdDepartmentSelect = _originalIdDepartmentSelect;
                SetupCostingSpinner(false);
            }
            else
            {
                _originalIdDepartmentSelect = 0;
                IdDepartmentSelect = _originalIdDepartmentSelect;
                SetupCostingSpinner(true);
            }
        }

        public void InitEventForView()
        {
            // Tapping anywhere in the form while the comment box has focus hides the keyboard and
            // moves focus to the layout.
            _timesheetLinearLayout.Touch += (a, b) =>
            {
                if (_txtCommentTimesheet.HasFocus)
                {
                    HideKeyBoardByView(_timesheetLinearLayout);
                    _timesheetLinearLayout.RequestFocus();
                }
            };

            _txtDate.Click += (a, b) => { EditTimesheetDate(); };
            _spPayType.ItemSelected += PayTypeChanged;
            _txtAmount.Click += (a, b) =>
            {
                // An empty amount opens the dialog at 0; otherwise the current text is parsed as
                // the starting value.
                EditAmount("Amount", string.IsNullOrEmpty(_txtAmount.Text) ? 0 : double.Parse(_txtAmount.Text));
            };
            _txtAmount.TextChanged += AmountTextChanged;
            _spCosting.ItemSelected += CostingChanged;
            _spCosting.Touch += OnTouchSpinner;
            _txtCommentTimesheet.TextChanged += CommentTextChanged;
            _btnWithdrawTimeSheetOnEdit.Click += OnClickDeleteTimeSheet;
        }

        /// <summary>
        /// Shows LeaveAmountDialogFragment with the title and current value in its arguments; the
        /// chosen value comes back through OnHoursDialogOkClick.
        /// </summary>
        private void EditAmount(string amountTitle, double leaveAmount)
        {
            var leaveAmountDialogFragment = new LeaveAmountDialogFragment();
            var bundle = new Bundle();
            bundle.PutString("DialogTitle", amountTitle);
            bundle.PutDouble("Hours", leaveAmount);
            leaveAmountDialogFragment.Arguments = bundle;
            var ft = FragmentManager.BeginTransaction();
            ft.Add(leaveAmountDialogFragment, "HoursDialogFragment");
            ft.Commit();
        }

        public void OnHoursDialogOkClick(LeaveAmountDialogFragment dialog, decimal hoursValue)
        {
            // Writing the text fires AmountTextChanged, which recomputes the save button state;
            // for example 7.50 is shown as "7.5".
            _txtAmount.Text = hoursValue.ToString("0.####");
        }

        private void AmountTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateSaveButtonEnabled();
        }

        private void PayTypeChanged(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var currentValue = _spPayType.GetItemAtPosition(e.Position).Cast<PayComponent>();
            // Selecting the placeholder on a new entry leaves the save button unchanged; any other
            // selection re-evaluates it.
            if (int.Parse(currentValue.Id) == -1 && _isNewTimesheet)
            {
                return;
            }

            UpdateSaveButtonEnabled();
        }

        private void CostingChanged(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var currentValue = _spCosting.GetItemAtPosition(e.Position).Cast<ChildrenModel>();
            // Same rule as for pay type: the dummy costing on a new entry does not update the save
            // button.
            if (currentValue.Id == AndroidConstants.DummyIdChildrenModel && _isNewTimesheet)
            {
                return;
            }

            UpdateSaveButtonEnabled();
        }

        private void CommentTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateSaveButtonEnabled();

            // Over-long comments are cut to AndroidConstants.MaxLengthComment characters; setting
            // the trimmed text fires this handler again, but the length check then fails so it
            // does not loop.
            if (!string.IsNullOrEmpty(_txtCommentTimesheet.Text) && _txtCommentTimesheet.Text.Length > AndroidConstants.MaxLengthComment)
            {
                ShowAlertDialog("Please enter a comment with less than 255 characters.", null);
                _txtCommentTimesheet.Text = _txtCommentTimesheet.Text.Remove(AndroidConstants.MaxLengthComment);
                _txtCommentTimesheet.ClearFocus();
                HideKeyBoardByView(_txtCommentTimesheet);
            }
        }
        #region "Department selected Dialog"

        private void OnTouchSpinner(object sender, View.TouchEventArgs touchEventArgs)
        {
            var currentSpinner = sender as Spinner;
            // Reacting only to the Up action opens one dialog per tap instead of one per touch
            // event.
            if (touchEventArgs.Event.Action.Equals(MotionEventActions.Up) && currentSpinner.Equals(_spCosting))
            {
                ShowDepartmentDialog();
            }
        }

        private void ShowDepartmentDialog()
        {
            // The dialog is shown only when some department remains after filtering; otherwise an
            // alert is shown instead.
            if (Extensions.IsNotNullValue(_listDepartmentShow) && _listDepartmentShow.Count > 0)
            {
                View alertLayout = Activity.LayoutInflater.Inflate(Resource.Layout.viewdepartmentlistpopup, null);
                Button btnCancel = alertLayout.FindViewById<Button>(Resource.Id.btnCancelSelectDepartmentDialog);
                Button btnOk = alertLayout.FindViewById<Button>(Resource.Id.btnOkSelectDepartmentDialog);
                ListView lvDepartment = alertLayout.FindViewById<ListView>(Resource.Id.lvDepartments);
                RadioButton rbNoSelectDepartment =
                    alertLayout.FindViewById<RadioButton>(Resource.Id.rbNoSelectdepartment);
                // The "no department" radio starts checked when the current selection is 0,
                // meaning home costing.
                rbNoSelectDepartment.Checked = (IdDepartmentSelect == 0);
                TextView tvHome = alertLayout.FindViewById<TextView>(Resource.Id.tvDepartmentHomeCostBoxName);
                tvHome.Text = _homeCostBoxInfo.DisplayName;
                EditText txtSearchDepartment = alertLayout.FindViewById<EditText>(Resource.Id.txtSearchDepartment);
                txtSearchDepartment.EditorAction += SearchDepartmentEditor;
                DepartmentListAdapter departmentAdapter = new DepartmentListAdapter(Activity, _listDepartmentShow);
                // SelectedDepartmentId is given the department id, not a list index; the adapter
                // compares it against department ids.
                departmentAdapter.SelectedDepartmentId = IdDepartmentSelect;
                lvDepartment.Adapter = departmentAdapter;
                AddEventForSearchDialog(lvDepartment, departmentAdapter, rbNoSelectDepartment, txtSearchDepartment);
                InitViewSearchDialog(alertLayout, btnCancel, btnOk);
            }
            else
            {
                ShowAlertDialog("No departments found.", null);
            }
        }

        /// <summary>
        /// Keeps the "no department" radio and the list selection exclusive: picking a list item
        /// unchecks the radio, and clicking the radio resets both stored ids to 0 and redraws the
        /// list.
        /// </summary>
        private void AddEventForSearchDialog(ListView lvDepartment, DepartmentListAdapter departmentAdapter,
            RadioButton rbNoSelectDepartment, EditText txtSearchDepartment)
        {
            lvDepartment.ScrollStateChanged += (a, b) => { HideKeyBoardByView(lvDepartment); };

            departmentAdapter.RadioButtonChanged += (a) => { rbNoSelectDepartment.Checked = false; };
            rbNoSelectDepartment.Click += (a, b) =>
            {
                departmentAdapter.SelectedDepartmentId = 0;
                IdDepartmentSelect = 0;
                departmentAdapter.NotifyDataSetChanged();
            };
            txtSearchDepartment.TextChanged += (a, b) =>
            {
                SearchDepartmentChange(departmentAdapter, txtSearchDepartment);
            };
        }

        private void InitViewSearchDialog(View alertLayout, Button btnCancel, Button btnOk)
        {
            // Devices below Lollipop get the compat dialog style, newer ones the regular dialog
            // theme.
            AlertDialog.Builder builder = Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Lollipop ?
                new AlertDialog.Builder(Activity, Resource.Style.MyCompatDialog) :
                new AlertDialog.Builder(Activity, Resource.Style.DialogTheme);
            builder.SetView(alertLayout);
            // Not cancelable, so the dialog can only be closed through Cancel or OK, each of which
            // decides what happens to IdDepartmentSelect.
            builder.SetCancelable(false);
            var dialogDepartment = builder.Create();
            btnCancel.Click += (obj, ev) =>
            {
                // Cancel selection to unselect department and close alert
                NotFoundDepartment = false;
                IdDepartmentSelect = _originalIdDepartmentSelect;
                dialogDepartment.Dismiss();
            };
            btnOk.Click += (obj, ev) =>
            {
                // selecting of department and refresh spinner in timesheet detail into store change of department and close alert
                NotFoundDepartment = false;
                _originalIdDepartmentSelect = IdDepartmentSelect;
                // Rebuilds the costing spinner from the committed id: 0 shows the home costing
                // item, any other id shows that department.
                SetupCostingSpinner(IdDepartmentSelect == 0);
                dialogDepartment.Dismiss();
            };
            dialogDepartment.Show();
        }

        /// <summary>
        /// The Search key only hides the keyboard and consumes the event; filtering already runs on
        /// every text change.
        /// </summary>
        private void SearchDepartmentEditor(object sender, TextView.EditorActionEventArgs editorEvent)
        {
            EditText textSender = sender as EditText;
            editorEvent.Handled = false;
            if (editorEvent.ActionId == ImeAction.Search)
            {
                HideKeyBoardByView(textSender);
                editorEvent.Handled = true;
            }
        }

        private void HideKeyBoardByView(View view)
        {
            var inputManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            inputManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        private void SearchDepartmentChange(DepartmentListAdapter departmentAdapter, EditText txtSearchDepartment)
        {
            // Filtering runs on a thread pool thread, and any exception it throws is only written
            // to the console.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    departmentAdapter.Filter.InvokeFilter(txtSearchDepartment.Text);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Error: " + e.Message);
                }
            });
        }
        #endregion

        private void EditTimesheetDate()
        {
            // The picker opens on the current date and is limited to the pay run range, which
            // ValidateTimesheet checks again on save.
            var datePickerDialog =
                new DatePickerDialogFragment(BaseActivity, _selectDateValue, "", SetFromDateCallback,
                    CustomDatePickerDialog.DatePickerDialogType.From, _startDayOfPayRun, _endDayOfPayRun);
            datePickerDialog.Show(FragmentManager, null);
        }

        private void SetFromDateCallback(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            DatePicker dateSender = sender as DatePicker;
            // The date is applied only while the picker is shown.
            if (dateSender.IsShown)
            {
                // Android's month is zero-based, so MonthOfYear 0 becomes January here.
                var date = new DateTime(e.Year, e.MonthOfYear + 1, e.DayOfMonth);
                _txtDate.Text = date.ToString("ddd, dd MMM yyyy");
                _selectDateValue = date;
                UpdateSaveButtonEnabled();
            }
        }

        private void SetupSpinner(Spinner spinner, Java.Lang.Object[] items)
        {
            // Clears the left and right padding while keeping top and bottom, then installs the
            // shared spinner adapter over the wrapped items.
            spinner.SetPadding(0, spinner.PaddingTop, 0, spinner.PaddingBottom);
            var adapter = new DalroLioSpinnerAdapter(Activity, Resource.Layout.layout_spinner_dropdown_row, items);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner.Adapter = adapter;
        }

        private void SetupPayTypeSpinner()
        {
            // The placeholder uses AndroidConstants.DummyIdPayComponent, which ValidateTimesheet
            // rejects as "no pay type selected".
            var selectPayType = new PayComponent
            {
                Id = AndroidConstants.DummyIdPayComponent,
                Name = "Select Pay Type"
            };

            _listPayType.Insert(0, selectPayType);
            Java.Lang.Object[] payTypes = _listPayType
                .Select(type => new JavaObjectWrapper(type)).ToArray();
            SetupSpinner(_spPayType, payTypes);
        }

        private void SetupCostingSpinner(bool useHomeCosting)
        {
            // The costing spinner holds exactly one item: a dummy home costing entry, the selected
            // department, the edited entry's costing name, or a "Select Costing" placeholder.
            _listCosting.Clear();
            if (useHomeCosting)
            {
                AddDummyCosting(_homeCostBoxInfo.DisplayName + " (Home Costing)");
            }
            else if (Extensions.IsNotNullValue(_listDepartmentShow.FirstOrDefault(department => department.Id == IdDepartmentSelect)))
            {
                _listCosting.Add(_listDepartmentShow.FirstOrDefault(department => department.Id == IdDepartmentSelect));
            }
            else if (_initialTimesheet != null)
            {
                AddDummyCosting(_initialTimesheet.HomeCostBoxDisplayName);
                DisableEdit("Please remove this entry as the costing is not available.");
            }
            else
            {
                AddDummyCosting("Select Costing");
            }

            Java.Lang.Object[] listHomeCostingTypes = _listCosting
                .Select(costing => new JavaObjectWrapper(costing)).ToArray();
            SetupSpinner(_spCosting, listHomeCostingTypes);
        }

        /// <summary>
        /// Dummy items use AndroidConstants.DummyIdChildrenModel, which SaveTimeSheet turns into a
        /// null HomeCostBoxId.
        /// </summary>
        private void AddDummyCosting(string name)
        {
            var dummyHomeCosting = new ChildrenModel
            {
                Id = AndroidConstants.DummyIdChildrenModel,
                DisplayName = name
            };
            _listCosting.Add(dummyHomeCosting);
        }

        public override void OnResume()
        {
            base.OnResume();
            // The toolbar menu is set up again on resume so _actionBarMenu refers to the current
            // menu before save is disabled.
            SetupMenuForToolbar(Resource.Menu.layout_timesheet_detail_toolbar);
            DalroLioSupportActionBar.SetOnMenuItemClickListener(this);
            // Save always starts disabled and is enabled only by a change handler calling
            // UpdateSaveButtonEnabled.
            _actionBarMenu.FindItem(Resource.Id.action_save_timesheet_detail).SetEnabled(false);
        }

        protected override void SetupMenuForToolbar(int? resId)
        {
            base.SetupMenuForToolbar(resId);
            _actionBarMenu = DalroLioSupportActionBar.Menu;
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Resource.Id.action_save_timesheet_detail)
            {
                SaveButtonPressed();
                return true;
            }
            // Items other than save fall through to the base options handling.
            return base.OnOptionsItemSelected(item);
        }

        private void UpdateSaveButtonEnabled()
        {
            // An entry with inactive costing can never be saved; new entries can always be saved,
            // and validation happens on save; edits need an actual change.
            if (_initialTimesheet != null && _initialTimesheet.InactiveCosting)
            {
                _actionBarMenu.FindItem(Resource.Id.action_save_timesheet_detail).SetEnabled(false);
            }
            else if (_isNewTimesheet)
            {
                _actionBarMenu.FindItem(Resource.Id.action_save_timesheet_detail).SetEnabled(true);
            }
            else
            {
                _actionBarMenu.FindItem(Resource.Id.action_save_timesheet_detail).SetEnabled(HasTimesheetDetailsChanged());
            }
        }

        /// <summary>
        /// Compares the form with _initialTimesheet field by field; any one difference enables
        /// save.
        /// </summary>
        private bool HasTimesheetDetailsChanged()
        {
            // Compares numeric values rather than text, so an initial 7.5 and typed "7.50" count
            // as unchanged.
            var isChangeAmount = _initialTimesheet.Value != decimal.Parse(_txtAmount.Text)
                                 || string.IsNullOrEmpty(_txtAmount.Text);

            // Costing counts as changed in three cases: a department was set and now the dummy is
            // shown, none was set and now a department is shown, or both are departments with
            // different ids (for example "12" against 14).
            var isChangeCosting = !string.IsNullOrEmpty(_initialTimesheet.HomeCostBoxId)
                                    && _spCosting.SelectedItem.Cast<ChildrenModel>().Id == AndroidConstants.DummyIdChildrenModel
                                    || string.IsNullOrEmpty(_initialTimesheet.HomeCostBoxId)
                                    && _spCosting.SelectedItem.Cast<ChildrenModel>().Id != AndroidConstants.DummyIdChildrenModel
                                    || !string.IsNullOrEmpty(_initialTimesheet.HomeCostBoxId)
                                    && _spCosting.SelectedItem.Cast<ChildrenModel>().Id != AndroidConstants.DummyIdChildrenModel
                                    && !_initialTimesheet.HomeCostBoxId.Equals(_spCosting.SelectedItem.Cast<ChildrenModel>().Id.ToString());

            // Null and empty comments count as equal; otherwise a change is one side empty and the
            // other not, or both filled with different text.
            var isChangeComments = string.IsNullOrEmpty(_initialTimesheet.Comments) && !string.IsNullOrEmpty(_txtCommentTimesheet.Text)
                                    || !string.IsNullOrEmpty(_initialTimesheet.Comments) && string.IsNullOrEmpty(_txtCommentTimesheet.Text)
                                    || (!string.IsNullOrEmpty(_initialTimesheet.Comments)
                                       && (!string.IsNullOrEmpty(_txtCommentTimesheet.Text)
                                           && !_initialTimesheet.Comments.Equals(_txtCommentTimesheet.Text)));

            return isChangeAmount || isChangeCosting || isChangeComments;
        }
        #region "Save Timesheet"

        private void SaveButtonPressed()
        {
            // When time entries already exist on this day, the user must confirm first because
            // saving deletes them; Cancel does nothing.
            if (_initialTimesheet != null && _initialTimesheet.HasTimeEntry)
            {
                BaseActivity.ShowPrompt("Warning", "Time entries already exist on this day. If you choose to continue they will be deleted.", (a, b) => { SaveTimeSheet(); }, (a, b) => { }, "OK", "Cancel");
            }
            else
            {
                SaveTimeSheet();
            }
        }

        private void SaveTimeSheet()
        {
            ShowProgressDialog("Saving timesheet...");
            var payComponent = _spPayType.SelectedItem.Cast<PayComponent>();

            // New entries get no id and status "0"; edits keep the original id and status. The
            // dummy costing becomes a null cost box id, and comments are trimmed.
            var dailyTimesheetInfo = new DailyTimesheetInfo()
            {
                Id = _isNewTimesheet ? null : _initialTimesheet.Id,
                PayComponentId = _spPayType.SelectedItem.Cast<PayComponent>().Id,
                Value = string.IsNullOrEmpty(_txtAmount.Text) ? 0 : decimal.Parse(_txtAmount.Text),
                Day = _selectDateValue,
                Status = _isNewTimesheet ? "0" : _initialTimesheet.Status,
                EmployeeId = int.Parse(_employeeId),
                HomeCostBoxId = _spCosting.SelectedItem.Cast<ChildrenModel>().Id == AndroidConstants.DummyIdChildrenModel ? null :
                    _spCosting.SelectedItem.Cast<ChildrenModel>().Id.ToString(),
                Comments = _txtCommentTimesheet.Text.Trim()
            };

            var dailyTimesheet = new DailyTimesheet();
            string errorMessage;
            // Only a valid entry is merged into the work pattern and sent; otherwise the first
            // validation message is shown as an alert.
            if (ValidateTimesheet(dailyTimesheetInfo, payComponent, out errorMessage))
            {
                AddWorkPattern(dailyTimesheetInfo, dailyTimesheet);

                // New entries and entries with status "1" go through SaveTimeSheet; any other
                // status is sent through SubmitAllTimeSheet for this employee's code. Both paths
                // use the same callbacks.
                if (dailyTimesheetInfo.Status.Equals("1") || _isNewTimesheet)
                {
                    TimeSheet.SaveTimeSheet(int.Parse(_payrunId), dailyTimesheet, SaveTimesheetSuccess, SaveTimesheetFailure);
                }
                else
                {
                    var submitTimesheetModel = new SubmitTimesheetModel(dailyTimesheet, new List<string> { _employeeCode });
                    TimeSheet.SubmitAllTimeSheet(int.Parse(_payrunId), submitTimesheetModel, SaveTimesheetSuccess, SaveTimesheetFailure);
                }
            }
            else
            {
                ShowAlertDialog(errorMessage, null);
            }
        }

        private void AddWorkPattern(DailyTimesheetInfo dailyTimesheetInfo, DailyTimesheet dailyTimesheet)
        {
            // Works on a copy so _listWorkPattern is left as it was. For example, editing position
            // 1 of [a, b, c] sends [a, edited, c], while a new entry sends [a, b, c, new].
            if (_listWorkPattern.Count > 0)
            {
                dailyTimesheet.EmployeeDailyTimesheetValues =
                    new List<DailyTimesheetInfo>(_listWorkPattern);
                if (_isNewTimesheet || _positionSelectTimesheet < 0)
                {
                    dailyTimesheet.EmployeeDailyTimesheetValues.Add(dailyTimesheetInfo);
                }
                else
                {
                    dailyTimesheet.EmployeeDailyTimesheetValues.RemoveAt(_positionSelectTimesheet);
                    dailyTimesheet.EmployeeDailyTimesheetValues.Insert(_positionSelectTimesheet, dailyTimesheetInfo);
                }
            }
            else
            {
                dailyTimesheet.EmployeeDailyTimesheetValues =
                    new List<DailyTimesheetInfo>()
                    {
                        dailyTimesheetInfo
                    };
            }
        }

        /// <summary>
        /// Checks run in order and the first failure sets the message: pay type, date range,
        /// amount, comment length, then the salaried rule.
        /// </summary>
        private bool ValidateTimesheet(DailyTimesheetInfo dailyTimesheetInfo, PayComponent payComponentSelect, out string errorMessage)
        {
            bool result = true;
            if (dailyTimesheetInfo.PayComponentId.Equals(AndroidConstants.DummyIdPayComponent))
            {
                errorMessage = "Please select a pay type.";
                result = false;
            }
            else if (dailyTimesheetInfo.Day.Ticks < _startDayOfPayRun.Ticks || dailyTimesheetInfo.Day.Ticks > _endDayOfPayRun.Ticks)
            {
                errorMessage = "Please select date within a valid pay run date range.";
                result = false;
            }
            else if (dailyTimesheetInfo.Value.Equals(Decimal.MinValue) || dailyTimesheetInfo.Value == 0.0m)
            {
                errorMessage = "Please enter a valid timesheet amount.";
                result = false;
            }
            else if (dailyTimesheetInfo.Comments.Length > AndroidConstants.MaxLengthComment)
            {
                errorMessage = "Please enter a comment with less than 255 characters.";
                result = false;
            }
            else if (payComponentSelect.IsTimesheetBlankable && _isSalaried && _isNewTimesheet)
            {
                errorMessage = "Timesheet could not be saved.";
                result = false;
            }
            else
            {
                errorMessage = string.Empty;
            }
            return result;
        }

        private void SaveTimesheetSuccess(string result)
        {
            HideProgressDialog();
            if (_isNewTimesheet)
            {
                ShowToastMessage("Timesheet has been saved.", null);
            }
            else
            {
                ShowToastMessage("Timesheet has been updated.", null);
            }
            // After saving, the fragment registry decides which fragment and menu item to return
            // to.
            _fragmentToShow = FragmentRegistry.GetBackFragmentToShow(this, out _menuToSelect);
            ShowFragmentView(_fragmentToShow, _menuToSelect);
        }

        private bool SaveTimesheetFailure(Exception e, string message)
        {
            HideProgressDialog();
            // These two server messages are passed with the exception to
            // BaseActivity.HandleException; any other failure shows a generic alert. Every branch
            // returns true.
            if (message.Contains("Access denied") || message.Contains("A timesheet entry already exists for the same PGCP/day/costing/employee."))
            {
                BaseActivity.HandleException(e, message);
            }
            else
            {
                ShowAlertDialog("Timesheet could not be saved.", null);
            }
            return true;
        }
        #endregion

        #region "Delete TimeSheet"

        private void OnClickDeleteTimeSheet(object sender, EventArgs e)
        {
            EmployeeTimesheetDeleteModel dailyTimesheetsToDelete = new EmployeeTimesheetDeleteModel();

            string title = Resources.GetString(Resource.String.delete_timesheet);
            string message = Resources.GetString(Resource.String.sure_to_delete_timesheet);

            string okMessage = "Yes";
            string cancelMessage = "No";

            // If time entries exist on this day, the prompt warns that they will be deleted and
            // uses OK/Cancel instead of Yes/No.
            if (_initialTimesheet.HasTimeEntry)
            {
                message = "Time entries already exist on this day. If you choose to continue they will be deleted.";
                okMessage = "OK";
                cancelMessage = "Cancel";
            }

            BaseActivity.ShowPrompt(title, message, (a, b) =>
            {
                DeleteTimeSheet(dailyTimesheetsToDelete);
            }, (a, b) => { }, okMessage, cancelMessage);
        }

        private void DeleteTimeSheet(EmployeeTimesheetDeleteModel dailyTimesheetsToDelete)
        {
            // Only an entry with a stored id can be deleted; otherwise a "not found" alert is
            // shown and no request is made.
            if (!string.IsNullOrEmpty(_initialTimesheet.Id))
            {
                ShowProgressDialog("Updating...");
                dailyTimesheetsToDelete.EmployeeTimesheetValueIdsToDelete.Add(int.Parse(_initialTimesheet.Id));
                TimeSheet.DeleteTimeSheet(int.Parse(_payrunId), dailyTimesheetsToDelete, DeleteTimesheetSuccess, HandleException);
            }
            else
            {
                ShowAlertDialog(Resources.GetString(Resource.String.timesheet_has_not_been_found), null);
            }
        }

        private void DeleteTimesheetSuccess(string result)
        {
            HideProgressDialog();
            // A result of "400" is treated as "not found"; any other result counts as deleted and
            // returns to MyTimeSheetFragment, not to the registry's back target used after saving.
            if (result.Equals("400"))
            {
                ShowAlertDialog(Resources.GetString(Resource.String.timesheet_has_not_been_found), null);
            }
            else
            {
                ShowToastMessage(Resources.GetString(Resource.String.timesheet_has_been_deleted), null);
                ShowFragmentView(new MyTimeSheetFragment(), "MY TIMESHEET");
            }
        }
        #endregion
    }

}
