/*
 * Shows one leave request, either the user's own or a reportee's, lets it be edited, and saves it,
 * shares it or attaches a photo to it. Loading is a chain of callbacks: leave types, then leave
 * reasons, then the work pattern for the months the dates span, and only then is the detail layout
 * inflated and filled. Two request objects are kept. The one stored in the fragment arguments is
 * the baseline, and _viewLeaveRequest is the copy that every spinner, date picker and text handler
 * edits, so comparing the two drives the save item. Saving validates the copy and checks it
 * against the projected balance unless it is being withdrawn. It then creates or updates the
 * request and may offer to assign a proxy before navigating back. Attaching a photo goes through a
 * permission check, a camera or gallery activity, a scale-choice dialog and a size check before
 * the file is set on the copy.
 */
#pragma warning disable 612
using System;
using Android.Content.PM;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Android.Database;
using DalroLio.AndroidApp.Controls;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using DalroLio.Core.BusinessLayer.Constants;
using DalroLio.Core.ServiceAccessLayer;
using DalroLio.AndroidApp.Fragments.Dialogs;
using DalroLio.AndroidApp.Helper;
using DalroLio.AndroidApp.Controls.MyProfile;
using DalroLio.AndroidApp.Controls.LeaveRequest;
using DalroLio.Core.BusinessLayer;
using API = DalroLio.Core.ServiceAccessLayer.API;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Model.AssignProxy;

namespace DalroLio.AndroidApp.Fragments
{
    /// <summary>
    /// Besides being a fragment, it receives the leave-amount dialog result, dialog button and row
    /// clicks, touches, toolbar menu clicks and view clicks; each of these callbacks lands in a
    /// method below.
    /// </summary>
    public class LeaveRequestDetailFragment : BaseFragment, LeaveAmountDialogFragment.IHoursDialogListener, IDialogInterfaceOnClickListener, View.IOnTouchListener, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener, View.IOnClickListener
    {
        /// <summary>
        /// Set true when a camera or gallery activity starts. It is cleared by the scale-option
        /// handlers, the scale dialog's Cancel, the image error dialog, or a delayed task after
        /// TimeOutSelectingPhoto seconds, whichever comes first.
        /// </summary>
        public bool IsPickingPhoto { get; set; }

        /// <summary>
        /// Set true while a runtime permission request is outstanding; only the delayed task clears
        /// it, after TimeOutSelectingPhoto seconds, not the permission result.
        /// </summary>
        public bool IsRequestingPermission { get; set; }

        private ScrollView _view;
        private View _leaveRequestView;
        private TextView _hoursLabelView;    //"Hours"
        private TextView _daysLabelView;     //"Days"
        private TextView _weeksLabelView;    //"Weeks"
        private TextView _fromTextView;
        private TextView _toTextView;
        private TextView _hoursTextView;
        private TextView _daysTextView;
        private TextView _weeksTextView;
        private EditText _commentTextView;
        private TextView _balanceTextView;

        private Spinner _leaveTypeSpinner;
        private Spinner _statusSpinner;
        private Spinner _leaveReasonSpinner;

        private ImageView _attachPhotoImageView;
        private ImageView _cancelAttachPhotoImageView;

        private RelativeLayout _hoursLayout;
        private RelativeLayout _daysLayout;
        private RelativeLayout _weeksLayout;
        private RelativeLayout _balanceLayout;
        private LinearLayout _leaveRequestLayout;
        private IMenu _actionBarMenu;

        /// <summary>
        /// Work pattern days for the span recorded in _loadedWorkPatternStartDate and
        /// _loadedWorkPatternEndDate. It stays null until the first load returns, and
        /// UpdateLeaveHoursDaysAndWeeksVisibility does nothing while it is null.
        /// </summary>
        private IList<WorkPatternByDay> _workPatternsByDay;
        /// <summary>
        /// Standard weekly hours used to turn work pattern hours into weeks.
        /// _standardHoursEffectiveDate is the day after the leave end date they were requested for,
        /// and a mismatch makes UpdateLeaveAmountFromWorkPattern fetch them again.
        /// </summary>
        private StandardHoursPerWeek _standardHoursPerWeek;
        private DateTime _standardHoursEffectiveDate;
        /// <summary>
        /// Month-aligned range of the latest LoadWorkPattern call, recorded when the request is
        /// sent rather than when it returns.
        /// </summary>
        private DateTime _loadedWorkPatternStartDate;
        private DateTime _loadedWorkPatternEndDate;

        private IList<LeaveReasonsForLeaveType> _leaveReasonsForLeaveType;
        private IList<LeaveTypeSummary> _leaveTypes;
        /// <summary>
        /// The editable copy of InitialLeaveRequest; every handler writes here and saving sends
        /// this object.
        /// </summary>
        private DalroLioLeaveRequest _viewLeaveRequest;
        /// <summary>
        /// Which spinner the open radio list belongs to, and the index it points at. They are set
        /// in OnSpinnerTouch, moved by OnClick(IDialogInterface, int) and applied in
        /// SetRadioListDialogValueCallback. For leave types the index leaves out the placeholder
        /// row.
        /// </summary>
        private SpinnerType _currentSpinner;
        private int _currentlySelectedItemIndex;
        /// <summary>
        /// Read from the arguments; only used as a line in the shared message for a reportee.
        /// </summary>
        private string _nameApproveLeave;
        private List<EmployeeAssignProxy> _listAssignProxy;
        private ArrayAdapter _autoAdapter;
        /// <summary>
        /// Navigation target after a new request is saved. It is held in fields because the
        /// assign-proxy dialogs navigate later, from their own callbacks.
        /// </summary>
        private string _menuToSelect;
        private BaseFragment _fragmentToShow;
        private AssignProxyShowDialog _assignProxyShow;
        /// <summary>
        /// Balance entry matched by end date in GetProjectedLeaveBalanceCallback.
        /// </summary>
        private AccruedLeave _projectedLeaveBalance;
        private AlertDialog _scaleOptionsDialog;

        /// <summary>
        /// Seconds after which IsPickingPhoto and IsRequestingPermission are forced back to false.
        /// </summary>
        private const int TimeOutSelectingPhoto = 30;
        /// <summary>
        /// Compared with lower-cased unit strings in GetProjectedLeaveBalanceCallback, unlike the
        /// capitalised "Weeks", "Days" and "Hours" literals used elsewhere.
        /// </summary>
        private const string WeeksUnit = "weeks";
        private const string DaysUnit = "days";
        /// <summary>
        /// Leave type id that IsLeaveRequestAnnualLeaveInWeeks treats as annual leave for the
        /// weeks-to-hours balance conversion.
        /// </summary>
        private const int AnnualLeaveLeaveTypeId = 1;

        /// <summary>
        /// Local path of the chosen or captured image. An empty value makes OnPaperclipClicked show
        /// the stored document by id instead.
        /// </summary>
        private string _choseImagePath;
        /// <summary>
        /// Content URI of the same image, used as the source when the scaled copies are built.
        /// </summary>
        private Android.Net.Uri _choseImageUri;
        /// <summary>
        /// Fixed file in the app's external files directory. The camera writes its capture here
        /// through a FileProvider URI and OnSelectedImage reads it back. Each access builds a new
        /// File object for the same path.
        /// </summary>
        private Java.IO.File TempImageFile => new Java.IO.File(Context.GetExternalFilesDir(null), "SelvavanLeaveRequestAttachment.jpg");

        /// <summary>
        /// Each access unwraps the request held in the fragment arguments; the wrapper hands back the
        /// same object, so changes made through one read (such as in SetInitialLeaveHours) show up
        /// in later reads. It is the baseline that HasLeaveRequestDetailsChanged compares against.
        /// </summary>
        private DalroLioLeaveRequest InitialLeaveRequest => (Arguments.GetSerializable("InitialLeaveRequest") as JavaObjectWrapper)
                .Cast<DalroLioLeaveRequest>();

        /// <summary>
        /// Only sets the title. The request and the IsMyLeave, IsNewLeave and NameApproveLeave
        /// values must be supplied through Arguments before the view is created.
        /// </summary>
        public LeaveRequestDetailFragment(bool isNewLeaveRequest, bool isMyLeave)
        {
            Title = isNewLeaveRequest ? "New Leave Request" : (isMyLeave ? "My Leave Request Details" : "Reportee Leave Request Details");
        }

        /// <summary>
        /// Parameterless constructor the Android framework uses when it recreates the fragment; the
        /// title is not set on this path.
        /// </summary>
        public LeaveRequestDetailFragment()
        {
        }

        /// <summary>
        /// Returns the empty scroll view at once and starts the loading chain.
        /// CreateLeaveRequestDetailsView inflates the detail layout into it later, once leave
        /// types, reasons and possibly the work pattern have arrived, and hides the progress dialog
        /// shown here at its end.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = (ScrollView)inflater.Inflate(Resource.Layout.LeaveRequestForReportee_Layout, null);
            _nameApproveLeave = Arguments.GetString("NameApproveLeave");
            ShowProgressDialog("Loading data...");

            // Own leave passes employee id 0 and a reportee's leave passes the request's
            // EmployeeId; LoadWorkPattern makes the same split.
            if (Arguments.GetBoolean("IsMyLeave"))
            {
                API.Leave.GetAvailableLeaveTypes(GetLeaveTypesCallback, HandleException, 0);
            }
            else
            {
                API.Leave.GetAvailableLeaveTypes(GetLeaveTypesCallback, HandleException, InitialLeaveRequest.EmployeeId);
            }

            return _view;
        }

