/*
 * Shows the profile of one reportee in read-only form and lets the user switch to another reportee
 * from a picker dialog. OnCreate binds the views, reads the template and person ids from the
 * intent, and requests the profile for today; the callback then builds an expandable layout into
 * the scroll view. Picking a reportee marks _checkSelect, so later loads keep the new person id
 * instead of re-reading the intent. The static ReadOnly flag is true while this screen is active.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Controls.MyProfile;
using DalroLio.AndroidApp.Fragments;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer.Model.HR;
using DalroLio.Core.ServiceAccessLayer.API;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;


namespace DalroLio.AndroidApp
{
    [Activity(Label = "ProfileReporteeActivity", Theme = "@style/DalroLioTheme", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, Exported = false)]
    public class ProfileReporteeActivity : BaseActivity
    {
        private LinearLayout _rootViewReportee;
        private ScrollView _scrollViewReportee;
        private Button _btnReporteeDetail;
        private ArrayAdapter _autoAdapter;
        private ProfileExpandableLayout _profileExpandableLayout;
        private Toolbar _toolbarReportee;
        /// <summary>
        /// Becomes true once a reportee is picked in the dialog; from then on GetDataForUI stops
        /// reading ids from the intent.
        /// </summary>
        private bool _checkSelect;
        private ReporteeShowDialog _reporteeShow;
        private string _templateId, _personId, _nameReportee;

        /// <summary>
        /// Static, so its value is visible to other classes; set true on create and false on pause.
        /// </summary>
        public static bool ReadOnly { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_my_reportee);
            AddControls();
            // The progress dialog is hidden in CreateProfileView, once the profile arrives.
            ShowProgressDialog("Loading data...");
            ReadOnly = true;
            GetDataForUI();
            GetDataAutoComplete();

            _btnReporteeDetail.Click += OnReportClick;

            SetSupportActionBar(_toolbarReportee);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            _toolbarReportee.SetNavigationIcon(Resource.Drawable.ic_menu);
            // Runs after GetDataForUI has filled _nameReportee from the intent.
            Title = _nameReportee;
        }

        private void AddControls()
        {
            _rootViewReportee = FindViewById<LinearLayout>(Resource.Id.my_reportee_scrollView_rootView);
            _scrollViewReportee = FindViewById<ScrollView>(Resource.Id.scrollView_my_reportee);
            _btnReporteeDetail = FindViewById<Button>(Resource.Id.scrollView_my_reportee_btnReport);
            _toolbarReportee = FindViewById<Toolbar>(Resource.Id.toolbarReportee);
            _toolbarReportee.SetTitleTextColor(new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.dalrolio_white)));
        }
        private void GetDataForUI()
        {
            // Only the first load reads the extras. After a picker selection, _personId holds the
            // chosen person and _templateId stays as it was.
            if (!_checkSelect)
            {
                _templateId = Intent.GetStringExtra("TemplateId") ?? string.Empty;
                _personId = Intent.GetStringExtra("PersonId") ?? string.Empty;
                _nameReportee = Intent.GetStringExtra("NameReportee") ?? string.Empty;
            }
            // Both ids must be integer text. A missing extra becomes an empty string, which
            // int.Parse rejects with a FormatException. Errors go to the inherited
            // HandleException.
            Profile.GetPersonalProfile(int.Parse(_templateId), int.Parse(_personId), DateTime.Today, CreateProfileView, HandleException);
        }
        private void CreateProfileView(FormViewModel formViewModel)
        {
            var editProfileDataHelper = new EditProfileDataHelper(formViewModel);
            HideProgressDialog();
            _profileExpandableLayout = new ProfileExpandableLayout(this, editProfileDataHelper, _rootViewReportee, _scrollViewReportee);
            // The report button is revealed only after a profile has been built.
            _btnReporteeDetail.Visibility = Android.Views.ViewStates.Visible;
        }
        private void OnReportClick(object sender, EventArgs e)
        {
            _reporteeShow = new ReporteeShowDialog(this, _autoAdapter, MyProfileFragment.ListEmployeeReportee);
            // Only a positive result changes anything; a cancelled dialog leaves the current
            // profile shown.
            _reporteeShow.ShowDialog((result) =>
            {
                if (result)
                {
                    _checkSelect = true;
                    _personId = _reporteeShow.PersonId;
                    UpdateContentProfile(_reporteeShow.NameReportee);
                }
            });
        }
        private void GetDataAutoComplete()
        {
            // Each reportee entry is turned into its string form to feed the autocomplete list.
            _autoAdapter = new AutoReporteeAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, MyProfileFragment.ListEmployeeReportee.ConvertAll(x => Convert.ToString(x)));
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Although the navigation icon is a menu drawable, tapping it closes this screen.
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            // Coming back to this activity after it was stopped sends the user to login.
            NavigateToLogin(null);
        }

        protected override void OnPause()
        {
            base.OnPause();
            ReadOnly = false;
        }

        private void UpdateContentProfile(string title)
        {
            ShowProgressDialog("Loading data...");
            // The old layout is removed before reloading so the new profile does not stack below
            // it.
            _rootViewReportee.RemoveAllViews();
            Title = title;
            GetDataForUI();
        }
    }
}
