/*
 * Displays one payslip at a time: a header with pay date, period end, pay type and net pay, above
 * an expandable list of pay lines grouped by a data helper. Without a payslip passed in, it
 * fetches one through GetEarlierPayslip with id 0; with one, it renders it directly. The arrow
 * images fetch the neighbouring payslip relative to the current pay packet id and ask the home
 * activity to show a new fragment for it. Emailing goes through a choice dialog and a password
 * entry dialog, then sends the current payslip with that password, reopening the entry dialog when
 * the password is blank or rejected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.View;
using DalroLio.AndroidApp.Controls.PayslipDetails;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.Payslip;
using DalroLio.Core.ServiceAccessLayer.API;

using EditText = Android.Widget.EditText;

namespace DalroLio.AndroidApp.Fragments
{
    /// <summary>
    /// Acts as its own expand and collapse listener so each group's open state can be reported to
    /// the adapter.
    /// </summary>
    public class PayslipFragment : BaseFragment, ExpandableListView.IOnGroupExpandListener,
        ExpandableListView.IOnGroupCollapseListener
    {
        /// <summary>
        /// Id of the payslip on screen, the reference point for the earlier and later fetches and
        /// for emailing; it is 0 until a payslip with lines is shown.
        /// </summary>
        private int _currentPayPacketId;
        private Android.Widget.ExpandableListView _listView;
        private View _view;
        private PayslipExpandableDataAdapter _adapter;
        /// <summary>
        /// Held in fields so the blank-password and rejection alerts can reopen this same entry
        /// dialog and clear its field.
        /// </summary>
        private Android.App.AlertDialog _alertDialogPassword;
        EditText _editTextPassword;
        private EmployeePayslip _employeePayslip;

        /// <summary>
        /// Passing null means OnCreateView fetches a payslip itself instead of rendering a given
        /// one.
        /// </summary>
        public PayslipFragment() : this(null)
        {
        }

        public PayslipFragment(EmployeePayslip employeePayslip)
        {
            _employeePayslip = employeePayslip;
            Title = "PAYSLIP";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = inflater.Inflate(Resource.Layout.layout_payslip, null);
            _listView = _view.FindViewById<Android.Widget.ExpandableListView>(Resource.Id.expandable_list);
            if (_employeePayslip == null)
            {
                ShowProgressDialog("Loading data...");
                // Id 0 is the reference used for the first load; the result goes through
                // CreatePayslipView just like a supplied payslip.
                Payslip.GetEarlierPayslip(0, CreatePayslipView, HandleException);
            }
            else
            {
                CreatePayslipView(_employeePayslip);
            }

            return _view;
        }

        private void CreatePayslipView(EmployeePayslip payslip)
        {
            HideProgressDialog();
            ViewCompat.SetElevation(DalroLioSupportActionBar, 0);

            // A payslip without lines only produces a toast; the header, arrows, email button and
            // list stay unbound and the current id keeps its previous value.
            if (payslip.Lines == null)
            {
                ShowToastMessage("No payslip available", null);
                return;
            }

            _currentPayPacketId = payslip.PayPacketId;
            _employeePayslip = payslip;
            PayComponentDataHelper dataHelper = new PayComponentDataHelper(payslip.Lines);
            // The grouping of lines into sections is done by the data helper; the adapter also
            // receives the list's divider height.
            _adapter = new PayslipExpandableDataAdapter(BaseActivity, dataHelper, _listView.DividerHeight);

            SetupPayslipHeaderView(payslip);
            SetupEmailPayslipButton();

            _listView.SetAdapter(_adapter);
            _listView.SetOnGroupExpandListener(this);
            _listView.SetOnGroupCollapseListener(this);
        }

        public void OnGroupCollapse(int groupPosition)
        {
            OnExpandableViewStatusChanged(groupPosition, false);
        }

        public void OnGroupExpand(int groupPosition)
        {
            OnExpandableViewStatusChanged(groupPosition, true);
        }

        /// <summary>
        /// Both listeners land here, e.g. expanding group 2 passes (2, true) to the adapter.
        /// </summary>
        private void OnExpandableViewStatusChanged(int groupPosition, bool isGroupExpanded)
        {
            _adapter.UpdateGroupStatus(groupPosition, isGroupExpanded);
        }

        private void SetupPayslipHeaderView(EmployeePayslip payslip)
        {
            TextView textViewHeading = _view.FindViewById<TextView>(Resource.Id.tvHeading);
            textViewHeading.SetTypeface(textViewHeading.Typeface, TypefaceStyle.Bold);

            TextView textViewDcDate = _view.FindViewById<TextView>(Resource.Id.tvPayDayDate);
            TextView textViewNetPay = _view.FindViewById<TextView>(Resource.Id.tvNetPay);
            TextView textViewPeriodEnding = _view.FindViewById<TextView>(Resource.Id.tvPeriodEnding);
            TextView textViewPayPacketType = _view.FindViewById<TextView>(Resource.Id.tvWeekFortnight);

            textViewDcDate.Text = payslip.DCDate.ToPayDayDateTimeString();
            textViewPeriodEnding.Text = payslip.PEDate.ToPEDateTimeString();
            textViewPayPacketType.Text = payslip.PayPacketType.FormatPayPacketTypeDate();
            // Net pay is the sum of every line in the NetPay category, e.g. lines of 1200.50 and
            // 300 give 1500.50, formatted as currency with the helper's number format; with no
            // such line the fixed text "$0.00" is shown.
            IList<PayslipLine> netPayLines = payslip.Lines.Where(l => l.Category.Equals(ComponentCategoryGroup.NetPay)).ToList();
            NumberFormatInfo providerNumberInfo = FormatHelper.GetMoneyFormat();
            textViewNetPay.Text = netPayLines.Count > 0
                ? netPayLines.Sum(l => l.ComponentAmount).ToString("C", providerNumberInfo)
                : "$0.00";

            ImageView imageLeft = _view.FindViewById<ImageView>(Resource.Id.imageViewLeft);
            // The left arrow passes false, which fetches the later payslip; the right arrow passes
            // true, which fetches the earlier one.
            imageLeft.Click += (a, b) => { ExecuteLoadPayslip(false); };

            ImageView imageRight = _view.FindViewById<ImageView>(Resource.Id.imageViewRight);
            imageRight.Click += (a, b) => { ExecuteLoadPayslip(true); };

            // On the latest payslip there is nothing later, so the left arrow is disabled; on the
            // last one the right arrow is, each with its own image.
            if (payslip.IsLatest)
            {
                imageLeft.Enabled = false;
                imageLeft.SetImageResource(Resource.Drawable.ArrowBlack);
            }

            if (payslip.IsLast)
            {
                imageRight.Enabled = false;
                imageRight.SetImageResource(Resource.Drawable.ArrowBlackReverse);
            }
        }

        private void SetupEmailPayslipButton()
        {
            TextView tvEmailPayslip = _view.FindViewById<TextView>(Resource.Id.tvEmailPayslip);
            tvEmailPayslip.Click += (sender, args) =>
            {
                ShowPayslipPasswordOptionDialog();
            };
        }

        private void ShowPayslipPasswordOptionDialog()
        {
            var builder = new Android.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogCustom);
            // A single-choice list with nothing preselected (-1); picking its only item, index 0,
            // closes this dialog and opens the password entry dialog.
            builder.SetTitle("Your payslip will be password protected.").SetSingleChoiceItems(
                new string[] { "Enter Password" },
                 -1,
                 delegate (object sender, DialogClickEventArgs args)
                 {
                     (sender as Android.App.AlertDialog).Dismiss();
                     if (args.Which == 0)
                     {
                         ShowInputPasswordDialog();
                     }
                 }
                )
            .SetNegativeButton(Resource.String.alert_cancel, delegate (object sender, DialogClickEventArgs e) { })
            .Show();
        }

        private void ShowInputPasswordDialog()
        {
            View dialogView = BaseActivity.LayoutInflater.Inflate(Resource.Layout.payslip_email_password, null);
            _editTextPassword = dialogView.FindViewById<EditText>(Resource.Id.editTextPayslipEmailPassword);
            // Not cancelable, so it closes only through its two buttons, both of which hide the
            // keyboard first.
            _alertDialogPassword = new Android.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogCustom)
                .SetNegativeButton(Resource.String.alert_cancel, delegate (object sender, DialogClickEventArgs e)
                {
                    ForceHideKeyboard(_editTextPassword);
                })
                .SetPositiveButton(Resource.String.alert_try_again, delegate (object sender, DialogClickEventArgs e)
                {
                    ForceHideKeyboard(_editTextPassword);
                    // A blank or whitespace-only password is refused without a request; the
                    // alert's callback reopens the entry dialog with an emptied field and the
                    // keyboard raised.
                    if (_editTextPassword.Text.Trim().Length == 0)
                    {
                        ShowAlertDialog("Password field can not be blank!", (a, b) => {
                            _alertDialogPassword?.Show();
                            _editTextPassword.Text = string.Empty;
                            this.ForceShowKeyboard(_editTextPassword);
                        });
                    }
                    else
                    {
                        ShowProgressDialog("Loading data...");
                        // The trimmed password goes with the current pay packet id; success
                        // reaches EmailPayslipMessage and failure OnInvalidPassword.
                        Payslip.EmailPayslip(_currentPayPacketId, EmailPayslipMessage, OnInvalidPassword, _editTextPassword.Text.Trim());
                    }
                })
                .SetView(dialogView)
                .SetCancelable(false)
                .Create();
            _alertDialogPassword.Show();
            this.ForceShowKeyboard(_editTextPassword);
        }

        /// <summary>
        /// Failures of the email request show the returned message, then reopen the entry dialog
        /// cleared; returning true marks the error as handled.
        /// </summary>
        private bool OnInvalidPassword(Exception e, string message)
        {
            ShowAlertDialog(message, (a, b) => {
                _alertDialogPassword?.Show();
                _editTextPassword.Text = string.Empty;
                this.ForceShowKeyboard(_editTextPassword);
            });
            return true;
        }

        private void ForceShowKeyboard(View view)
        {
            if (view == null) return;
            // Focus comes first so the forced keyboard types into this field.
            view.RequestFocus();
            var manager = (InputMethodManager)Activity.GetSystemService(AppCompatActivity.InputMethodService);
            manager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }

        private void ForceHideKeyboard(View view)
        {
            if (view == null) return;
            var manager = (InputMethodManager)Activity.GetSystemService(AppCompatActivity.InputMethodService);
            // Hiding needs the view's window token; the flag None adds no condition.
            manager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        private void EmailPayslipMessage(string response)
        {
            HideProgressDialog();
            ShowAlertDialog("Payslip has been sent", null);
        }

        /// <summary>
        /// True fetches the earlier payslip and false the later one, both relative to the current
        /// pay packet id.
        /// </summary>
        private void ExecuteLoadPayslip(bool loadPrevious)
        {
            if (loadPrevious)
            {
                ShowProgressDialog("Loading data...");
                Payslip.GetEarlierPayslip(_currentPayPacketId, UpdateFragmentForPayslip, HandleException);
            }
            else
            {
                ShowProgressDialog("Loading data...");
                Payslip.GetLaterPayslip(_currentPayPacketId, UpdateFragmentForPayslip, HandleException);
            }
        }

        /// <summary>
        /// The fragment is not redrawn in place; the home activity shows a new payslip fragment
        /// built from the fetched payslip, and with any other host only the progress dialog is
        /// hidden.
        /// </summary>
        private void UpdateFragmentForPayslip(EmployeePayslip payslip)
        {
            HideProgressDialog();
            HomeActivity activity = (Activity as HomeActivity);
            if (activity != null)
            {
                activity.ShowPayslipFragment(payslip);
            }
        }

        /// <summary>
        /// Before pausing, the password dialog's window is set to keep the keyboard hidden and the
        /// keyboard is dismissed from the field, so it does not stay up over the next screen.
        /// </summary>
        public override void OnPause()
        {
            _alertDialogPassword?.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            _editTextPassword?.RequestFocus();
            this.ForceHideKeyboard(_editTextPassword);
            base.OnPause();
        }
    }
}
