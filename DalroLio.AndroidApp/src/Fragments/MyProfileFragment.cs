/*
 * Shows the personal-details form for the signed-in employee, lets them save it, and opens a
 * chosen reportee's profile in another activity. OnCreateView starts two asynchronous requests:
 * one for the form, which CreateProfileView turns into a ProfileExpandableLayout, and one for the
 * reportee list, which fills a static list and an adapter. Change events from the layout set
 * HasChange and enable the save menu item. A save runs from OnMenuItemClick or the exit dialog
 * through SaveIfValid, the layout's validation and SaveProfileData to SaveProfileSuccess, which
 * resets the change state and runs any exit waiting on the save.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Controls;
using DalroLio.AndroidApp.Controls.MyProfile;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.HR;
using DalroLio.Core.BusinessLayer.Model.ReporteeProfile;
using DalroLio.Core.ServiceAccessLayer.API;
using IMenuItem = Android.Views.IMenuItem;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DalroLio.AndroidApp.Fragments
{
    public class MyProfileFragment : BaseFragment, Toolbar.IOnMenuItemClickListener
    {
        View _view;
        private LinearLayout _rootView;
        private ScrollView _scrollView;
        private Button _btnReportee;
        private ArrayAdapter _autoAdapter;
        private IMenuItem _saveMenuItem;
        private ProfileExpandableLayout _profileExpandableLayout;
        /// <summary>
        /// Backing field for HasChange: only a layout change event sets it true, and
        /// SaveProfileSuccess clears it.
        /// </summary>
        private bool _hasChange;
        private string _personId;
        private string _nameReportee;
        // The exit that waits for a save chosen in the exit dialog.
        private Action<bool> _exitAfterSave;
        ReporteeShowDialog _reporteeShow;

        /// <summary>
        /// Static, so it is shared by every instance; it stays unset until a list request returns a
        /// value that passes IsNotNullValue.
        /// </summary>
        public static List<EmployeeReportee> ListEmployeeReportee { get; set; }


        public MyProfileFragment() : base()
        {
            Title = "EMPLOYEE INFO";
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _view = inflater.Inflate(Resource.Layout.fragment_my_profile, null);
            _rootView = _view.FindViewById<LinearLayout>(Resource.Id.profileRootView);
            _scrollView = _view.FindViewById<ScrollView>(Resource.Id.scrollView1);
            _btnReportee = _view.FindViewById<Button>(Resource.Id.btn_reportee);

            // Shown once for both requests; each success callback hides it, so the first one to
            // finish closes it.
            ShowProgressDialog("Loading data...");

            // Get form
            Profile.GetPersonalProfile(DalroLioApplication.DalroLioAccessInfo.PersonalDetailsFormTemplateId, 0,
                DateTime.Today, CreateProfileView,
                (error, t) =>
                {
                    return HandleExceptionNoAlert(error, t);
                }
            );

            // Get List Employee Reportee
            ReporteeProfile.GetListEmployeeReportee(DalroLioApplication.DalroLioAccessInfo.PersonalDetailsFormTemplateId, 1, SaveListEmployeeReportee,
                (error, t) =>
                {
                    return HandleExceptionNoAlert(error, t);
                }
            );

            // The base setup must run before the save item is looked up; a new fragment has
            // HasChange false, so save starts disabled.
            SetupMenuForToolbar(Resource.Menu.menu_profile);

            _btnReportee.Click += OnReporteeClick;

            return _view;
        }

        private void SaveListEmployeeReportee(IList<EmployeeReportee> listEmployeeReportee)
        {
            // An unusable result leaves the previous static list and adapter in place; otherwise
            // each entry's Convert.ToString text becomes one adapter row.
            if (listEmployeeReportee.IsNotNullValue())
            {
                ListEmployeeReportee = new List<EmployeeReportee>(listEmployeeReportee);
                _autoAdapter = new AutoReporteeAdapter(Activity, Android.Resource.Layout.SimpleListItem1, ListEmployeeReportee.ConvertAll(x => Convert.ToString(x)));
            }
            HideProgressDialog();
        }

        private void OnReporteeClick(object sender, EventArgs e)
        {
            // The dialog gets whatever adapter and list exist at tap time, so their content
            // depends on whether the list request has finished.
            _reporteeShow = new ReporteeShowDialog(Activity, _autoAdapter, ListEmployeeReportee);
            _reporteeShow.ShowDialog(result =>
            {
                if (result)
                {
                    // These fields, not the method argument, are what UpdateContentFragment puts
                    // on the intent.
                    _personId = _reporteeShow.PersonId;
                    _nameReportee = _reporteeShow.NameReportee;
                    UpdateContentFragment(_nameReportee);
                }
            });
        }


        protected override void SetupMenuForToolbar(int? resId)
        {
            base.SetupMenuForToolbar(resId);
            // The item is kept so change and save handlers can toggle it; registering this
            // fragment routes toolbar taps to OnMenuItemClick.
            _saveMenuItem = DalroLioSupportActionBar.Menu.FindItem(Resource.Id.menu_save).SetEnabled(HasChange);
            DalroLioSupportActionBar.SetOnMenuItemClickListener(this);
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            int id = item.ItemId;

            HideKeyboard();

            // A disabled save item makes the tap do nothing; clearing focus first makes the edited
            // field lose focus before validation runs.
            if (id == Resource.Id.menu_save && _saveMenuItem.IsEnabled)
            {
                var currentFocus = Activity.CurrentFocus;
                currentFocus?.ClearFocus();
                SaveIfValid();
            }
            
            // Every item, save included, returns the base handler's result.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The layout validates the form and reports back. The save starts only when it returns
        /// true, and then the given exit waits for the save to succeed; otherwise the validation
        /// alert is shown and onInvalid runs.
        /// </summary>
        private void SaveIfValid(Action onInvalid = null, Action<bool> exitAfterSave = null)
        {
            OnSaveButtonPressed(result =>
            {
                if (result)
                {
                    // Stored before the request starts so SaveProfileSuccess can find it; a menu
                    // save passes null and so clears any earlier exit.
                    _exitAfterSave = exitAfterSave;
                    ShowProgressDialog("Saving ...");
                    SaveProfileData();
                }
                else
                {
                    var builder = new AlertDialog.Builder(Activity);
                    builder.SetMessage("There were validation errors when attempting to save your profile.  Please correct them and try again")
                        .SetNegativeButton(Resource.String.btnOk, (e, w) => { }).Create().Show();
                    onInvalid?.Invoke();
                }
            });
        }

        public void OnSaveButtonPressed(Action<bool> isAllowedToSave)
        {
            // Focus moves to the scroll view before the layout validates and answers through
            // isAllowedToSave.
            _scrollView.RequestFocus();
            _profileExpandableLayout.OnSaveButtonPressed(isAllowedToSave);
        }

        private void OnDataChangeEventHandler(object sender, ProfileExpandableLayout.OnProfileDataChangeEvent e)
        {
            // Events without a change are ignored, so the save item is never disabled here; only a
            // successful save turns it off.
            if (e.HasChange)
            {
                HasChange = true;
                _saveMenuItem.SetEnabled(true);
            }
        }

        private void SaveProfileData()
        {
            // With no form values nothing is sent, yet the success path still runs, resetting
            // HasChange and releasing a waiting exit.
            if (_profileExpandableLayout.SaveViewModel.formValues == null)
            {
                SaveProfileSuccess(string.Empty);
                return;
            }

            _profileExpandableLayout.SaveViewModel.relevantDate = DateTime.Today;

            Profile.SavePersonalProfile(DalroLioApplication.DalroLioAccessInfo.PersonalDetailsFormTemplateId, 0, _profileExpandableLayout.SaveViewModel,
                SaveProfileSuccess, HandleException);
        }

        private void SaveProfileSuccess(string result)
        {
            HasChange = false;
            _saveMenuItem.SetEnabled(HasChange);
            // A fresh model keeps values already saved out of the next save.
            _profileExpandableLayout.SaveViewModel = new SaveViewModel();
            HideProgressDialog();
            Toast.MakeText(Activity, "Saved successfully", ToastLength.Long).Show();
            // The waiting exit receives true once and is then cleared, so a later menu save cannot
            // trigger it again.
            _exitAfterSave?.Invoke(true);
            _exitAfterSave = null;

        }

        private void CreateProfileView(FormViewModel formViewModel)
        {
            var helper = new EditProfileDataHelper(formViewModel);

            _profileExpandableLayout = new ProfileExpandableLayout(Activity, helper, _rootView, _scrollView);
            _profileExpandableLayout.OnDataChange += OnDataChangeEventHandler;

            // The reportee button is shown only with this access flag; otherwise it keeps the
            // visibility set in the layout.
            if(DalroLioApplication.DalroLioAccessInfo.HasAccessToViewReporteePersonalDetails)
            {
                _btnReportee.Visibility = ViewStates.Visible;
            }

            HideProgressDialog();
        }


        /// <summary>
        /// The callback gets true to leave and false to stay. With no changes it gets true at once.
        /// Otherwise Cancel gives false, Discard gives true, and Save gives false after failed
        /// validation or true after a successful save.
        /// </summary>
        public void OnExitScreen(Action<bool> callback)
        {
            Activity.CurrentFocus?.ClearFocus();
            _scrollView.RequestFocus();
            if (HasChange)
            {
                var builder = new AlertDialog.Builder(Activity);
                builder.SetMessage("Any unsaved changes will be lost. Would you like to save before continuing?")
                    .SetNegativeButton(Resource.String.Cancel,
                        (e, w) =>
                        {
                            callback.Invoke(false);
                        })
                    .SetNeutralButton(Resource.String.btnDiscard, (e, w) =>
                        {
                            callback.Invoke(true);
                        })
                    .SetPositiveButton(Resource.String.btnSave, (e, w) =>
                        {
                            // The form is validated as the menu save does, and the exit continues
                            // once the save succeeds.
                            SaveIfValid(() => callback.Invoke(false), callback);
                        })
                    .SetCancelable(false)
                    .Create().Show();
            }
            else
            {
                callback.Invoke(true);
            }
        }

        /// <summary>
        /// Plain accessor over _hasChange; setting it does not update the save item, so callers
        /// toggle that separately.
        /// </summary>
        public bool HasChange
        {
            get => _hasChange;
            set => _hasChange = value;
        }

        private void UpdateContentFragment(string nameReportee)
        {
            // The template id is sent as a string alongside the id and name from the reportee
            // dialog, and the static BackFromReportee flag is set before the activity starts.
            Intent intent = new Intent(Activity, typeof(ProfileReporteeActivity));
            HomeActivity.BackFromReportee = true;
            intent.PutExtra("TemplateId", DalroLioApplication.DalroLioAccessInfo.PersonalDetailsFormTemplateId.ToString());
            intent.PutExtra("PersonId", _personId);
            intent.PutExtra("NameReportee", _nameReportee);
            StartActivity(intent);
        }
    }
}
