/*
 * A numeric keypad dialog for editing a leave amount. OnCreateDialog reads the unit name and
 * current amount from the arguments or the saved state, shows the current value, and starts the
 * entry field at "0". The digit, dot and clear buttons edit that text within limits on total
 * digits and decimal places. OK parses the text and hands the decimal to the fragment tagged as
 * the home screen's current fragment, if that fragment implements IHoursDialogListener. Cancel
 * only closes the dialog.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Helper;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace DalroLio.AndroidApp.Fragments.Dialogs
{
    public class LeaveAmountDialogFragment : DialogFragment
    {
        /// <summary>
        /// Implemented by the fragment found under HomeActivity.CurrentFragmentTag, which receives
        /// the parsed amount.
        /// </summary>
        public interface IHoursDialogListener
        {
            void OnHoursDialogOkClick(LeaveAmountDialogFragment dialog, decimal hoursValue);
        }
        private string _leaveUnit;
        private decimal _leaveAmount;
        private readonly NumberFormatInfo _decimalFormat = FormatHelper.GetDecimalFormat();
        /// <summary>
        /// The maximum number of digits allowed after the dot.
        /// </summary>
        private const int DecimalPlacesAllowed = 4;

        private TextView _leaveAmountTextView;
        private TextView _leaveUnitTextView;
        private IHoursDialogListener _listener;

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // Arguments take precedence; the saved state is read only when there are no arguments.
            if (Arguments != null)
                GetValuesFromBundle(Arguments);
            else if (savedState != null)
                GetValuesFromBundle(savedState);

            // The listener is found by tag rather than passed in. If that fragment does not
            // implement the interface, _listener is null.
            var fragment = Activity.SupportFragmentManager.FindFragmentByTag(HomeActivity.CurrentFragmentTag);
            _listener = fragment as IHoursDialogListener;
            var inflater = Activity.LayoutInflater;
            var view = inflater.Inflate(Resource.Layout.EditAmountDialog, null);

            var currentValueTextView = view.FindViewById<TextView>(Resource.Id.current_value_text_view);

            // The "Amount" unit uses grouping and up to four decimals with trailing zeros dropped,
            // so 1234.5 shows as "1,234.5". Other units use the N format with the helper's number
            // format.
            if (_leaveUnit.Equals("Amount"))
            {
                currentValueTextView.Text = $"Current value: {_leaveAmount.ToString("#,##0.####")}";
            }
            else
            {
                currentValueTextView.Text = $"Current value: {_leaveAmount.ToString("N", _decimalFormat)}";
            }

            _leaveUnitTextView = view.FindViewById<TextView>(Resource.Id.leave_unit_text_view);
            _leaveUnitTextView.Text = _leaveUnit + ":";
            _leaveAmountTextView = view.FindViewById<TextView>(Resource.Id.leave_amount_text_view);
            // The field starts at "0", which the first non-zero digit replaces.
            _leaveAmountTextView.Text = "0";

            SetupButtonEvents(view);

            var builder = new AlertDialog.Builder(Activity);
            builder.SetView(view);
            builder.SetTitle(string.Format("Edit {0}", _leaveUnit));
            builder.SetPositiveButton("OK", OkClicked);
            builder.SetNegativeButton("Cancel", CancelClicked);

            var editDialog = builder.Create();
            return editDialog;
        }

        private void OkClicked(object sender, DialogClickEventArgs e)
        {
            // A trailing dot is dropped, so "12." becomes "12". Replace removes every dot, but
            // DotButtonClicked allows only one.
            if (_leaveAmountTextView.Text.EndsWith("."))
                _leaveAmountTextView.Text = _leaveAmountTextView.Text.Replace(".", string.Empty);

            // Empty or unparsable text gives zero. The keypad writes a dot for the decimal point,
            // whatever the device's culture.
            _listener.OnHoursDialogOkClick(this, decimal.TryParse(_leaveAmountTextView.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal result) ? result : decimal.Zero);                      
        }

        private void CancelClicked(object sender, DialogClickEventArgs e)
        {

        }

        private void SetupButtonEvents(View view)
        {
            var btnOne = view.FindViewById<TextView>(Resource.Id.number_one_button);
            var btnTwo = view.FindViewById<TextView>(Resource.Id.number_two_button);
            var btnThree = view.FindViewById<TextView>(Resource.Id.number_three_button);
            var btnFour = view.FindViewById<TextView>(Resource.Id.number_four_button);
            var btnFive = view.FindViewById<TextView>(Resource.Id.number_five_button);
            var btnSix = view.FindViewById<TextView>(Resource.Id.number_six_button);
            var btnSeven = view.FindViewById<TextView>(Resource.Id.number_seven_button);
            var btnEight = view.FindViewById(Resource.Id.number_eight_button);
            var btnNine = view.FindViewById(Resource.Id.number_nine_button);
            var btnZero = view.FindViewById(Resource.Id.number_zero_button);
            var btnClear = view.FindViewById(Resource.Id.clear_button);
            var btnDot = view.FindViewById(Resource.Id.dot_button);

            btnOne.Click += NumberButtonClick;
            btnTwo.Click += NumberButtonClick;
            btnThree.Click += NumberButtonClick;
            btnFour.Click += NumberButtonClick;
            btnFive.Click += NumberButtonClick;
            btnSix.Click += NumberButtonClick;
            btnSeven.Click += NumberButtonClick;
            btnEight.Click += NumberButtonClick;
            btnNine.Click += NumberButtonClick;
            btnZero.Click += NumberButtonClick;
            btnDot.Click += (a, b) => DotButtonClicked();
            btnClear.Click += (a, b) => ClearButtonClicked();
        }

        private void ClearButtonClicked()
        {
            _leaveAmountTextView.Text = string.Empty;
        }

        private void DotButtonClicked()
        {
            // Allows at most one dot. On an empty field it writes "0.", so the text never starts
            // with a bare dot.
            if (!_leaveAmountTextView.Text.Contains("."))
            {
                if (_leaveAmountTextView.Text == string.Empty)
                {
                    _leaveAmountTextView.Text += "0";
                }

                _leaveAmountTextView.Text += ".";
            }
        }

        private void NumberButtonClick(object sender, System.EventArgs e)
        {
            // Ignores senders that are not a TextView or that fail IsNotNullValue.
            if (!(sender is TextView btn) || !btn.IsNotNullValue())
            {
                return;
            }

            // The digit limit counts digits only, not the dot.
            if (_leaveAmountTextView.Text.Replace(".", "").Length >= Helper.AndroidConstants.MaxAmountNumber)
                return;

            if (!_leaveAmountTextView.Text.Equals(string.Empty))
            {
                // A lone "0" is replaced rather than appended to, so no leading zeros build up,
                // and pressing 0 again does nothing.
                if (_leaveAmountTextView.Text.Equals("0"))
                {
                    if (btn.Text.Equals("0"))
                    {
                        return;
                    }

                    _leaveAmountTextView.Text = btn.Text;
                    return;
                }

                // Example: for "1.2345" the dot is at index 1 and the length is 6, which is at
                // least 1 + 4 + 1, so a fifth decimal is refused with a toast.
                var dotPosition = _leaveAmountTextView.Text.IndexOf(".");
                if (dotPosition >= 0 && _leaveAmountTextView.Text.Length >= dotPosition + DecimalPlacesAllowed + 1)
                {
                    ShowToast("Only 4 decimal places allowed.");
                    return;
                }
            }

            _leaveAmountTextView.Text += btn.Text;
        }

        private void ShowToast(string message)
        {
            // The toast appears only when the host activity is a BaseActivity.
            if (Activity is BaseActivity bActivity)
                bActivity.ShowToastMessage(message);
        }

        private void GetValuesFromBundle(Bundle bundle)
        {
            _leaveUnit = bundle.GetString("DialogTitle");
            // The amount arrives as a double and is converted to decimal; a missing key gives 0.
            _leaveAmount = (decimal) bundle.GetDouble("Hours", 0);
        }
    }
}
