/*
 * Builds a read-only payroll summary into a given container as a stack of expandable sections, all
 * created during construction. Payroll details come from the helper's control models; each is
 * formatted and shown with the same profile rows used for editing, but with no callbacks and with
 * the row's Enabled set to false. Bank accounts follow, and then the country code decides the
 * rest. "NZ" adds payroll giving and KiwiSaver, "OZ" adds workplace giving and superannuation, and
 * any other code stops after the bank section. A section with no data shows a single message row
 * instead.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DalroLio.AndroidApp.Controls.MyProfile;
using DalroLio.AndroidApp.CustomControls;
using DalroLio.AndroidApp.Helper;
using static DalroLio.Core.BusinessLayer.Extensions;
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.HR;
using DalroLio.Core.BusinessLayer.Model.PayrollSetup;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DalroLio.AndroidApp.Controls.PayrollSetup
{
    public class PayrollSetupExpandableLayout
    {
        /// <summary>
        /// Row kinds returned by GetChildType and switched on in GetCorrectChildView; the numbers
        /// only need to be distinct.
        /// </summary>
        private const int INPUT_TEXT_ITEM = 0;
        private const int COMBOBOX_ITEM = 1;
        private const int CHECKBOX_ITEM = 2;
        private const int RADIO_GROUP_ITEM = 3;
        private const int DATE_PICKER_ITEM = 4;
        private const int TIME_PICKER_ITEM = 5;
        private const int GROUP_ITEM = 6;

        private EditProfileDataHelper _helper;
        private ViewGroup _rootView;
        private Context _context;

        private string _currentCountry;
        private IList<AccountBankDetailsModel> _listAccountBank;
        private IList<GivingDetailsModel> _listGivingDetails;
        private KiwiSaverDetailsModel _kiwiSaverDetails;
        private SuperannuationDetailsModel _superannuationDetails;

        /// <summary>
        /// Money format fetched once per layout and reused for every currency value formatted
        /// below.
        /// </summary>
        private readonly NumberFormatInfo _moneyFormat = FormatHelper.GetMoneyFormat();

        public PayrollSetupExpandableLayout(
                                    Context context,
                                    EditProfileDataHelper helper,
                                    ViewGroup rootView,
                                    string currentCountry,
                                    IList<AccountBankDetailsModel> listAccountBank,
                                    IList<GivingDetailsModel> listGivingDetails,
                                    KiwiSaverDetailsModel kiwiSaverDetails,
                                    SuperannuationDetailsModel superannuationDetails
                                   )
        {
            _helper = helper;
            _rootView = rootView;
            _context = context;
            _currentCountry = currentCountry;
            _listAccountBank = listAccountBank;
            _listGivingDetails = listGivingDetails;
            _kiwiSaverDetails = kiwiSaverDetails;
            _superannuationDetails = superannuationDetails;

            // The whole view tree is built and attached to rootView here, so there is no separate
            // load step after construction.
            InitializeLayout();
        }

        private void InitializeLayout()
        {
            #region PayrollDetails

            // A null helper means there are no payroll detail models, which
            // CreatePayrollDetailGroup renders as an access message.
            if (_helper.IsNullValue())
                _rootView.AddView(CreatePayrollDetailGroup(null));
            else
            {
                var listItemForPayrollDetail = _helper.GetAllGroup();
                _rootView.AddView(CreatePayrollDetailGroup(listItemForPayrollDetail));
            }

            #endregion

            #region AccountBankDetails

            _rootView.AddView(CreateBankAccoutDetailGroup());

            #endregion

            // The country codes are exact, case-sensitive matches, and only these two add sections
            // beyond bank accounts.
            if (_currentCountry == "NZ")
            {
                #region PayrollGivingDetails

                ExpandableLayout exPayRollGiving = new ExpandableLayout(_context, "PAYROLL GIVING DETAILS");

                // A null giving list and an empty one are treated alike and both show the message
                // row.
                if (_listGivingDetails.IsNotNullValue() && _listGivingDetails.Count != 0)
                {
                    // Bottom padding of 30 pixels is added only when real rows follow.
                    exPayRollGiving.ContentLayout.SetPadding(0, 0, 0, 30);
                    exPayRollGiving.ContentLayout.AddView(CreatePayrollGivingDetailGroup());
                }
                else
                {
                    exPayRollGiving.ContentLayout.AddView(ErrorBaseItem("You have no payroll giving setup."));
                }

                _rootView.AddView(exPayRollGiving);

                #endregion

                #region KiwisaverDetails

                _rootView.AddView(CreateKiwisaverDetailGroup());

                #endregion
            }
            else if (_currentCountry == "OZ")
            {
                #region WorkplaceGivingDetails

                // Uses the same rows as the NZ giving section; only the title and the empty
                // message differ.
                ExpandableLayout exWorkplaceGiving = new ExpandableLayout(_context, "WORKPLACE GIVING DETAILS");

                if (_listGivingDetails.IsNotNullValue() && _listGivingDetails.Count != 0)
                {
                    exWorkplaceGiving.ContentLayout.SetPadding(0, 0, 0, 30);
                    exWorkplaceGiving.ContentLayout.AddView(CreatePayrollGivingDetailGroup());
                }
                else
                {
                    exWorkplaceGiving.ContentLayout.AddView(ErrorBaseItem("You have no workplace giving setup."));
                }

                _rootView.AddView(exWorkplaceGiving);

                #endregion

                #region SuperannuationDetails

                _rootView.AddView(CreateSuperannuationDetailGroup());

                #endregion
            }
        }

        private View CreateBankAccoutDetailGroup()
        {
            ExpandableLayout exAccountBank = new ExpandableLayout(_context, "BANK ACCOUNT DETAILS");

            LinearLayout linearLayout = new LinearLayout(_context);
            linearLayout.Orientation = Orientation.Vertical;

            // A null account list and an empty one both fall to the message row.
            if (_listAccountBank.IsNotNullValue() && _listAccountBank.Count != 0)
            {
                var count = 0;

                foreach (var item in _listAccountBank)
                {
                    View view = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.base_payroll_setup_account_detail_item, null);
                    view.FindViewById<TextView>(Resource.Id.baseAccountDetailItem_txt_bankAccoutValue).Text = item.BankAccountNumber;
                    // Particulars, code and reference are joined with no separator, so "RENT",
                    // "A1" and "JUNE" show as "RENTA1JUNE".
                    view.FindViewById<TextView>(Resource.Id.baseAccountDetailItem_txt_combine).Text = item.Particulars + item.Code + item.Reference;
                    // An account paying the direct-credit balance shows the word Balance; any
                    // other account has DcAmount converted to decimal and printed as currency.
                    if (item.IsDirectCreditBalance)
                        view.FindViewById<TextView>(Resource.Id.baseAccountDetailItem_txt_amount).Text = "Balance";
                    else
                        view.FindViewById<TextView>(Resource.Id.baseAccountDetailItem_txt_amount).Text = Convert.ToDecimal(item.DcAmount).ToString("C", _moneyFormat);

                    // count is the loop index, so with three accounts the row at index 2 hides its
                    // view_item_account view. Invisible keeps that view's space in the layout.
                    if (count == _listAccountBank.Count - 1)
                        view.FindViewById<View>(Resource.Id.view_item_account).Visibility = ViewStates.Invisible;

                    linearLayout.AddView(view);

                    count++;
                }

                exAccountBank.ContentLayout.AddView(linearLayout);
            }
            else
            {
                exAccountBank.ContentLayout.AddView(ErrorBaseItem("You have no bank account setup."));
            }

            return exAccountBank;
        }

        private View CreatePayrollGivingDetailGroup()
        {
            LinearLayout linearLayout = new LinearLayout(_context);
            linearLayout.Orientation = Orientation.Vertical;

            foreach (var item in _listGivingDetails)
            {
                // Each giving entry becomes a title/value row, with the amount converted to
                // decimal and shown as currency.
                linearLayout.AddView(BaseItem(item.Name, Convert.ToDecimal(item.Amount).ToString("C", _moneyFormat)));
            }

            return linearLayout;
        }

        private View CreateKiwisaverDetailGroup()
        {
            ExpandableLayout exKiwiSaver = new ExpandableLayout(_context, "KIWISAVER DETAILS");

            LinearLayout linearLayout = new LinearLayout(_context);
            linearLayout.Orientation = Orientation.Vertical;

            // A missing model and a non-member are handled the same way; the else-if is the exact
            // complement, so one branch always runs.
            if (_kiwiSaverDetails.IsNotNullValue() && _kiwiSaverDetails.IsKiwiSaverMember)
            {
                linearLayout.AddView(BaseItem("Employee Percentage", _kiwiSaverDetails.EmployeePercentage + "%"));
                linearLayout.AddView(BaseItem("Employer Percentage", _kiwiSaverDetails.EmployerPercentage + "%"));

                exKiwiSaver.ContentLayout.AddView(linearLayout);
            }
            else if (_kiwiSaverDetails.IsNullValue() || !_kiwiSaverDetails.IsKiwiSaverMember)
            {
                exKiwiSaver.ContentLayout.AddView(ErrorBaseItem("You are currently not a KiwiSaver member."));
            }

            return exKiwiSaver;
        }

        private View CreateSuperannuationDetailGroup()
        {
            ExpandableLayout exSuperannuation = new ExpandableLayout(_context, "SUPERANNUATION DETAILS");

            LinearLayout linearLayout = new LinearLayout(_context);
            linearLayout.Orientation = Orientation.Vertical;

            if (_superannuationDetails.IsNotNullValue())
            {
                linearLayout.AddView(BaseItem("Fund Name", _superannuationDetails.FundName));
                linearLayout.AddView(BaseItem("Member Number", _superannuationDetails.MemberNumber));
                linearLayout.AddView(BaseItem("Plan Number", _superannuationDetails.PlanNumber));
                // This title goes through BaseItem's special case, which folds the percentage into
                // the title text.
                linearLayout.AddView(BaseItem("Superannuation Guarantee", _superannuationDetails.GuaranteedPercentage + "%"));

                exSuperannuation.ContentLayout.AddView(linearLayout);
            }
            else
            {
                exSuperannuation.ContentLayout.AddView(ErrorBaseItem("You have no superannuation setup."));
            }

            return exSuperannuation;
        }

        private View CreatePayrollDetailGroup(IList<ControlViewModel> listItemForPayrollDetail)
        {
            ExpandableLayout exPayRoll = new ExpandableLayout(_context, "PAYROLL DETAILS");

            if (listItemForPayrollDetail.IsNotNullValue())
            {
                exPayRoll.ContentLayout.SetPadding(0, 0, 0, 30);

                foreach (var item in listItemForPayrollDetail)
                {
                    // Group entries are skipped by an exact, case-sensitive match, so they never
                    // reach GetCorrectChildView.
                    if (!item.ControlType.Equals("Group"))
                    {
                        // Writes the formatted text back into the model's Value, so afterwards
                        // that model object holds the display string.
                        item.Value = ConvertValueByValueType(item.Value, item.ValueType);

                        View correctChildView = GetCorrectChildView(item);
                        exPayRoll.ContentLayout.AddView(correctChildView);
                    }
                }
            }
            else
            {
                exPayRoll.ContentLayout.AddView(ErrorBaseItem("You do not have access to view your payroll details."));
            }

            return exPayRoll;
        }

        private View BaseItem(string titleItem, string valueItem)
        {
            View view = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.controls_payroll_setup_detail_base_item, null);

            // For "Superannuation Guarantee" with "9.5%", the title reads "Superannuation
            // Guarantee 9.5%" and the value view is hidden but keeps its space.
            if (titleItem.Equals("Superannuation Guarantee"))
            {
                view.FindViewById<TextView>(Resource.Id.controlsPayrollSetupDetailBaseItem_txt_title).Text = titleItem + " " + valueItem;
                view.FindViewById<TextView>(Resource.Id.controlsPayrollSetupDetailBaseItem_txt_value).Visibility = ViewStates.Invisible;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.controlsPayrollSetupDetailBaseItem_txt_title).Text = titleItem;
                view.FindViewById<TextView>(Resource.Id.controlsPayrollSetupDetailBaseItem_txt_value).Text = valueItem;
            }

            return view;
        }

        private View ErrorBaseItem(string messageError)
        {
            // The message view is wrapped in its own vertical LinearLayout before it is added to a
            // section.
            LinearLayout linearLayout = new LinearLayout(_context);
            linearLayout.Orientation = Orientation.Vertical;

            View view = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.base_profile_error_base_item, null);
            view.FindViewById<TextView>(Resource.Id.baseProfileErrorBase_txt_titleError).Text = messageError;

            linearLayout.AddView(view);

            return linearLayout;
        }

        private string ConvertValueByValueType(string value, string valueType)
        {
            string valueToBeReturned = value;
            // ValueType is matched exactly. Given "12.5", "Percentage" gives "12.5%", "Money"
            // parses it with Convert.ToDecimal and applies _moneyFormat's currency pattern, and
            // "Rate (5dp)" prefixes "$" and leaves the digits unchanged. Any other type returns
            // the value as it is.
            if (valueType.Equals("Percentage"))
            {
                valueToBeReturned = value + "%";
            }
            else if (valueType.Equals("Money"))
            {
                valueToBeReturned = Convert.ToDecimal(value).ToString("C", _moneyFormat);
            }
            else if (valueType.Equals("Rate (5dp)"))
            {
                valueToBeReturned = "$" + value;
            }

            return valueToBeReturned;
        }

        private int GetChildType(ControlViewModel data)
        {
            // A control type that no case below names keeps this default and is shown as a text
            // row.
            var childType = INPUT_TEXT_ITEM;

            switch (data.ControlType)
            {
                case "Text Field":
                case "Text Area":
                    childType = INPUT_TEXT_ITEM;
                    break;
                case "Combobox":
                    childType = COMBOBOX_ITEM;
                    break;
                case "Checkbox":
                    childType = CHECKBOX_ITEM;
                    break;
                case "Date Picker":
                    childType = DATE_PICKER_ITEM;
                    break;
                case "Radio Group":
                    // Short option lists stay as radio buttons: three options give a radio group,
                    // and four or more give a combobox.
                    if (data.Config.ComboOptions.Count <= 3)
                        childType = RADIO_GROUP_ITEM;
                    else
                        childType = COMBOBOX_ITEM;
                    break;
                case "Time Picker":
                    childType = TIME_PICKER_ITEM;
                    break;
                case "Group":
                    childType = GROUP_ITEM;
                    break;
            }

            return childType;
        }

        private View GetCorrectChildView(ControlViewModel data)
        {
            MyProfileBaseItem child = null;

            switch (GetChildType(data))
            {
                case INPUT_TEXT_ITEM:
                    // Each child here gets a null callback, and the text row also gets no
                    // text-change action, so these rows only display values.
                    child = new MyProfileInputTextItem(_context, data, null, null);
                    child.Enabled = false;
                    break;
                case COMBOBOX_ITEM:
                    child = new MyProfileSpinnerItem(_context, data, null);
                    child.Enabled = false;
                    break;
                case RADIO_GROUP_ITEM:
                    child = new MyProfileRadioGroupItem(_context, data, null);
                    child.Enabled = false;
                    break;
                case DATE_PICKER_ITEM:
                    child = new MyProfileDatePickerItem(_context, data, null);
                    child.Enabled = false;
                    break;
                case TIME_PICKER_ITEM:
                    child = new MyProfileTimePickerItem(_context, data, null);
                    child.Enabled = false;
                    break;
                case CHECKBOX_ITEM:
                    child = new MyProfileToggleItem(_context, data, null);
                    child.Enabled = false;
                    break;
                case GROUP_ITEM:
                    break;
                default:
                    break;
            }

            // InitView must follow construction because it inflates and fills the row; it also
            // applies the model's read-only state.
            child.InitView();

            return child;
        }
    }
}
