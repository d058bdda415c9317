/*
 * Loads the user's payroll setup through a chain of asynchronous calls and builds an expandable
 * layout from the results. The chain runs countries, the payroll details form, bank accounts,
 * giving details, then KiwiSaver for New Zealand or superannuation for Australia. Each success
 * callback stores its data and starts the next call. For each step after the profile,
 * _skipNotPermittedStep is first set to that step's success callback with null, so a not-permitted
 * failure continues the chain with that piece missing. Other failures show a retry dialog; once
 * the view is built, a button opens an email client to request changes.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Controls.PayrollSetup;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.GoogleAnalytics;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.HR;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.PayrollSetup;
using DalroLio.Core.ServiceAccessLayer.API;
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using System.Linq;

namespace DalroLio.AndroidApp.Fragments
{
    public class PayrollSetupFragment : BaseFragment
    {
        private BaseFragment _fragmentToShow;
        private View _view;
        private LinearLayout _rootView;
        private Button _btnRequestChange;
        private PayrollSetupExpandableLayout _payrollSetupExpandableLayout;
        /// <summary>
        /// "NZ", "OZ" or null; selects which retirement-savings details are fetched and passed to
        /// the layout.
        /// </summary>
        private string _currentCountry;
        private IList<AccountBankDetailsModel> _listAccountBankDetails;
        private IList<GivingDetailsModel> _listGivingDetails;
        private KiwiSaverDetailsModel _kiwiSaverDetails;
        private SuperannuationDetailsModel _superannuationDetails;
        /// <summary>
        /// Starts as an empty model but becomes null when the profile step is skipped, which
        /// CreatePayrollSetupView checks.
        /// </summary>
        private FormViewModel _payrollDetailData = new FormViewModel();
        // Goes on without the data of the step being loaded when the server does not permit it.
        private Action _skipNotPermittedStep;

        public PayrollSetupFragment()
        {
            Title = "PAYROLL SETUP";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _view = inflater.Inflate(Resource.Layout.layout_payroll_setup, null);
            _rootView = _view.FindViewById<LinearLayout>(Resource.Id.root_view);
            _btnRequestChange = _view.FindViewById<Button>(Resource.Id.btnRequestChange);

            ShowProgressDialog("Loading data...");

            // The first link in the chain; failures here and in the profile call arrive while
            // _skipNotPermittedStep is still null, so a not-permitted error continues from
            // GetPayrollDetailsSuccess with no form.
            PublicHolidays.GetCountries(GetCountryDataSuccess, LoadPayrollSetupFailure);
            return _view;
        }

        /// <summary>
        /// The country flagged Default decides the branch: "NZ" for New Zealand, "OZ" for
        /// Australia. If neither matches, _currentCountry stays null and the view is built without
        /// KiwiSaver or superannuation.
        /// </summary>
        private void GetCountryDataSuccess(IList<CountryInfo> countries)
        {
            if (countries.IsNotNullValue())
            {
               // Every country is checked, so if several are flagged Default the last match wins,
               // e.g. a default Australia listed after a default New Zealand yields "OZ".
               foreach (var country in countries)
               {
                    if (country.Name.Equals("New Zealand") && country.Default)
                    {
                        _currentCountry = "NZ";
                    } 
                    else if (country.Name.Equals("Australia") && country.Default)
                    {
                        _currentCountry = "OZ";
                    }
               }
               // Requested with the configured payroll details template id, 0 and today's date;
               // the chain continues only when the country list was not null.
               Profile.GetPersonalProfile(DalroLioApplication.DalroLioAccessInfo.PayrollDetailsFormTemplatedId, 0, DateTime.Today, GetPayrollDetailsSuccess, LoadPayrollSetupFailure);
            }
        }

        private void GetPayrollDetailsSuccess(FormViewModel formViewModel)
        {
            _payrollDetailData = formViewModel;
            // Set before the request, so a not-permitted bank account error goes on as if there
            // were no accounts.
            _skipNotPermittedStep = () => GetBankAccountDetailsSuccess(null);
            PayrollSetup.GetBankAccountDetail(GetBankAccountDetailsSuccess, LoadPayrollSetupFailure);
        }

        private void GetBankAccountDetailsSuccess(IList<AccountBankDetailsModel> listAccountBankDetails)
        {
            _listAccountBankDetails = listAccountBankDetails;
            _skipNotPermittedStep = () => GetGivingDetailsSuccess(null);
            PayrollSetup.GetGivingDetails(GetGivingDetailsSuccess, LoadPayrollSetupFailure);
        }

        private void GetGivingDetailsSuccess(IList<GivingDetailsModel> listGivingDetails)
        {
            _listGivingDetails = listGivingDetails;
            // Only one retirement-savings call is made, chosen by country; with no recognised
            // country the view is built at once and both of those fields stay null.
            if (_currentCountry == "NZ")
            {
                _skipNotPermittedStep = () => GetKiwisaverDetailsSuccess(null);
                PayrollSetup.GetKiwisaverDetails(GetKiwisaverDetailsSuccess, LoadPayrollSetupFailure);
                return;

            }
            else if (_currentCountry == "OZ")
            {
                _skipNotPermittedStep = () => GetSuperannuationDetailsSuccess(null);
                PayrollSetup.GetSuperannuationDetails(GetSuperannuationDetailsSuccess, LoadPayrollSetupFailure);
            }
            else
            {
                CreatePayrollSetupView();
            }
        } 

        private void GetKiwisaverDetailsSuccess(KiwiSaverDetailsModel dataKiwiSaverDetails)
        {
            _kiwiSaverDetails = dataKiwiSaverDetails;
            CreatePayrollSetupView();
        }

        private void GetSuperannuationDetailsSuccess(SuperannuationDetailsModel dataSuperannuationDetails)
        {
            _superannuationDetails = dataSuperannuationDetails;
            CreatePayrollSetupView();
        }

        private void CreatePayrollSetupView()
        {
           // Without form data the layout gets no edit helper; otherwise the form is wrapped in
           // one. Either way it also receives the country and all four detail sets, any of which
           // may be null.
           if (_payrollDetailData.IsNullValue())
           {
               _payrollSetupExpandableLayout = new PayrollSetupExpandableLayout(Activity, null, _rootView, _currentCountry, _listAccountBankDetails, _listGivingDetails, _kiwiSaverDetails, _superannuationDetails);
           } else
            {
                EditProfileDataHelper editHelper = new EditProfileDataHelper(_payrollDetailData);
                _payrollSetupExpandableLayout = new PayrollSetupExpandableLayout(Activity, editHelper, _rootView, _currentCountry, _listAccountBankDetails, _listGivingDetails, _kiwiSaverDetails, _superannuationDetails);
            }
          
            // The change request button stays hidden until the layout exists, so it cannot be used
            // while loading or after a hard failure.
            _btnRequestChange.Visibility = ViewStates.Visible;
            _btnRequestChange.Click += ShowSendMail;

            HideProgressDialog();
        }

        private void ShowSendMail(object sender, EventArgs e)
        {
            GAEvent gaEvent = new GAEvent()
            {
                Action = GAEventAction.ChangeRequest,
                Category = GAEventCategory.PayrollSetup,
                Label = "Change Request PayrollSetup"
            };
            // The analytics event is sent before the mail client is looked up, so it is recorded
            // even if no client matches.
            BaseActivity.SendGAEvent(gaEvent);

            HomeActivity.BackFromReportee = true;
            HomeActivity.BackFromChangeRequest = true;

            var emailIntent = new Intent(Intent.ActionSend);
            emailIntent.PutExtra(Intent.ExtraSubject, "Request to change payroll setup information");
            // The message/rfc822 type narrows the matching handlers to mail clients.
            emailIntent.SetType("message/rfc822");

            // Only a handler whose package or class name contains ".android.email" is used; the
            // intent is pinned to the first such package and shown in a chooser, and if none
            // matches nothing opens.
            var activities = Context.PackageManager.QueryIntentActivities(emailIntent, 0);
            if (activities.IsNotNullValue())
            {
                foreach (var activity in activities)
                {
                    if (activity.ActivityInfo.PackageName.ToLower().Contains(".android.email")
                        || activity.ActivityInfo.Name.ToLower().Contains(".android.email"))
                    {
                        emailIntent.SetPackage(activity.ActivityInfo.PackageName);
                        StartActivity(Intent.CreateChooser(emailIntent, "Send mail..."));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A "not permitted" message means the user cannot read this data; the chain goes on as if
        /// the profile, or the later step that failed, were empty. Returns true to mark the error
        /// as handled.
        /// </summary>
        public bool LoadPayrollSetupFailure(Exception ex, string result)
        {
            // Recognised by the exception message text; e.g. a not-permitted giving details error
            // runs GetGivingDetailsSuccess(null), moving on to the country-specific step.
            if (ex.Message.Contains("The current operation is not permitted"))
            {
                if (_skipNotPermittedStep != null)
                    _skipNotPermittedStep();
                else
                    GetPayrollDetailsSuccess(null);
            }
            else
            {
                // Any other error ends the chain: the progress dialog is closed and a dialog that
                // can only be left through its retry button is shown.
                HideProgressDialog();
                ShowErrorPayrollSetupDialog();
            }
            return true;
        }

        public void ShowErrorPayrollSetupDialog()
        {
            View inflate = Activity.LayoutInflater.Inflate(Resource.Layout.error_network, null);
            TextView txtErrorMsg = inflate.FindViewById<TextView>(Resource.Id.error_msg);
            txtErrorMsg.Text = "Loading payroll setup unsuccessful. Please try again.";

            Android.App.AlertDialog.Builder alertBuilder;
            // The dialog style depends on the device's API level, with one style from Lollipop up
            // and another below.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                alertBuilder = new Android.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogCustomLollipop);
            else
                alertBuilder = new Android.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogCustomKitKat);

            alertBuilder.SetView(inflate);
            alertBuilder.SetPositiveButton(Resource.String.alert_try_again, (s, e) =>
            {
                string menuToSelect;
                // The retry button asks the fragment registry which fragment to go back to from
                // this one, and shows it with the menu item it names.
                _fragmentToShow = FragmentRegistry.GetBackFragmentToShow(this, out menuToSelect);
                alertBuilder.Dispose();
                ShowFragmentView(_fragmentToShow, menuToSelect);
            });
            alertBuilder.SetCancelable(false);
            alertBuilder.Show();
        }
    }
}