        /// <summary>
        /// The toolbar menu is rebuilt on every resume: the save menu for a new request, the share
        /// menu for an existing one. The overridden SetupMenuForToolbar also caches the menu in
        /// _actionBarMenu, which every save-item update relies on.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (Arguments.GetBoolean("IsNewLeave"))
            {
                SetupMenuForToolbar(Resource.Menu.BlueSaveMenu);
            }
            else
            {
                SetupMenuForToolbar(Resource.Menu.BlueShareMenu);
            }
            DalroLioSupportActionBar.SetOnMenuItemClickListener(this);
        }

        /// <summary>
        /// Keeps the request's Unit in step with its leave type; passing null clears the type and
        /// leaves an empty unit.
        /// </summary>
        private void SetLeaveType(DalroLioLeaveRequest leaveRequest, LeaveTypeSummary leaveTypeSummary)
        {
            leaveRequest.LeaveTypeSummary = leaveTypeSummary;
            UpdateLeaveUnit(leaveRequest, leaveTypeSummary);
        }

        private void UpdateLeaveUnit(DalroLioLeaveRequest leaveRequest, LeaveTypeSummary leaveTypeSummary)
        {
            leaveRequest.Unit = leaveTypeSummary != null ? GetUnit(leaveTypeSummary) : string.Empty;
        }

        /// <summary>
        /// Runs at the end of the loading chain. The baseline request is adjusted first: its leave
        /// type is resolved to the loaded instance and a new request gets starting amounts. Only
        /// then is it copied, so those adjustments belong to the baseline rather than counting as
        /// edits.
        /// </summary>
        private void CreateLeaveRequestDetailsView()
        {
            // Surround the content with the leave detail layout
            var inflater = LayoutInflater.From(BaseActivity);
            // With _view as root, the detail layout is attached inside the scroll view and the
            // root is returned, so FindViewById below searches the whole tree.
            _leaveRequestView = inflater.Inflate(Resource.Layout.LeaveRequestDetail_Layout, _view);

            // Find controls
            _hoursLabelView = _leaveRequestView.FindViewById<TextView>(Resource.Id.HoursLabelView);
            _daysLabelView = _leaveRequestView.FindViewById<TextView>(Resource.Id.DaysLabelView);
            _weeksLabelView = _leaveRequestView.FindViewById<TextView>(Resource.Id.WeeksLabelView);
            _fromTextView = _leaveRequestView.FindViewById<TextView>(Resource.Id.FromTextView);
            _toTextView = _leaveRequestView.FindViewById<TextView>(Resource.Id.ToTextView);
            _hoursTextView = _leaveRequestView.FindViewById<TextView>(Resource.Id.HoursTextView);
            _daysTextView = _leaveRequestView.FindViewById<TextView>(Resource.Id.DaysTextView);
            _weeksTextView = _leaveRequestView.FindViewById<TextView>(Resource.Id.WeeksTextView);
            _balanceTextView = _leaveRequestView.FindViewById<TextView>(Resource.Id.BalanceTextView);
            _commentTextView = _leaveRequestView.FindViewById<EditText>(Resource.Id.CommentTextView);

            _leaveTypeSpinner = _leaveRequestView.FindViewById<Spinner>(Resource.Id.LeaveTypeSpinner);
            _statusSpinner = _leaveRequestView.FindViewById<Spinner>(Resource.Id.StatusSpinner);
            _leaveReasonSpinner = _leaveRequestView.FindViewById<Spinner>(Resource.Id.LeaveReasonSpinner);

            _hoursLayout = _leaveRequestView.FindViewById<RelativeLayout>(Resource.Id.HoursLayout);
            _daysLayout = _leaveRequestView.FindViewById<RelativeLayout>(Resource.Id.DaysLayout);
            _weeksLayout = _leaveRequestView.FindViewById<RelativeLayout>(Resource.Id.WeeksLayout);
            _balanceLayout = _leaveRequestView.FindViewById<RelativeLayout>(Resource.Id.BalanceLayout);
            _leaveRequestLayout = _leaveRequestView.FindViewById<LinearLayout>(Resource.Id.LeaveRequestLayout);
            _attachPhotoImageView = _leaveRequestView.FindViewById<ImageView>(Resource.Id.AttachPhotoImageView);
            _cancelAttachPhotoImageView = _leaveRequestView.FindViewById<ImageView>(Resource.Id.CancelAttachPhotoImageView);

            InitAttachmentLayout();

            if (InitialLeaveRequest.LeaveTypeSummary != null)
            {
                // Looks up the loaded leave type with the same id, so the spinner and the request
                // share one instance. GetLeaveTypesCallback added the request's own type when it
                // was missing from the list.
                var leaveType = _leaveTypes.FirstOrDefault(leaveType => leaveType.LeaveTypeId == InitialLeaveRequest.LeaveTypeSummary.LeaveTypeId);
                SetLeaveType(InitialLeaveRequest, leaveType);

                // A new request takes its starting amounts from the work pattern for its start
                // date. This writes into the baseline, so the copy made next carries them.
                if (InitialLeaveRequest.IsNewLeaveRequest())
                {
                    SetInitialLeaveHours(leaveType);
                }
            }

            // From here on the UI edits _viewLeaveRequest, and InitialLeaveRequest stays the
            // baseline.
            _viewLeaveRequest = InitialLeaveRequest.Copy();
            if (_viewLeaveRequest.IsNewLeaveRequest())
            {
                // A new request has no status to pick, so the status row is hidden.
                _leaveRequestView.FindViewById(Resource.Id.LeaveStatusLayout).Visibility = ViewStates.Gone;
            }

            var availableLeaveStatuses = GetAvailableLeaveStatuses();
            var availableLeaveStatusesInJavaObject = availableLeaveStatuses.Select(x => new JavaObjectWrapper(x)).ToArray();

            SetupSpinner(_statusSpinner, availableLeaveStatusesInJavaObject);
            // Order matters. The leave type spinner must hold its selection before reasons are
            // filtered by it, before the visibility check reads its position and before
            // UpdateLeaveBalance reads its selected item.
            SetupLeaveTypeSpinner();
            SetupLeaveReasonsSpinner();
            UpdateLeaveHoursDaysAndWeeksVisibility();
            UpdateLeaveBalance();
            // Fills the fields from the baseline before the change handlers are attached below, so
            // this text does not run HoursTextChanged and the other handlers.
            InitialiseView();
            UpdateChildViewEditability();

            _commentTextView.TextChanged += CommentTextChanged;
            _leaveTypeSpinner.ItemSelected += LeaveTypeChanged;
            _statusSpinner.ItemSelected += StatusChanged;
            _leaveReasonSpinner.ItemSelected += ReasonChanged;
            _hoursTextView.TextChanged += HoursTextChanged;
            _daysTextView.TextChanged += DaysTextChanged;
            _weeksTextView.TextChanged += WeeksTextChanged;

            // Touches anywhere in the layout reach OnTouch, which takes focus away from the
            // comment box.
            EventHelper.SetupTouchListener(_leaveRequestLayout, this);

            UpdateSaveButtonEnabled();
            HideProgressDialog();
        }

        /// <summary>
        /// Decides how the attachment icon behaves. Without document capture access it is hidden. A
        /// withdrawn request shows the paperclip if it has a document but ignores taps. Otherwise
        /// an existing document shows the paperclip, with the remove button only on a reportee's
        /// request. With no document, a tap opens the attach dialog through OnClick(View).
        /// </summary>
        private void InitAttachmentLayout()
        {
            if (!DalroLioApplication.DalroLioAccessInfo.HasAccessToDocumentCapture)
            {
                _attachPhotoImageView.Visibility = ViewStates.Gone;
                return;
            }
            if (InitialLeaveRequest.Status == LeaveStatus.Withdrawn.ToString())
            {
                if (InitialLeaveRequest.HasLeaveDocument)
                {
                    _attachPhotoImageView.SetImageDrawable(AndroidX.Core.Content.ContextCompat.GetDrawable(Activity, Resource.Drawable.iconPaperclip));
                }
                _attachPhotoImageView.Enabled = false;
                _attachPhotoImageView.Clickable = false;
            }
            else
            {
                if (InitialLeaveRequest.HasLeaveDocument)
                {
                    if (Arguments.GetBoolean("IsMyLeave"))
                    {
                        ShowPaperclip(false);
                    }
                    else
                    {
                        ShowPaperclip(true);
                    }
                }
                else
                {
                    _attachPhotoImageView.SetOnClickListener(this);
                }
            }
        }

        /// <summary>
        /// From Android 6 the read permission is checked first: the media images permission from
        /// Android 13, external storage before that. Without it the permission is requested and
        /// OnRequestPermissionsResult opens the gallery later. Below Android 6 the gallery opens at
        /// once.
        /// </summary>
        private void PickPhoto()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var permission = Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu ? Android.Manifest.Permission.ReadMediaImages : Android.Manifest.Permission.ReadExternalStorage;
                var checkSelfPermission = PermissionChecker.CheckSelfPermission(Activity, permission);
                if (checkSelfPermission != (int) Permission.Granted)
                {
                    IsRequestingPermission = true;
                    Task.Delay(TimeSpan.FromSeconds(TimeOutSelectingPhoto)).ContinueWith(t => IsRequestingPermission = false);
                    // RequestPermissionReadExternal is matched in OnRequestPermissionsResult to
                    // resume the gallery pick.
                    RequestPermissions(new string[] { permission }, AndroidConstants.RequestPermissionReadExternal);
                    return;
                }
            }
            StartImagePickerActivity();
        }

        /// <summary>
        /// The write permission is only checked from Android 6 up to, but not including, Android
        /// 13. On Android 13 and later the camera starts without a permission request.
        /// </summary>
        private void TakePhoto()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M && Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                var checkSelfPermission = PermissionChecker.CheckSelfPermission(Activity, Android.Manifest.Permission.WriteExternalStorage);
                if (checkSelfPermission != (int)Permission.Granted)
                {
                    IsRequestingPermission = true;
                    Task.Delay(TimeSpan.FromSeconds(TimeOutSelectingPhoto)).ContinueWith(t => IsRequestingPermission = false);
                    // RequestPermissionWriteExternal is matched in OnRequestPermissionsResult to
                    // resume the camera capture.
                    RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage }, AndroidConstants.RequestPermissionWriteExternal);
                    return;
                }
            }
            StartCameraActivity();
        }

        /// <summary>
        /// Resumes the action that asked for the permission when the first result is granted. On
        /// denial, the alert only appears when Android says no rationale should be shown, which is
        /// what it reports after the user has refused permanently.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == AndroidConstants.RequestPermissionReadExternal)
            {
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    StartImagePickerActivity();
                }
                else
                {
                    if (!ShouldShowRequestPermissionRationale(Android.Manifest.Permission.ReadExternalStorage)) {
                        ShowAlertDialog("Permission to access Pictures folder has not been granted!");
                    }
                }
            }
            else if (requestCode == AndroidConstants.RequestPermissionWriteExternal)
            {
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    StartCameraActivity();
                }
                else
                {
                    if (!ShouldShowRequestPermissionRationale(Android.Manifest.Permission.WriteExternalStorage))
                    {
                        ShowAlertDialog("Permission to save images has not been granted!");
                    }
                }
            }
        }

        /// <summary>
        /// Builds a list dialog from the PhotoFromOptions array. Row 0 takes a photo and any other
        /// row picks from the gallery; the dialog is dismissed after either choice.
        /// </summary>
        private void AttachPhotoImageViewClicked()
        {
            var itemAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, Android.Resource.Id.Text1, Activity.Resources.GetStringArray(Resource.Array.PhotoFromOptions));
            new AlertDialog.Builder(Activity)
                .SetTitle("Attach Photo")
                .SetAdapter(itemAdapter, delegate (object e1, DialogClickEventArgs args)
                {
                    if (args.Which == 0)
                    {
                        TakePhoto();
                    }
                    else
                    {
                        PickPhoto();
                    }

                    ((e1 as AlertDialog)).Dismiss();
                })
                .Create().Show();
        }

        /// <summary>
        /// The camera writes straight to TempImageFile through the FileProvider URI in ExtraOutput.
        /// The result therefore carries no image, and OnSelectedImage reads the file by path.
        /// </summary>
        private void StartCameraActivity()
        {
            IsPickingPhoto = true;
            Task.Delay(TimeSpan.FromSeconds(TimeOutSelectingPhoto)).ContinueWith(t => IsPickingPhoto = false);
            
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput,FileProvider.GetUriForFile(Context,"com.selvavan.dalrolio.provider", TempImageFile));
            // TakeImage is not checked by name: any successful result that is not PickImage is
            // treated as a camera capture.
            StartActivityForResult(Intent.CreateChooser(intent, "Take Picture"), ImageHelper.TakeImage);
        }

        /// <summary>
        /// Marks IsPickingPhoto with the same timeout as the camera path before the picker opens.
        /// </summary>
        private void StartImagePickerActivity()
        {
            IsPickingPhoto = true;
            Task.Delay(TimeSpan.FromSeconds(TimeOutSelectingPhoto)).ContinueWith(t => IsPickingPhoto = false);

            Intent intent = new Intent(Intent.ActionPick,
                MediaStore.Images.Media.ExternalContentUri);
            intent.SetType("image/*");
            // PickImage marks a gallery pick, whose image URI comes back in data.Data.
            StartActivityForResult(Intent.CreateChooser(intent, "Select Picture"), ImageHelper.PickImage);
        }

        /// <summary>
        /// Reads the original size, writes Small, Medium and Large scaled copies to fixed paths,
        /// and offers all four sizes in a dialog that cannot be dismissed without a choice. Each
        /// file step runs on a thread-pool thread while this thread blocks on the AutoResetEvent,
        /// so the method only continues once the sizes are known.
        /// </summary>
        private void DisplayScaleOptionsDialog()
        {
            AutoResetEvent waitHandle = new AutoResetEvent(false);
            string smallSize = string.Empty, mediumSize = string.Empty, largeSize = string.Empty, actualSize = string.Empty;

            // The captured local strings are filled by the worker and read only after WaitOne
            // returns.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                actualSize = ImageHelper.GetFileSize(new Java.IO.File(_choseImagePath).Length());
                waitHandle.Set();
            });
            waitHandle.WaitOne();

            // An empty size means the original file could not be measured, so no scaling is tried.
            if (!string.IsNullOrEmpty(actualSize)) 
            {
                // Prepare window scale dialog
                waitHandle = new AutoResetEvent(false);
                // Each ScaleImage call leaves its size null on failure, which the check below
                // catches.
                ThreadPool.QueueUserWorkItem((w) =>
                {
                    ScaleImage(ImageHelper.SmallImagePath, DalroLioConstants.ScaleType.Small, out smallSize);
                    ScaleImage(ImageHelper.MediumImagePath, DalroLioConstants.ScaleType.Medium, out mediumSize);
                    ScaleImage(ImageHelper.LargeImagePath, DalroLioConstants.ScaleType.Large, out largeSize);
                    waitHandle.Set();
                });
                waitHandle.WaitOne();

                // If any of the three copies failed, the attachment is cleared and the user is
                // asked for another image.
                if (string.IsNullOrEmpty(smallSize) || string.IsNullOrEmpty(mediumSize) || string.IsNullOrEmpty(largeSize)) 
                {
                    ShowAlertDialog("There was a problem during the scaling process. Please choose another image.");
                    CancelAttachPhoto(null, null);
                    return;
                }

                // Rows are in the order ScaleOptionsListViewItemClick switches on: 0 Small, 1
                // Medium, 2 Large, 3 Actual Size.
                var itemAdapter = new ArrayAdapter(Activity, Resource.Layout.ScaleOptionListItem_Layout, 
                    new[] { "Small (" + smallSize + ")", "Medium (" + mediumSize + ")", "Large (" + largeSize + ")", "Actual Size (" + actualSize + ")" });

                View scaleOptionsLayout = Activity.LayoutInflater.Inflate(Resource.Layout.ScaleOptionsDialog_Layout, null);
                var sizeTextView = scaleOptionsLayout.FindViewById<TextView>(Resource.Id.ActualSizeMessage);
                sizeTextView.Text = string.Format("The image is {0}.  You can reduce the image by scaling it to one of the sizes below.", actualSize);
                var listView = scaleOptionsLayout.FindViewById<ListView>(Resource.Id.ScaleOptionsListView);
                listView.Adapter = itemAdapter;
                listView.ItemClick += ScaleOptionsListViewItemClick;
                // Cancel clears IsPickingPhoto and removes the attachment. SetCancelable(false)
                // stops a back press or outside tap from closing the dialog without a choice.
                _scaleOptionsDialog = new AlertDialog.Builder(Activity)
                    .SetView(scaleOptionsLayout)
                    .SetNegativeButton(Resource.String.button_cancel, delegate (object o, DialogClickEventArgs args)
                    {
                        IsPickingPhoto = false;
                        CancelAttachPhoto(o, args);
                    })
                    .SetCancelable(false)
                    .Create();
                _scaleOptionsDialog.Show();
            } 
            else
            {
                ShowAlertDialog("Error processing image.");
            }
        }

        /// <summary>
        /// Scales from _choseImageUri rather than the path, writes the bitmap to filePath, recycles
        /// it and reports the new file's size. Any exception leaves fileSize null instead of
        /// escaping, so the worker in DisplayScaleOptionsDialog still reaches waitHandle.Set.
        /// </summary>
        private void ScaleImage(string filePath, DalroLioConstants.ScaleType scaleType, out string fileSize)
        {
            try
            {
                var bitmap = ImageHelper.CreateScaledBitmap(Context, _choseImageUri, scaleType);
                ImageHelper.MakeImageFile(filePath, bitmap);
                bitmap.Recycle();
                fileSize = ImageHelper.GetFileSize(new Java.IO.File(filePath).Length());
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.StackTrace);
                fileSize = null;
            }
        }

        /// <summary>
        /// Dismisses the dialog and points _choseImagePath at the chosen copy; the Actual Size row
        /// keeps the original path. It then runs the size check on that file.
        /// </summary>
        private void ScaleOptionsListViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_scaleOptionsDialog != null) 
            {
                _scaleOptionsDialog.Dismiss();
            }
            switch (e.Position)
            {
                case 0:
                    _choseImagePath = ImageHelper.SmallImagePath;
                    VerifyFileSize();
                    break;
                case 1:
                    _choseImagePath = ImageHelper.MediumImagePath;
                    VerifyFileSize();
                    break;
                case 2:
                    _choseImagePath = ImageHelper.LargeImagePath;
                    VerifyFileSize();
                    break;
                case 3:
                    VerifyFileSize();
                    break;
            }
            IsPickingPhoto = false;
        }

        /// <summary>
        /// A file within the limit becomes the attachment at once. A larger one needs confirmation
        /// before GrayScaleAndVerifyAgain shrinks it, and Cancel drops the attachment. The save
        /// item is enabled before the user answers that dialog.
        /// </summary>
        private void VerifyFileSize()
        {
            var fileInfo = new FileInfo(_choseImagePath);
            // ImageMaxSize is 10 MB (10 × 1024 × 1024 bytes), the same limit named in the message.
            if (fileInfo.Length > DalroLioConstants.ImageMaxSize)
            {
                new AlertDialog.Builder(Activity)
                    .SetMessage("The maximum size of photo is 10 MB. The application will auto reduce quality of this photo. Do you want to continue?")
                    .SetNegativeButton(Resource.String.button_cancel, CancelAttachPhoto)
                    .SetPositiveButton(Resource.String.button_ok, delegate (object e2, DialogClickEventArgs args)
                    {
                        GrayScaleAndVerifyAgain();
                    })
                    .Show();
            }
            else
            {
                _viewLeaveRequest.AttachmentFileInfo = fileInfo;
            }

            // Enable the save button
            _actionBarMenu.FindItem(Resource.Id.MenuSave).SetEnabled(true);
        }

        /// <summary>
        /// Runs on a thread-pool thread with a progress dialog up. The gray-scale copy is written
        /// to GrayScaleImageFilePath and resized only if it still exceeds ImageMaxSize. That path
        /// becomes the attachment whether or not resizing ran.
        /// </summary>
        private void GrayScaleAndVerifyAgain()
        {
            // Show loading spinner while processing image
            ShowProgressDialog("Processing ...");

            ThreadPool.QueueUserWorkItem((e) => {
                ImageHelper.ToGrayScale(_choseImagePath);
                // If file is still too big after gray-scaling then re-size it
                if (new Java.IO.File(ImageHelper.GrayScaleImageFilePath).Length() > DalroLioConstants.ImageMaxSize)
                {
                    ImageHelper.ResizeImageFile(Activity, ImageHelper.GrayScaleImageFilePath);
                }
                _choseImagePath = ImageHelper.GrayScaleImageFilePath;
                _viewLeaveRequest.AttachmentFileInfo = new FileInfo(_choseImagePath);

                // Dialogs can only be touched on the UI thread, so hiding the progress is posted
                // there.
                Activity.RunOnUiThread(() => {
                    HideProgressDialog();
                });
            });
        }

        /// <summary>
        /// With a URI, the image came from the gallery and its file path is resolved from the URI.
        /// With none, it is the camera capture in TempImageFile, whose URI is rebuilt through the
        /// FileProvider. The path must exist on disk before scaling starts; otherwise an error
        /// dialog clears IsPickingPhoto.
        /// </summary>
        private void OnSelectedImage(Android.Net.Uri selectedImage = null)
        {
            // Get path for selected image
            if (selectedImage != null)
            {
                _choseImagePath = ImageHelper.GetRealPathFromURI(Activity, selectedImage);
                _choseImageUri = selectedImage;
            }
            // Get path for image captured by the camera
            else
            {
                _choseImagePath = TempImageFile.Path;
                
                var imageUri = new Java.IO.File(TempImageFile.Path);
                _choseImageUri = FileProvider.GetUriForFile(Context, "com.selvavan.dalrolio.provider", imageUri);
            }

            if (new Java.IO.File(_choseImagePath).Exists())
            {
                // The paperclip and its remove button appear before scaling; a failed scale or a
                // Cancel then calls CancelAttachPhoto to revert them.
                ShowPaperclip(true);
                DisplayScaleOptionsDialog();
            }
            else
            {
                new AlertDialog.Builder(Activity)
                    .SetMessage("Error getting image. Please select local images on your device.")
                    .SetCancelable(false)
                    .SetPositiveButton(Resource.String.button_ok, delegate (object a, DialogClickEventArgs b)
                    {
                        IsPickingPhoto = false;
                    })
                    .Show();
            }
        }

        /// <summary>
        /// Show a paperclip to view the attachment
        /// </summary>
        /// <param name="shouldShowCancelButton">Show the delete attachment button</param>
        private void ShowPaperclip(bool shouldShowCancelButton)
        {
            _attachPhotoImageView.SetImageDrawable(AndroidX.Core.Content.ContextCompat.GetDrawable(base.Activity, Resource.Drawable.iconPaperclip));
            _attachPhotoImageView.Click += OnPaperclipClicked;

            if (shouldShowCancelButton)
            {
                // The remove button is only shown and wired when asked for; CancelAttachPhoto
                // hides it again.
                _cancelAttachPhotoImageView.Visibility = ViewStates.Visible;
                _cancelAttachPhotoImageView.Click += CancelAttachPhoto;
            }
        }

        /// <summary>
        /// Opens a viewer on top of the current screen. With no local image path it gets the stored
        /// document's id, otherwise the local path, so a newly chosen image is shown in place of a
        /// stored one.
        /// </summary>
        private void OnPaperclipClicked(object sender, EventArgs e)
        {
            var viewImageFragment = new ViewImageFragment();

            Bundle arguments = new Bundle();
            if (string.IsNullOrEmpty(_choseImagePath))
            {
                arguments.PutInt("KeyDocumentId", _viewLeaveRequest.DocumentId);
            }
            else
            {
                arguments.PutString("KeyImagePath", _choseImagePath);
            }
            viewImageFragment.Arguments = arguments;

            Activity.SupportFragmentManager.BeginTransaction()
                .Add(Resource.Id.ContentFrame, viewImageFragment, typeof(ViewImageFragment).Name)
                .Commit();
        }

        /// <summary>
        /// Reverts the icon to the grey attach state and makes it open the attach dialog again. On
        /// the copy it clears the file and the document flag and sets HasRemovedDocument.
        /// HasLeaveRequestDetailsChanged does not look at attachments, so the save item is enabled
        /// here to let a removal alone be saved.
        /// </summary>
        private void CancelAttachPhoto(object sender, EventArgs e)
        {
            // Update UI
            _attachPhotoImageView.SetImageDrawable(AndroidX.Core.Content.ContextCompat.GetDrawable(base.Activity, Resource.Drawable.iconPaperclipGrey));
            _attachPhotoImageView.Click -= OnPaperclipClicked;
            _cancelAttachPhotoImageView.Visibility = ViewStates.Gone;

            // Clear image
            _choseImagePath = string.Empty;

            // Update EmpLeaveRegistration
            _viewLeaveRequest.AttachmentFileInfo = null;
            _viewLeaveRequest.HasLeaveDocument = false;
            _viewLeaveRequest.HasRemovedDocument = true;

            // Enable clickable
            _attachPhotoImageView.Clickable = true;
            _attachPhotoImageView.SetOnClickListener(this);

            // Enable the save button
            _actionBarMenu.FindItem(Resource.Id.MenuSave)?.SetEnabled(true);
        }

        /// <summary>
        /// Cancelled or failed results are ignored, and the result data is only read for a gallery
        /// pick.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (resultCode == (int)Result.Ok)
            {
                if (requestCode == ImageHelper.PickImage)
                {
                    Android.Net.Uri selectedImage = data.Data;
                    OnSelectedImage(selectedImage);
                }
                else
                {
                    OnSelectedImage();
                }
            }
        }

        /// <summary>
        /// Returning false lets the touch carry on to the views below, so clearing the comment
        /// focus is only a side effect.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            ClearFocusOnCommentText();
            return false;
        }

        /// <summary>
        /// Only acts while the comment box has focus: the keyboard is hidden and focus moves to the
        /// layout.
        /// </summary>
        public void ClearFocusOnCommentText()
        {
            if (_commentTextView.HasFocus)
            {
                HideKeyboard();
                _leaveRequestLayout.RequestFocus();
            }
        }

        /// <summary>
        /// First step after leave types arrive. If the request's own type is missing from the
        /// available list it is added, so an existing request can still show and match its type.
        /// The list is then sorted by name, and leave reasons are requested next.
        /// </summary>
        private void GetLeaveTypesCallback(IList<LeaveTypeSummary> leaveTypes)
        {
            var leaveRequest = InitialLeaveRequest;
            if (InitialLeaveRequest.LeaveTypeSummary != null
                && !leaveTypes.Any(x => x.LeaveTypeId == leaveRequest.LeaveTypeSummary.LeaveTypeId))
            {
                leaveTypes.Add(leaveRequest.LeaveTypeSummary);
            }

            // Sorting our leave type (Issue #677)
            _leaveTypes = leaveTypes.OrderBy(x => x.Name).ToList();

            API.Leave.GetLeaveReasons(GetLeaveReasonsCallback, HandleException);
        }

        /// <summary>
        /// The range is recorded before the call returns, so a second
        /// UpdateLeaveAmountFromWorkPattern for the same months does not fetch it again. The
        /// initial load skips the progress dialog because one is already showing.
        /// </summary>
        private void LoadWorkPattern(DateTime startDate, DateTime endDate, Action<IList<WorkPatternByDay>> callback, bool showProgressDialog = true)
        {
            if (showProgressDialog)
            {
                ShowProgressDialog("Loading data...");
            }

            _loadedWorkPatternStartDate = startDate;
            _loadedWorkPatternEndDate = endDate;

            if (Arguments.GetBoolean("IsMyLeave"))
            {
                API.Leave.GetWorkPatternByDay(startDate, endDate, callback, HandleException, 0);
            }
            else
            {
                API.Leave.GetWorkPatternByDay(startDate, endDate, callback, HandleException, InitialLeaveRequest.EmployeeId);
            }
        }

        /// <summary>
        /// Handles a reload started by a date or type change: it recomputes the amounts and which
        /// amount fields show. For a Weeks unit, the recompute may go on to start
        /// LoadStandardHoursPerWeek.
        /// </summary>
        private void LoadWorkPatternCallback(IList<WorkPatternByDay> workPatternsByDay)
        {
            _workPatternsByDay = workPatternsByDay;
            UpdateLeaveAmountFromWorkPattern();
            UpdateLeaveHoursDaysAndWeeksVisibility();
            HideProgressDialog();
        }

        /// <summary>
        /// Records the effective date before the request, so the next
        /// UpdateLeaveAmountFromWorkPattern sees a match and computes instead of fetching again.
        /// </summary>
        private void LoadStandardHoursPerWeek(DateTime leaveFinishedDate)
        {
            ShowProgressDialog("Loading data...");
            _standardHoursEffectiveDate = leaveFinishedDate;
            API.Leave.GetStandardHoursPerWeekForCurrentUser(leaveFinishedDate, LoadStandardHoursPerWeekCallback, HandleException);
        }

        /// <summary>
        /// Calling UpdateLeaveAmountFromWorkPattern again now passes both load checks and fills in
        /// the weeks value.
        /// </summary>
        private void LoadStandardHoursPerWeekCallback(StandardHoursPerWeek standardHoursPerWeek)
        {
            _standardHoursPerWeek = standardHoursPerWeek;
            UpdateLeaveAmountFromWorkPattern();
            HideProgressDialog();
        }

        /// <summary>
        /// Pending can move to Withdrawn, and to Approved only on a reportee's request. Approved
        /// can move to Withdrawn, and Withdrawn is final. Any other status gives an empty list.
        /// </summary>
        private string[] GetAvailableLeaveStatuses()
        {
            var leaveRequest = InitialLeaveRequest;
            IList<string> leaveStatusList = new List<string>();

            if (leaveRequest.Status.Equals(LeaveStatus.Pending.ToString()))
            {
                leaveStatusList.Add(LeaveStatus.Pending.ToString());
                leaveStatusList.Add(LeaveStatus.Withdrawn.ToString());
                if (!Arguments.GetBoolean("IsMyLeave"))
                {
                    leaveStatusList.Add(LeaveStatus.Approved.ToString());
                }
            }
            if (leaveRequest.Status.Equals(LeaveStatus.Approved.ToString()))
            {
                leaveStatusList.Add(LeaveStatus.Approved.ToString());
                leaveStatusList.Add(LeaveStatus.Withdrawn.ToString());
            }
            if (leaveRequest.Status.Equals(LeaveStatus.Withdrawn.ToString()))
            {
                leaveStatusList.Add(LeaveStatus.Withdrawn.ToString());
            }
            return leaveStatusList.ToArray();
        }

        /// <summary>
        /// Turns on the options menu for this fragment.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            HasOptionsMenu = true;
        }

        /// <summary>
        /// Caches the toolbar's menu after the base setup has built it; the save item is looked up
        /// from this cache.
        /// </summary>
        protected override void SetupMenuForToolbar(int? resId)
        {
            base.SetupMenuForToolbar(resId);
            _actionBarMenu = DalroLioSupportActionBar.Menu;
        }

        /// <summary>
        /// Save and share are handled here and reported as consumed; any other item falls through
        /// to the base options handler.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            ClearFocusOnCommentText();

            switch (item.ItemId)
            {
                case Resource.Id.MenuSave:
                    SaveLeaveRequest();
                    return true;
                case Resource.Id.MenuShare:
                    ShareLeaveResquest();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Copies the baseline into the fields. -1 marks an unset amount and DateTime.MinValue an
        /// unset date, and those fields are left blank. The amount goes to the weeks field only for
        /// a Weeks unit, otherwise to hours. The "0.##" format drops trailing zeros, so 7.50 shows
        /// as 7.5 and 8.00 as 8.
        /// </summary>
        private void InitialiseView()
        {
            var leaveRequest = InitialLeaveRequest;

            // The status is matched by text, and -1 comes back when it is not in the list.
            _statusSpinner.SetSelection(GetSpinnerItemIndexByName(_statusSpinner, leaveRequest.Status));

            if (leaveRequest.StartDate != DateTime.MinValue)
            {
                _fromTextView.Text = leaveRequest.StartDate.ToLeaveRequestDateString();
            }

            if (leaveRequest.EndDate != DateTime.MinValue)
            {
                _toTextView.Text = leaveRequest.EndDate.ToLeaveRequestDateString();
            }

            if (leaveRequest.AmountTaken != new decimal(-1))
            {
                if (leaveRequest.Unit == "Weeks")
                {
                    _weeksTextView.Text = leaveRequest.AmountTaken.ToString("0.##");
                }
                else
                {
                    _hoursTextView.Text = leaveRequest.AmountTaken.ToString("0.##");
                }
            }

            if (leaveRequest.LeaveDays != new decimal(-1))
            {
                _daysTextView.Text = leaveRequest.LeaveDays.ToString("0.##");
            }

            _commentTextView.Text = leaveRequest.Comment;
        }

        /// <summary>
        /// Last step of the loading chain when the request already has both dates.
        /// </summary>
        private void InitialLoadWorkPatternCallback(IList<WorkPatternByDay> workPatternsByDay)
        {
            _workPatternsByDay = workPatternsByDay;
            CreateLeaveRequestDetailsView();
        }

        /// <summary>
        /// Zeroes the spinner's side padding and wraps the items in the app's spinner adapter, with
        /// the platform drop-down row.
        /// </summary>
        private void SetupSpinner(Spinner spinner, Java.Lang.Object[] items)
        {
            spinner.SetPadding(0, spinner.PaddingTop, 0, spinner.PaddingBottom);

            var statusAdapter = new DalroLioSpinnerAdapter(Activity, Resource.Layout.DalroLioSpinnerRow_Layout, items);
            statusAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner.Adapter = statusAdapter;
        }

        /// <summary>
        /// Returns false when any work pattern day falls within the leave dates, or when hours
        /// without a work pattern are not enabled and the unit is not Hours. Otherwise both hours
        /// and days are shown and required. For example, a Days request with no pattern entries in
        /// range and the access flag set shows both fields. It falls back to the baseline before
        /// the copy exists.
        /// </summary>
        private bool ShowBothLeaveHoursAndLeaveDays()
        {
            var leaveRequest = _viewLeaveRequest ?? InitialLeaveRequest;

            if (LeaveDatesContainWorkPatternHours(leaveRequest) || (!DalroLioApplication.DalroLioAccessInfo.EnableLeaveHoursIfNoWorkPattern && leaveRequest.Unit != "Hours"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inclusive at both ends, so a pattern day equal to the start or end date counts. It needs
        /// _workPatternsByDay to be loaded.
        /// </summary>
        private bool LeaveDatesContainWorkPatternHours(DalroLioLeaveRequest leaveRequest)
        {
            var leaveStartDate = leaveRequest.StartDate;
            var leaveEndDate = leaveRequest.EndDate;

            return _workPatternsByDay.Any(date => date.Date >= leaveStartDate && date.Date <= leaveEndDate);
        }

        /// <summary>
        /// Does nothing until both dates are set, a real leave type is chosen (position 0 is the
        /// Select Leave row) and a work pattern has loaded. When ShowBothLeaveHoursAndLeaveDays is
        /// true, hours and days are shown and required. A Weeks request with no pattern days in
        /// range shows days and weeks as required. Otherwise only the field for the unit shows, or
        /// hours and days when the unit is none of the three.
        /// </summary>
        private void UpdateLeaveHoursDaysAndWeeksVisibility()
        {
            if (_viewLeaveRequest.StartDate.IsNotNullValue()
                && _viewLeaveRequest.EndDate.IsNotNullValue()
                && _leaveTypeSpinner.SelectedItemPosition != 0
                && _workPatternsByDay != null)
            {
                if (ShowBothLeaveHoursAndLeaveDays())
                {
                    UpdateLeaveHoursFieldVisibility(true, true);
                    UpdateLeaveDaysFieldVisibility(true, true);
                    UpdateLeaveWeeksFieldVisibility(false);
                }
                else
                {
                    if (_viewLeaveRequest.Unit == "Weeks" && !LeaveDatesContainWorkPatternHours(_viewLeaveRequest))
                    {
                        UpdateLeaveHoursFieldVisibility(false);
                        UpdateLeaveDaysFieldVisibility(true, true);
                        UpdateLeaveWeeksFieldVisibility(true,true);
                    }
                    else
                    {
                        if (_viewLeaveRequest.Unit == "Hours")
                        {
                            UpdateLeaveHoursFieldVisibility(true);
                            UpdateLeaveDaysFieldVisibility(false);
                            UpdateLeaveWeeksFieldVisibility(false);
                        }
                        else if (_viewLeaveRequest.Unit == "Days")
                        {
                            UpdateLeaveHoursFieldVisibility(false);
                            UpdateLeaveDaysFieldVisibility(true);
                            UpdateLeaveWeeksFieldVisibility(false);
                        }
                        else if (_viewLeaveRequest.Unit == "Weeks")
                        {
                            UpdateLeaveHoursFieldVisibility(false);
                            UpdateLeaveDaysFieldVisibility(false);
                            UpdateLeaveWeeksFieldVisibility(true);
                        }
                        else
                        {
                            UpdateLeaveHoursFieldVisibility(true);
                            UpdateLeaveDaysFieldVisibility(true);
                            UpdateLeaveWeeksFieldVisibility(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the reason spinner for the selected leave type, but only once reasons have
        /// loaded, are non-empty and a type is selected. A type with no reasons gets an empty list,
        /// its reason is cleared and the reason row is hidden.
        /// </summary>
        private void UpdateLeaveReasons()
        {
            if (_leaveReasonsForLeaveType != null && _leaveReasonsForLeaveType.Any() && _leaveTypeSpinner.SelectedItem != null)
            {
                var selectedLeaveType = _leaveTypeSpinner.SelectedItem.Cast<LeaveTypeSummary>();
                var reasonsForLeaveType = _leaveReasonsForLeaveType.FirstOrDefault(x => x.LeaveTypeId == selectedLeaveType.LeaveTypeId);
                IList<LeaveReason> leaveReasons;
                if (reasonsForLeaveType != null)
                {
                    leaveReasons = reasonsForLeaveType.LeaveReasons;
                }
                else
                {
                    leaveReasons = new List<LeaveReason>();
                }

                var leaveReasonsInJavaObject = leaveReasons.Select(x => new JavaObjectWrapper(x)).ToArray();

                SetupSpinner(_leaveReasonSpinner, leaveReasonsInJavaObject);

                //if there's no reasons to choose, default should be set..
                if (!leaveReasons.Any())
                {
                    // With SelectedItem null, ReasonChanged takes its null branch, so the null
                    // event arguments are never read.
                    ReasonChanged(null, null);
                }

                if (leaveReasons.Any())
                {
                    _leaveRequestView.FindViewById(Resource.Id.LeaveReasonLayout).Visibility = ViewStates.Visible;
                }
                else
                {
                    _leaveRequestView.FindViewById(Resource.Id.LeaveReasonLayout).Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Only applies to the user's own leave. The balance row shows only when the selected type
        /// has ShowBalance and the baseline status parses as Pending; a reportee's balance is set
        /// in SetupLeaveTypeSpinner.
        /// </summary>
        private void UpdateLeaveBalance()
        {
            if (!Arguments.GetBoolean("IsMyLeave"))
            {
                return;
            }
            var selectedLeaveType = _leaveTypeSpinner.SelectedItem.Cast<LeaveTypeSummary>();
            LeaveStatus leaveStatus;
            Enum.TryParse(InitialLeaveRequest.Status, out leaveStatus);
            if (selectedLeaveType.ShowBalance && leaveStatus == LeaveStatus.Pending)
            {
                _balanceTextView.Text = selectedLeaveType.GetBalanceDisplayText(true);
                _balanceLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                _balanceLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// A required field's label ends in an asterisk, and the red span covers just that last
        /// character. The days and weeks versions below follow the same pattern.
        /// </summary>
        private void UpdateLeaveHoursFieldVisibility(bool usingLeaveInHours, bool isMandatoryField = false)
        {
            if (isMandatoryField)
            {
                var mandatoryLabel = new SpannableString("LEAVE HOURS *");
                mandatoryLabel.SetSpan(new ForegroundColorSpan(Color.Red), mandatoryLabel.Length() - 1, mandatoryLabel.Length(), SpanTypes.Composing);
                _hoursLabelView.TextFormatted = mandatoryLabel;
            } else
            {
                _hoursLabelView.Text = "LEAVE HOURS";
            }
            _hoursLayout.Visibility = usingLeaveInHours ? ViewStates.Visible : ViewStates.Gone;
        }

        private void UpdateLeaveDaysFieldVisibility(bool usingLeaveInDays, bool isMandatoryField = false)
        {
            if (isMandatoryField)
            {
                var mandatoryLabel = new SpannableString("LEAVE DAYS *");
                mandatoryLabel.SetSpan(new ForegroundColorSpan(Color.Red), mandatoryLabel.Length() - 1, mandatoryLabel.Length(), SpanTypes.Composing);
                _daysLabelView.TextFormatted = mandatoryLabel;
            }
            else
            {
                _daysLabelView.Text = "LEAVE DAYS";
            }
            _daysLayout.Visibility = usingLeaveInDays ? ViewStates.Visible : ViewStates.Gone;
        }

        private void UpdateLeaveWeeksFieldVisibility(bool usingLeaveInWeeks, bool isMandatoryField = false)
        {
            if (isMandatoryField)
            {
                var mandatoryLabel = new SpannableString("LEAVE WEEKS *");
                mandatoryLabel.SetSpan(new ForegroundColorSpan(Color.Red), mandatoryLabel.Length() - 1, mandatoryLabel.Length(), SpanTypes.Composing);
                _weeksLabelView.TextFormatted = mandatoryLabel;
            }
            else
            {
                _weeksLabelView.Text = "LEAVE WEEKS";
            }
            _weeksLayout.Visibility = usingLeaveInWeeks ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The picker's month is zero-based, hence the + 1. If the end date is unset or earlier
        /// than the new start, it moves to the start, so picking a start after the current end
        /// leaves a one-day range. Visibility, unit and amounts are then recomputed, which may
        /// fetch a new work pattern.
        /// </summary>
        private void SetFromDateCallback(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            var datePicker = sender as DatePicker;
            if (!datePicker.IsShown)
            {
                // Set twice due to a bug in the date picker
                return;
            }

            var fromDate = new DateTime(e.Year, e.MonthOfYear + 1, e.DayOfMonth);

            _fromTextView.Text = fromDate.ToLeaveRequestDateString();
            _viewLeaveRequest.StartDate = fromDate;
            UpdateSaveButtonEnabled();

            if (_viewLeaveRequest.EndDate.IsNullValue() || fromDate > _viewLeaveRequest.EndDate)
            {
                _toTextView.Text = _fromTextView.Text;
                _viewLeaveRequest.EndDate = fromDate;
            }

            UpdateLeaveHoursDaysAndWeeksVisibility();
            UpdateLeaveUnit(_viewLeaveRequest, _viewLeaveRequest.LeaveTypeSummary);
            UpdateLeaveAmountFromWorkPattern();
        }

        /// <summary>
        /// Mirrors SetFromDateCallback: an unset start, or one after the new end, moves to the end
        /// date.
        /// </summary>
        private void SetToDateCallback(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            var datePicker = (DatePicker)sender;
            if (!datePicker.IsShown)
            {
                // Set twice due to a bug in the date picker
                return;
            }

            var toDate = new DateTime(e.Year, e.MonthOfYear + 1, e.DayOfMonth);

            _toTextView.Text = toDate.ToLeaveRequestDateString();
            _viewLeaveRequest.EndDate = toDate;
            UpdateSaveButtonEnabled();

            if (_viewLeaveRequest.StartDate.IsNullValue() || toDate < _viewLeaveRequest.StartDate)
            {
                _fromTextView.Text = _toTextView.Text;
                _viewLeaveRequest.StartDate = toDate;
            }

            UpdateLeaveHoursDaysAndWeeksVisibility();
            UpdateLeaveUnit(_viewLeaveRequest, _viewLeaveRequest.LeaveTypeSummary);
            UpdateLeaveAmountFromWorkPattern();
        }

        /// <summary>
        /// Matches leave types by LeaveTypeId and reasons by their Value cast to int, and skips
        /// other items. Returns -1 when nothing matches.
        /// </summary>
        private int GetSpinnerItemIndexById(Spinner spinner, int id)
        {
            for (var i = 0; i < spinner.Count; i++)
            {
                var javaObject = spinner.GetItemAtPosition(i) as JavaObjectWrapper;
                if (javaObject.Object is LeaveTypeSummary)
                {
                    if (id == (javaObject.Object as LeaveTypeSummary).LeaveTypeId)
                    {
                        return i;
                    }
                    continue;
                }
                if (javaObject.Object is LeaveReason)
                {
                    if (id == (int)(javaObject.Object as LeaveReason).Value)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Compares the name with each item's ToString; used for the status strings. Returns -1
        /// when nothing matches.
        /// </summary>
        private int GetSpinnerItemIndexByName(Spinner spinner, string name)
        {
            for (var i = 0; i < spinner.Count; i++)
            {
                if (name.Equals(spinner.GetItemAtPosition(i).ToString()))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Only a Pending baseline is fully editable: date fields open pickers, amount fields open
        /// the amount dialog and spinners open the radio list. Otherwise the fields are disabled,
        /// and the status spinner stays usable unless the request is Withdrawn.
        /// </summary>
        private void UpdateChildViewEditability()
        {
            var leaveRequest = InitialLeaveRequest;

            if (leaveRequest.Status.Equals(LeaveStatus.Pending.ToString()))
            {
                _fromTextView.Click += (sender, e) => EditLeaveDate(true);
                _toTextView.Click += (sender, e) => EditLeaveDate(false);
                // Each lambda reads _viewLeaveRequest when tapped, so the dialog starts from the
                // current value, with the -1 marker passed as 0. The weeks field edits
                // AmountTaken, just as hours does.
                _hoursTextView.Click += (sender, e) => EditLeaveAmount("Hours", _viewLeaveRequest.AmountTaken == new decimal(-1) ? 0 : (double)_viewLeaveRequest.AmountTaken);
                _daysTextView.Click += (sender, e) => EditLeaveAmount("Days", _viewLeaveRequest.LeaveDays == new decimal(-1) ? 0 : (double)_viewLeaveRequest.LeaveDays);
                _weeksTextView.Click += (sender, e) => EditLeaveAmount("Weeks", _viewLeaveRequest.AmountTaken == new decimal(-1) ? 0 : (double)_viewLeaveRequest.AmountTaken);
                _leaveTypeSpinner.Touch += OnSpinnerTouch;
                _statusSpinner.Touch += OnSpinnerTouch;
                _leaveReasonSpinner.Touch += OnSpinnerTouch;
            }
            else
            {
                _fromTextView.Enabled = false;
                _toTextView.Enabled = false;
                _hoursTextView.Enabled = false;
                _daysTextView.Enabled = false;
                _leaveTypeSpinner.Enabled = false;
                _leaveReasonSpinner.Enabled = false;
                _commentTextView.Enabled = false;
                _balanceTextView.Enabled = false;
                if (leaveRequest.Status.Equals(LeaveStatus.Withdrawn.ToString()))
                {
                    _statusSpinner.Enabled = false;
                }
                else
                {
                    // An approved request can still change status (to Withdrawn), so its status
                    // spinner keeps the picker.
                    _statusSpinner.Touch += OnSpinnerTouch;
                }
            }
        }

        /// <summary>
        /// Acts when the finger lifts and opens a radio list of item names at the current index.
        /// The leave type list leaves out the Select Leave row, so the index shifts down by one:
        /// spinner position 3 becomes dialog index 2, and SetRadioListDialogValueCallback adds the
        /// 1 back.
        /// </summary>
        private void OnSpinnerTouch(object sender, View.TouchEventArgs touchEventArgs)
        {
            var spinner = sender as Spinner;
            if (touchEventArgs.Event.Action.Equals(MotionEventActions.Up))
            {
                var adapter = spinner.Adapter as DalroLioSpinnerAdapter;
                string[] leaveItems;
                int currentlySelectedLeaveItemIndex = spinner.SelectedItemPosition;
                string selectedItemName;
                if (spinner.Equals(_leaveTypeSpinner))
                {
                    leaveItems = adapter.GetItems().Skip(1).Select(x => x.Cast<LeaveTypeSummary>().Name).ToArray();
                    _currentSpinner = SpinnerType.LeaveType;
                    selectedItemName = "Leave Type";
                    currentlySelectedLeaveItemIndex--;
                }
                else if (spinner.Equals(_statusSpinner))
                {
                    leaveItems = adapter.GetItems().Select(x => x.Cast<string>()).ToArray();
                    _currentSpinner = SpinnerType.LeaveStatus;
                    selectedItemName = "Leave Status";
                }
                else if (spinner.Equals(_leaveReasonSpinner))
                {
                    leaveItems = adapter.GetItems().Select(x => x.Cast<LeaveReason>().Name).ToArray();
                    _currentSpinner = SpinnerType.LeaveReason;
                    selectedItemName = "Leave Reason";
                }
                else
                {
                    return;
                }
                _currentlySelectedItemIndex = currentlySelectedLeaveItemIndex;
                ShowViewDisplayDialog(leaveItems, currentlySelectedLeaveItemIndex, selectedItemName);
            }
        }

        /// <summary>
        /// Opens the matching date picker at the current date, or today when none is set. The
        /// chosen date comes back through SetFromDateCallback or SetToDateCallback.
        /// </summary>
        private void EditLeaveDate(bool isFrom)
        {
            if (isFrom)
            {
                var fromDate = _viewLeaveRequest.StartDate.IsNullValue() ? DateTime.Today : _viewLeaveRequest.StartDate;
                var fromDateMessage = $"From: {fromDate.ToString("dd MMM yyyy")}";
                var datePicker = new DatePickerDialogFragment(BaseActivity, fromDate, fromDateMessage, SetFromDateCallback, CustomControls.CustomDatePickerDialog.DatePickerDialogType.From);
                datePicker.Show(FragmentManager, null);
            }
            else
            {
                var toDate = _viewLeaveRequest.EndDate.IsNullValue() ? DateTime.Today : _viewLeaveRequest.EndDate;
                var toDateMessage = $"To: {toDate.ToString("dd MMM yyyy")}";
                var datePicker = new DatePickerDialogFragment(BaseActivity, toDate, toDateMessage, SetToDateCallback, CustomControls.CustomDatePickerDialog.DatePickerDialogType.To);
                datePicker.Show(FragmentManager, null);
            }
        }

        /// <summary>
        /// The unit string is both the dialog title and the key OnHoursDialogOkClick uses to decide
        /// which field receives the value.
        /// </summary>
        private void EditLeaveAmount(string unit, double leaveAmount)
        {
            var hoursDialog = new LeaveAmountDialogFragment();
            var arguments = new Bundle();
            arguments.PutString("DialogTitle", unit);
            arguments.PutDouble("Hours", leaveAmount);
            hoursDialog.Arguments = arguments;

            var transaction = FragmentManager.BeginTransaction();
            transaction.Add(hoursDialog, "HoursDialogFragment");
            transaction.Commit();
        }

        /// <summary>
        /// Stores all reasons. If both baseline dates are set, it then loads the work pattern for
        /// the whole months around them; otherwise it builds the view straight away without a
        /// pattern.
        /// </summary>
        private void GetLeaveReasonsCallback(IList<LeaveReasonsForLeaveType> leaveReasonsForLeaveType)
        {
            _leaveReasonsForLeaveType = leaveReasonsForLeaveType;

            var leaveRequest = InitialLeaveRequest;
            if (leaveRequest.StartDate.IsNotNullValue() && leaveRequest.EndDate.IsNotNullValue())
            {
                LoadWorkPattern(leaveRequest.StartDate.GetStartOfMonth(), leaveRequest.EndDate.GetEndOfMonth(), InitialLoadWorkPatternCallback, false);
            }
            else
            {
                CreateLeaveRequestDetailsView();
            }
        }

        /// <summary>
        /// Receives the balances projected for the leave type and compares the entry dated on the
        /// end date with the amount. The amount is AmountTaken, or LeaveDays when both fields show
        /// and the unit is days. For annual leave held in weeks, the balance is first turned into
        /// hours: 2 weeks at an AnnualLeaveTimePerWeek of 38 gives 76, so 80 hours warns "…balance
        /// of 2.00 Weeks (76.00 Hours)." An empty projection, or an amount within the balance,
        /// saves directly.
        /// </summary>
        private void GetProjectedLeaveBalanceCallback(IList<AccruedLeave> projectedLeaveBalance)
        {
            var leaveRequest = _viewLeaveRequest;

            var isNewLeaveRequest = leaveRequest.IsNewLeaveRequest();

            if (projectedLeaveBalance.Count > 0)
            {
                _projectedLeaveBalance = projectedLeaveBalance.First(x => x.EffectiveDate.ToDateTime().Equals(leaveRequest.EndDate));
                var warningMessage = Arguments.GetBoolean("IsMyLeave") ? "The leave request would exceed your leave balance of " : "The leave request would exceed this employee's leave balance of ";

                var balanceAmount = _projectedLeaveBalance.LeaveBalance;
                var hasWorkDays = false;
                var aquiredTaken = leaveRequest.AmountTaken;
                if (ShowBothLeaveHoursAndLeaveDays()) //if only 1 data binding to aquiredTaken, value will be wrong!! compare balance with days, not hours!!
                {
                    if (leaveRequest.Unit.ToLower().Equals(DaysUnit))
                    {
                       aquiredTaken = leaveRequest.LeaveDays;
                    }
                }

                if (_projectedLeaveBalance.Unit.ToLower().Equals(WeeksUnit) && IsLeaveRequestAnnualLeaveInWeeks(leaveRequest))
                {
                    balanceAmount = _projectedLeaveBalance.LeaveBalance * leaveRequest.LeaveTypeSummary.AnnualLeaveTimePerWeek;
                    hasWorkDays = true;
                }

                if (aquiredTaken > balanceAmount)
                {
                    // The "#,##0.00" format groups thousands and keeps two decimals, so 1234.5
                    // becomes 1,234.50.
                    var balanceInHour = $"{balanceAmount:#,##0.00} {leaveRequest.Unit}";
                    var balanceInWeek = $"{_projectedLeaveBalance.LeaveBalance:#,##0.00} {_projectedLeaveBalance.Unit}";
                    warningMessage += (hasWorkDays ? balanceInWeek + " (" + balanceInHour + ")" : balanceInHour) + ".";
                    ShowExceedBalanceWarning(leaveRequest, warningMessage, isNewLeaveRequest);
                }
                else
                {
                    SaveOrUpdateLeaveRequest(leaveRequest, isNewLeaveRequest);
                }
            }
            else
            {
                SaveOrUpdateLeaveRequest(leaveRequest, isNewLeaveRequest);
            }
        }

        /// <summary>
        /// Create and update report back through different success callbacks but share SaveFailure.
        /// </summary>
        private void SaveOrUpdateLeaveRequest(DalroLioLeaveRequest leaveRequest, bool isNewLeaveRequest)
        {
            if (isNewLeaveRequest)
            {
                API.Leave.SaveNewLeaveRequest(leaveRequest, SaveSuccess, SaveFailure);
            }
            else
            {
                API.Leave.UpdateLeaveRequest(leaveRequest, UpdateSuccess, SaveFailure);
            }
        }

        /// <summary>
        /// True only for the annual leave id with a non-zero weekly time, so the balance
        /// multiplication never uses zero.
        /// </summary>
        private bool IsLeaveRequestAnnualLeaveInWeeks(DalroLioLeaveRequest leaveRequest)
        {
            return leaveRequest.LeaveTypeSummary.LeaveTypeId == AnnualLeaveLeaveTypeId
                        && leaveRequest.LeaveTypeSummary.AnnualLeaveTimePerWeek != decimal.Zero;
        }

        /// <summary>
        /// Cancel only hides the progress dialog and stays on this screen; Ok saves anyway.
        /// </summary>
        private void ShowExceedBalanceWarning(DalroLioLeaveRequest leaveRequest, string warningMessage, bool isNewLeaveRequest)
        {
            new AlertDialog.Builder(Activity, Resource.Style.ConfirmationDialogTheme)
                .SetTitle("Warning")
                .SetMessage(warningMessage)
                .SetNegativeButton("Cancel", delegate
                {
                    HideProgressDialog();
                })
                .SetPositiveButton("Ok", delegate
                {
                    SaveOrUpdateLeaveRequest(leaveRequest, isNewLeaveRequest);
                })
                .Show();
        }

        /// <summary>
        /// Reorders _leaveTypes in place. The default type moves to the front, then the Select
        /// Leave placeholder (id -1) goes before it, so the default sits at position 1. The
        /// baseline's type is then selected without animation. For a reportee, the spinner is
        /// disabled and the balance row comes from the request's projected balance rather than
        /// UpdateLeaveBalance.
        /// </summary>
        private void SetupLeaveTypeSpinner()
        {
            var defaultLeave = _leaveTypes.FirstOrDefault(x => x.IsDefault);
            if (defaultLeave != null)
            {
                _leaveTypes.Remove(defaultLeave);
                _leaveTypes.Insert(0, defaultLeave);
            }

            var addSelectLeave = new LeaveTypeSummary
            {
                Name = "Select Leave",
                LeaveTypeId = -1,
                Balance = decimal.Zero
            };

            _leaveTypes.Insert(0, addSelectLeave);
            var leaveTypesInJavaObject = _leaveTypes.Select(x => new JavaObjectWrapper(x)).ToArray();

            SetupSpinner(_leaveTypeSpinner, leaveTypesInJavaObject);

            if (InitialLeaveRequest.LeaveTypeSummary != null)
            {
                SetSpinnerSelection(_leaveTypeSpinner, GetSpinnerItemIndexById(_leaveTypeSpinner, InitialLeaveRequest.LeaveTypeSummary.LeaveTypeId), false);
            }

            if (!Arguments.GetBoolean("IsMyLeave"))
            {
                _leaveTypeSpinner.Enabled = false;
                var selectedLeaveType = _leaveTypeSpinner.SelectedItem.Cast<LeaveTypeSummary>();
                if (InitialLeaveRequest.HasProjectedLeaveBalance && selectedLeaveType.ShowBalance)
                {
                    _balanceLayout.Visibility = ViewStates.Visible;
                    UpdateBalanceFieldByProjectedBalance(selectedLeaveType);
                }
                else
                {
                    _balanceLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Shows the projected balance as it is, unless the type counts in weeks, has an
        /// alternative unit with a non-zero balance, and the request uses that alternative unit. In
        /// that case it shows weeks with the alternative amount in brackets: a projected 76 at 38
        /// per week reads "2.00 Weeks (76.00 Hours)". With a zero weekly time, the raw value stays
        /// and only the bracket is appended.
        /// </summary>
        private void UpdateBalanceFieldByProjectedBalance(LeaveTypeSummary selectedLeaveType)
        {
            _balanceTextView.Text = InitialLeaveRequest.ProjectedLeaveBalance.ToString();
            
            if (selectedLeaveType.Unit != "Weeks") { return; }
            if (selectedLeaveType.BalanceInAlternativeUnit == decimal.Zero || string.IsNullOrEmpty(selectedLeaveType.AlternativeUnit)) { return; }
            if (InitialLeaveRequest.Unit == selectedLeaveType.AlternativeUnit
                && selectedLeaveType.Unit != selectedLeaveType.AlternativeUnit)
            {
                if (selectedLeaveType.AnnualLeaveTimePerWeek != decimal.Zero)
                {
                    _balanceTextView.Text = (InitialLeaveRequest.ProjectedLeaveBalance / selectedLeaveType.AnnualLeaveTimePerWeek).ToString("#,##0.00");
                }
                _balanceTextView.Text += $" {selectedLeaveType.Unit} ({InitialLeaveRequest.ProjectedLeaveBalance:#,##0.00} {selectedLeaveType.AlternativeUnit})";
            }
        }

        /// <summary>
        /// Selects the copy's current reason once the list has been rebuilt.
        /// </summary>
        private void SetupLeaveReasonsSpinner()
        {
            UpdateLeaveReasons();

            if (_viewLeaveRequest.LeaveReason != null)
            {
                 SetSpinnerSelection(_leaveReasonSpinner, GetSpinnerItemIndexById(_leaveReasonSpinner, (int)_viewLeaveRequest.LeaveReason.Value));
            }
        }
        /// <summary>
        /// Fetches proxies for the leave dates; the list arrives in GetListAssignProxy.
        /// </summary>
        private void ShowAssignDialog(DalroLioLeaveRequest leaveRequest)
        {
            ShowProgressDialog("Loading data...");
            API.AssignProxy.GetListAssignProxy(0, leaveRequest.StartDate, leaveRequest.EndDate, GetListAssignProxy, HandleException);
        }

        /// <summary>
        /// Hides the progress dialog first; only a non-null list goes on to the proxy dialog, with
        /// each entry shown by its ToString.
        /// </summary>
        private void GetListAssignProxy(IList<EmployeeAssignProxy> listAssignProxy)
        {
            HideProgressDialog();
            if(listAssignProxy.IsNotNullValue())
            {
                _listAssignProxy = new List<EmployeeAssignProxy>(listAssignProxy);
                _autoAdapter = new AutoReporteeAdapter(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, _listAssignProxy.ConvertAll(x => Convert.ToString(x)));
                _assignProxyShow = new AssignProxyShowDialog(Activity, _autoAdapter, _listAssignProxy);
                DoAssignProxy(_assignProxyShow);
            }
        }

        /// <summary>
        /// Returns true, as SaveFailure does; the error dialog then offers a retry or leaving.
        /// </summary>
        public bool AssignProxyFailure(Exception ex, string result)
        {
            HideProgressDialog();
            ShowErrorAssignDialog();
            return true;
        }

        /// <summary>
        /// Goes on to the page chosen in SaveSuccess.
        /// </summary>
        private void AssignProxySuccess(string result)
        {
            HideProgressDialog();
            ShowToastMessage("Assigning proxy successful.");
            ShowFragmentView(_fragmentToShow, _menuToSelect);
        }

        /// <summary>
        /// The callback runs when the dialog closes, and a false result does nothing. When the
        /// dialog reports a successful choice, its PersonId is parsed with int.Parse, which throws
        /// on non-numeric text, and the proxy is assigned for the copy's dates. Otherwise the user
        /// goes straight to the chosen page.
        /// </summary>
        private void DoAssignProxy(AssignProxyShowDialog assignProxyShow)
        {
            assignProxyShow.ShowDialogAssign((result) =>
            {
                if (result)
                {
                    if (assignProxyShow.AssignProxySuccess)
                    {
                        ShowProgressDialog("Assigning...");
                        var assignProxyModel = new AssignProxyModel(_viewLeaveRequest.StartDate, _viewLeaveRequest.EndDate, int.Parse(_assignProxyShow.PersonId));
                        API.AssignProxy.CallAssignProxy(assignProxyModel, AssignProxySuccess, AssignProxyFailure);
                    }
                    else
                    {
                        ShowFragmentView(_fragmentToShow, _menuToSelect);
                    }
                }
            });
        }

        /// <summary>
        /// OK reopens the same proxy dialog for another try; Cancel leaves for the page chosen in
        /// SaveSuccess. The dialog theme depends on whether the device is below Lollipop.
        /// </summary>
        public void ShowErrorAssignDialog()
        {
            var fieldLayout = Activity.LayoutInflater.Inflate(Resource.Layout.ErrorCommonField_Layout, null);
            var message = fieldLayout.FindViewById<TextView>(Resource.Id.FieldValue);
            message.Text = "Assigning proxy unsuccessful. Please try again.";

            AlertDialog.Builder alertBuilder;

            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                alertBuilder = new AlertDialog.Builder(Activity, Resource.Style.ConfirmationDialogTheme);
            }
            else
            {
                alertBuilder = new AlertDialog.Builder(Activity, Resource.Style.ConfirmationDialogTheme21);
            }

            alertBuilder.SetView(fieldLayout);
            alertBuilder.SetPositiveButton(Resource.String.button_ok, (a, b) =>
            {
                alertBuilder.Dispose();
                DoAssignProxy(_assignProxyShow);
            });
            alertBuilder.SetNeutralButton(Resource.String.button_cancel, (a, b) =>
            {
                alertBuilder.Dispose();
                ShowFragmentView(_fragmentToShow, _menuToSelect);
            });
            alertBuilder.SetCancelable(false);
            alertBuilder.Show();
        }

        /// <summary>
        /// The progress dialog is shown before validation. A withdrawal skips the balance check and
        /// always updates. Any other save first asks for the projected balance at the end date for
        /// this leave type, passing the request's id and employee id.
        /// </summary>
        private void SaveLeaveRequest()
        {
            ShowProgressDialog("Saving leave request..");

            var leaveRequest = _viewLeaveRequest;
            string errorMessage;
            if (ValidateLeaveRequest(leaveRequest, out errorMessage))
            {
                if (leaveRequest.Status.Equals("Withdrawn"))
                {
                    SaveOrUpdateLeaveRequest(leaveRequest, false);
                }
                else
                {
                    API.Leave.GetProjectedLeaveBalance(leaveRequest.EndDate, leaveRequest.LeaveTypeSummary.LeaveTypeId, GetProjectedLeaveBalanceCallback, HandleException, leaveRequest.Id, 0, leaveRequest.EmployeeId);
                }
            }
            else
            {
                ShowAlertDialog(errorMessage);
            }
        }

        /// <summary>
        /// Only reached for a new request. If the leave ends today or later and the user may
        /// approve leave, the proxy flow runs before going back. The back target is stored in
        /// fields for that flow.
        /// </summary>
        private void SaveSuccess(DalroLioLeaveRequest leaveRequest)
        {
            HideProgressDialog();
            ShowToastMessage("Leave request has been saved");

            var gaEvent = new GAEvent
            {
                Action = GAEventAction.Add,
                Category = GAEventCategory.LeaveRequest,
                Label = "New Leave"
            };
            BaseActivity.SendGAEvent(gaEvent);

            _fragmentToShow = FragmentRegistry.GetBackFragmentToShow(this, out _menuToSelect);
            if (leaveRequest.EndDate >= DateTime.Today && DalroLioApplication.DalroLioAccessInfo.HasApproveLeave)
            {
                ShowAssignDialog(leaveRequest);
            }
            else
            {
                ShowFragmentView(_fragmentToShow, _menuToSelect);
            }
        }

        /// <summary>
        /// The analytics label is the saved status, for example Withdrawn.
        /// </summary>
        private void UpdateSuccess(string result)
        {
            HideProgressDialog();
            ShowToastMessage("Leave request has been updated");           

            var gaEvent = new GAEvent
            {
                Action = GAEventAction.Save,
                Category = GAEventCategory.LeaveRequest,
                Label = _viewLeaveRequest.Status
            };
            BaseActivity.SendGAEvent(gaEvent);

            string menuToSelect;
            var fragmentToShow = FragmentRegistry.GetBackFragmentToShow(this, out menuToSelect);
            ShowFragmentView(fragmentToShow, menuToSelect);
        }

        /// <summary>
        /// Hides the progress dialog and shows the message passed in; used for both create and
        /// update.
        /// </summary>
        private bool SaveFailure(Exception e, string message)
        {
            HideProgressDialog();
            ShowAlertDialog(message);
            return true;
        }

        /// <summary>
        /// Checks run in order, and the first failure sets the message: start date, leave type, end
        /// date, amount (-1 or 0 rejected), days when the days field shows, then negative values.
        /// An amount of -5 passes the amount check and fails the last one.
        /// </summary>
        private bool ValidateLeaveRequest(DalroLioLeaveRequest leaveRequest, out string errorMessage)
        {
            var result = true;

            if (leaveRequest.StartDate > leaveRequest.EndDate || leaveRequest.StartDate.Equals(DateTime.MinValue))
            {
                errorMessage =  "Please select a valid start date";
                result = false;
            }
            else if (leaveRequest.LeaveTypeSummary == null)
            {
                errorMessage = "Please select a leave type";
                result = false;
            }
            else if (leaveRequest.EndDate.Equals(DateTime.MinValue))
            {
                errorMessage = "Please select a valid end date";
                result = false;
            }
            else if (leaveRequest.AmountTaken.Equals(new decimal(-1)) || leaveRequest.AmountTaken == decimal.Zero)
            {
                errorMessage = "Please enter a valid leave amount";
                result = false;
            }
            else if (_daysLayout.Visibility.Equals(ViewStates.Visible) && (leaveRequest.LeaveDays.Equals(new decimal(-1)) || leaveRequest.LeaveDays == decimal.Zero))
            {
                errorMessage = "Please enter the leave days";
                result = false;
            }
            else if (leaveRequest.AmountTaken < decimal.Zero || leaveRequest.LeaveDays < decimal.Zero)
            {
                errorMessage = "The leave amount cannot be negative";
                result = false;
            }
            else
            {
                errorMessage = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// A new request always counts as changed. For an existing one, a difference in dates,
        /// amounts, status, leave type id, comment or reason value enables saving.
        /// </summary>
        private bool HasLeaveRequestDetailsChanged()
        {
            var viewLeaveRequest = _viewLeaveRequest;

            if (viewLeaveRequest.IsNewLeaveRequest())
            {
                return true;
            }

            var leaveRequest = InitialLeaveRequest;

            var hasDatesAmountsOrStatusChanged = !leaveRequest.StartDate.Equals(viewLeaveRequest.StartDate)
                                                 || !leaveRequest.EndDate.Equals(viewLeaveRequest.EndDate)
                                                 || !leaveRequest.AmountTaken.Equals(viewLeaveRequest.AmountTaken)
                                                 || !leaveRequest.LeaveDays.Equals(viewLeaveRequest.LeaveDays)
                                                 || !leaveRequest.Status.Equals(viewLeaveRequest.Status);

            var hasLeaveTypeChanged = (leaveRequest.LeaveTypeSummary == null && viewLeaveRequest.LeaveTypeSummary != null)
                                      || (leaveRequest.LeaveTypeSummary == null && viewLeaveRequest.LeaveTypeSummary == null)
                                      || (leaveRequest.LeaveTypeSummary != null && viewLeaveRequest.LeaveTypeSummary != null && leaveRequest.LeaveTypeSummary.LeaveTypeId != viewLeaveRequest.LeaveTypeSummary.LeaveTypeId);

            var hasCommentChanged = (leaveRequest.Comment == null && viewLeaveRequest.Comment != null) || (leaveRequest.Comment != null && !leaveRequest.Comment.Equals(viewLeaveRequest.Comment));

            var hasLeaveReasonChanged = (leaveRequest.LeaveReason == null && viewLeaveRequest.LeaveReason != null)
                                        || (leaveRequest.LeaveReason != null && viewLeaveRequest.LeaveReason == null)
                                        || (leaveRequest.LeaveReason != null && viewLeaveRequest.LeaveReason != null && !leaveRequest.LeaveReason.Value.Equals(viewLeaveRequest.LeaveReason.Value));

            return hasDatesAmountsOrStatusChanged || hasLeaveTypeChanged || hasCommentChanged || hasLeaveReasonChanged;
        }

        /// <summary>
        /// Called after every edit; it relies on _actionBarMenu having been cached by
        /// SetupMenuForToolbar.
        /// </summary>
        private void UpdateSaveButtonEnabled()
        {
            var enabled = HasLeaveRequestDetailsChanged();
            _actionBarMenu.FindItem(Resource.Id.MenuSave).SetEnabled(enabled);
        }

        #region LeaveAmountDialogFragment.IHoursDialogListener Members

        /// <summary>
        /// Writing the text fires that field's TextChanged handler, which stores the value on the
        /// copy. Any title other than Hours or Weeks is treated as days.
        /// </summary>
        public void OnHoursDialogOkClick(LeaveAmountDialogFragment dialog, decimal leaveAmountValue)
        {
            switch (dialog.Arguments.GetString("DialogTitle"))
            {
                case "Hours":
                    _hoursTextView.Text = leaveAmountValue.ToString("0.##");
                    break;
                case "Weeks":
                    _weeksTextView.Text = leaveAmountValue.ToString("0.##");
                    break;
                default:
                    _daysTextView.Text = leaveAmountValue.ToString("0.##");
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Recomputes the amounts for the copy's dates in up to three passes. If the month-aligned
        /// range goes beyond what is loaded, it fetches the work pattern and returns. For a Weeks
        /// unit whose standard hours were loaded for another end date, it fetches those and
        /// returns. Each load's callback calls back in here, and only then are hours and days
        /// summed over the range.
        /// </summary>
        private void UpdateLeaveAmountFromWorkPattern()
        {
            // Do this only when both the from and to dates have been set
            if (_viewLeaveRequest.StartDate.IsNullValue() || _viewLeaveRequest.EndDate.IsNullValue())
            {
                return;
            }
            
            var startDate = _viewLeaveRequest.StartDate;
            var endDate = _viewLeaveRequest.EndDate;

            // A reversed range is treated as the single start day.
            if (endDate < startDate)
            {
                endDate = startDate;
            }

            var requiredWorkPatternStartDate = startDate.GetStartOfMonth();
            var requiredWorkPatternEndDate = endDate.GetEndOfMonth();
            // Standard hours are keyed to the day after the last leave day.
            var leaveFinishedDate = endDate.AddDays(1);

            // Need to load a new work pattern if the date range is not within what is currently loaded
            if (requiredWorkPatternStartDate < _loadedWorkPatternStartDate || requiredWorkPatternEndDate > _loadedWorkPatternEndDate)
            {
                LoadWorkPattern(requiredWorkPatternStartDate, requiredWorkPatternEndDate, LoadWorkPatternCallback);
            }

            // Need to load a new standard hours per week if the leave finished date does not match the effective date
            else if (_viewLeaveRequest.Unit == "Weeks" && _standardHoursEffectiveDate != leaveFinishedDate)
            {
                LoadStandardHoursPerWeek(leaveFinishedDate);
            }

            else
            {
                // Update the amounts based on the new date range
                decimal hours;
                decimal days;
                // On failure a message is shown, but the fields are still written from whatever
                // the helper returned.
                if (!WorkPatternHelper.CalculateWorkPatternAmount(startDate, endDate, _workPatternsByDay, out hours, out days))
                {
                    BaseActivity.ShowAlertDialog("Could not load work pattern.");
                }

                if (_viewLeaveRequest.Unit == "Days")
                {
                    _hoursTextView.Text = days.ToString("0.##");
                }
                else if (_viewLeaveRequest.Unit == "Weeks")
                {
                    // Weeks are pattern hours divided by standard weekly hours: 57 hours at 38 per
                    // week gives 1.5. Missing or zero standard hours show 0.
                    _weeksTextView.Text = _standardHoursPerWeek == null || _standardHoursPerWeek.Hours == decimal.Zero ? 0.ToString("0.##") : (hours / _standardHoursPerWeek.Hours).ToString("0.##");
                }
                else
                {
                    _hoursTextView.Text = hours.ToString("0.##");
                }
                _daysTextView.Text = days.ToString("0.##");
            }
        }

        /// <summary>
        /// Writes starting amounts onto the baseline from the work pattern entry whose AtDate
        /// equals the start date formatted as yyyy-MM-dd. When the amount follows days, both fields
        /// get the day count; otherwise AmountTaken gets the hours.
        /// </summary>
        private void SetInitialLeaveHours(LeaveTypeSummary leaveTypeSummary)
        {
            // Get the work pattern for the start date
            var workPattern = _workPatternsByDay.FirstOrDefault(x => x.AtDate.Equals(InitialLeaveRequest.StartDate.ToString("yyyy-MM-dd")));

            // Did find the date in the work pattern list?
            if (workPattern != null)
            {
                // Hours that will be used depends on leave unit
                if (OverrideAmountTakenWithLeaveDays())
                {
                    InitialLeaveRequest.AmountTaken = workPattern.Days;
                    InitialLeaveRequest.LeaveDays = workPattern.Days;
                }
                else
                {
                    InitialLeaveRequest.AmountTaken = workPattern.Hours;
                    InitialLeaveRequest.LeaveDays = workPattern.Days;
                }
            }
            else
            {
                // Init the hours to zero (Should never reach here because a pending leave can never happen on a non-work day)
                InitialLeaveRequest.AmountTaken = decimal.Zero;
                InitialLeaveRequest.LeaveDays = decimal.Zero;
            }
        }

        /// <summary>
        /// A Weeks type with an alternative unit is entered in that unit. Weeks with Hours gives
        /// Hours, Weeks with no alternative stays Weeks, and Days stays Days.
        /// </summary>
        private string GetUnit(LeaveTypeSummary summary)
        {
            if (summary == null)
            {
                return string.Empty;
            }

            if (summary.Unit != "Weeks" || string.IsNullOrEmpty(summary.AlternativeUnit))
            {
                return summary.Unit;
            }

            return summary.AlternativeUnit;
        }

        #region LeaveStatusChangedCallback Member
        /// <summary>
        /// The positive button applies the pending index. A non-negative which is a tapped row and
        /// only moves that index. Other buttons, such as cancel, leave the spinner as it was.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which)
        {
            if (which == (int)DialogButtonType.Positive)
            {
                SetRadioListDialogValueCallback();
            }
            // Whichever the item clicked, users either choose this item or cancel...
            else if (which >= 0)
            {
                _currentlySelectedItemIndex = which;
            }
        }

        /// <summary>
        /// Applies the index to the spinner that opened the dialog, and a changed selection then
        /// fires its ItemSelected handler. Leave type adds 1 back for the Select Leave row.
        /// </summary>
        private void SetRadioListDialogValueCallback()
        {
            switch (_currentSpinner)
            {
                case SpinnerType.LeaveType:
                    SetSpinnerSelection(_leaveTypeSpinner, _currentlySelectedItemIndex + 1);
                    break;
                case SpinnerType.LeaveStatus:
                    SetSpinnerSelection(_statusSpinner, _currentlySelectedItemIndex);
                    break;
                case SpinnerType.LeaveReason:
                    SetSpinnerSelection(_leaveReasonSpinner, _currentlySelectedItemIndex);
                    break;
            }
        }

        private void SetSpinnerSelection(Spinner spinner, int position, bool animate = true)
        {
            spinner.SetSelection(position, animate);
        }

        /// <summary>
        /// Passes the title, item names and checked index to the radio list dialog through its
        /// arguments.
        /// </summary>
        private void ShowViewDisplayDialog(string[] items, int startIndex, string title)
        {
            var radioListDialog = new RadioListDialogFragment();

            var arguments = new Bundle();
            arguments.PutString("DialogTitle", title);
            arguments.PutStringArray("RadioListItems", items);
            arguments.PutInt("RadioCheckedItem", startIndex);
            radioListDialog.Arguments = arguments;

            var transaction = FragmentManager.BeginTransaction();
            transaction.Add(radioListDialog, "RadioListDialogFragment");
            transaction.Commit();
        }

        #endregion

        /// <summary>
        /// The hours text is written by the amount dialog and by the work-pattern recompute, both
        /// using "0.##". It is parsed back here into AmountTaken on the copy, whatever the unit.
        /// </summary>
        private void HoursTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            _viewLeaveRequest.AmountTaken = decimal.Parse(_hoursTextView.Text);
            UpdateSaveButtonEnabled();
        }

        /// <summary>
        /// Always stores LeaveDays. AmountTaken follows it too when the unit is days and the hours
        /// field is not shown alongside.
        /// </summary>
        private void DaysTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            var leaveDays = decimal.Parse(_daysTextView.Text);
            if (OverrideAmountTakenWithLeaveDays())
            {
                _viewLeaveRequest.AmountTaken = leaveDays;
            }
            _viewLeaveRequest.LeaveDays = leaveDays;
            UpdateSaveButtonEnabled();
        }

        /// <summary>
        /// The weeks field only feeds AmountTaken for a Weeks unit; for other units it leaves the
        /// model unchanged.
        /// </summary>
        private void WeeksTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (_viewLeaveRequest.Unit == "Weeks")
            {
                _viewLeaveRequest.AmountTaken = decimal.Parse(_weeksTextView.Text);
            }
            UpdateSaveButtonEnabled();
        }

        /// <summary>
        /// True for a Days unit when the hours-and-days pair is not shown, which means the day
        /// count is the amount itself.
        /// </summary>
        private bool OverrideAmountTakenWithLeaveDays()
        {
            var leaveRequest = _viewLeaveRequest ?? InitialLeaveRequest;
            return leaveRequest.Unit == "Days" && !ShowBothLeaveHoursAndLeaveDays();
        }

        /// <summary>
        /// Stores the text, then, past MaxLengthCommentLeave characters, warns and cuts the text to
        /// that length. Setting the text runs this handler again, which stores the shortened
        /// comment and finds it within the limit.
        /// </summary>
        private void CommentTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            _viewLeaveRequest.Comment = _commentTextView.Text;
            UpdateSaveButtonEnabled();
            if (!string.IsNullOrEmpty(_commentTextView.Text) && _commentTextView.Text.Length > AndroidConstants.MaxLengthCommentLeave)
            {
                ShowAlertDialog("Please enter a comment with less than 200 characters.");
                _commentTextView.Text = _commentTextView.Text.Remove(AndroidConstants.MaxLengthCommentLeave);
                _commentTextView.ClearFocus();
                BaseActivity.HideKeyboard();
            }
        }

        /// <summary>
        /// The Select Leave row clears the type and unit and returns without refreshing amounts,
        /// reasons or balance. Reselecting the same object also returns early. A different type
        /// sets type and unit, then refreshes the amounts, field visibility, balance, reasons and
        /// save item.
        /// </summary>
        private void LeaveTypeChanged(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var leaveType = _leaveTypeSpinner.GetItemAtPosition(e.Position).Cast<LeaveTypeSummary>();
            if (leaveType.LeaveTypeId != -1)
            {
                if (_viewLeaveRequest.LeaveTypeSummary == null || _viewLeaveRequest.LeaveTypeSummary != leaveType)
                {
                    SetLeaveType(_viewLeaveRequest, leaveType);
                }
                else
                {
                    return;
                }
            }
            else
            {
                SetLeaveType(_viewLeaveRequest, null);
                return;
            }

            UpdateLeaveAmountFromWorkPattern();
            UpdateLeaveHoursDaysAndWeeksVisibility();
            UpdateLeaveBalance();
            UpdateLeaveReasons();
            UpdateSaveButtonEnabled();
        }

        private void StatusChanged(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var leaveStatus = _statusSpinner.GetItemAtPosition(e.Position).ToString();

            // Choosing Withdrawn enables the comment box. On an approved request, any other choice
            // disables it and restores the original comment.
            if ((!InitialLeaveRequest.Status.Equals(LeaveStatus.Withdrawn.ToString()) && leaveStatus.Equals(LeaveStatus.Withdrawn.ToString()))) { _commentTextView.Enabled = true; }
            else if (InitialLeaveRequest.Status.Equals(LeaveStatus.Approved.ToString()))
            {
                _commentTextView.Enabled = false;
                _commentTextView.Text = InitialLeaveRequest.Comment;
            }

            _viewLeaveRequest.Status = leaveStatus;
            UpdateSaveButtonEnabled();
        }

        /// <summary>
        /// An empty reason list leaves SelectedItem null and clears the reason. This branch is also
        /// taken by the direct call from UpdateLeaveReasons with null arguments.
        /// </summary>
        private void ReasonChanged(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (_leaveReasonSpinner.SelectedItem != null)
            {
                var leaveReason = _leaveReasonSpinner.GetItemAtPosition(e.Position).Cast<LeaveReason>();
                _viewLeaveRequest.LeaveReason = leaveReason;
            }
            else
            {
                _viewLeaveRequest.LeaveReason = null;
            }
            UpdateSaveButtonEnabled();
        }

        /// <summary>
        /// Only the attach icon is registered with this listener.
        /// </summary>
        public void OnClick(View v)
        {
            switch(v.Id)
            {
                case Resource.Id.AttachPhotoImageView:
                    AttachPhotoImageViewClicked();
                    break;
            }
        }

        /// <summary>
        /// Builds a plain-text message with the from and to dates as displayed, adding the
        /// reportee's name for someone else's leave. It starts "Please note my upcoming leave on
        /// the following date(s):" followed by " - &lt;from&gt; to &lt;to&gt;". The flag on
        /// HomeActivity is set before the chooser starts.
        /// </summary>
        public void ShareLeaveResquest()
        {
            var gaEvent = new GAEvent
            {
                Action = GAEventAction.Share,
                Category = GAEventCategory.ShareLeaveRequest,
                Label = "Share Leave Request"
            };
            BaseActivity.SendGAEvent(gaEvent);

            var message = new System.Text.StringBuilder();

            if (Arguments.GetBoolean("IsMyLeave"))
            {
                message = new System.Text.StringBuilder(
                    "Please note my upcoming leave on the following date(s):" + System.Environment.NewLine);
            }
            else
            {
              message = new System.Text.StringBuilder(
               "Please note upcoming leave on the following date(s):" + System.Environment.NewLine);
                message.Append(_nameApproveLeave + System.Environment.NewLine);
            }

            message.Append(" - ");
            message.Append(_fromTextView.Text);
            message.Append(" to ");
            message.Append(_toTextView.Text);

            HomeActivity.BackFromShareDetail = true;
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraSubject, "Upcoming Leave");
            intent.PutExtra(Intent.ExtraText, message.ToString());
            intent.PutExtra(Intent.ExtraTitle, "Upcoming Leave");
            StartActivity(Intent.CreateChooser(intent, "Sharing Options"));
        }

        /// <summary>
        /// Identifies which spinner the shared radio list dialog is editing.
        /// </summary>
        private enum SpinnerType
        {
            LeaveType,
            LeaveStatus,
            LeaveReason
        }
    }
}
