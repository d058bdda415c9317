/*
 * Date field row whose value box cannot be typed into; tapping it opens a date picker seeded from
 * the model's value, or from today when the value is empty. The chosen date goes to the callback
 * twice over, once as the string to store and once as a display string. ValueText shows the
 * model's value through an extension formatter.
 */
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.Core.Content;
using DalroLio.AndroidApp.Controls.MyProfile;
using DalroLio.AndroidApp.CustomControls;
using static DalroLio.Core.BusinessLayer.Extensions;
using DalroLio.Core.BusinessLayer.Model.HR;
using System;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    class MyProfileDatePickerItem : MyProfileBaseItem
    {
        private DatePickerDialog _datePicker;
        private DateTime _dateTime;

        /// <summary>
        /// Display pattern: 5 March 2021 becomes "05 March 2021", with the month name taken from
        /// the current culture.
        /// </summary>
        private const string DateTimeDisplayFormat = "dd MMMM yyyy";

        public MyProfileDatePickerItem(Context context, ControlViewModel controlViewModel, OnFinishInput callback) : base(context, controlViewModel, callback)
        {
            _controlViewModel = controlViewModel;
        }

        public override void InitView()
        {
            base.InitView();

            // Runs after base.InitView so that EditTextValue has already been found; from then on
            // taps open the picker instead of a keyboard.
            DisableEditText();
        }

        protected override void ValueText()
        {
            EditTextValue.Text = _controlViewModel.Value.ToBirthdayString();
        }

        public override void OnClickListener(MyProfileBaseItem view, OnFinishInput callback)
        {
            DateTime dateToBeDisplayed;

            if (string.IsNullOrEmpty(_controlViewModel.Value))
                dateToBeDisplayed = DateTime.Now;
            else
                dateToBeDisplayed = Convert.ToDateTime(_controlViewModel.Value);

            _datePicker = new DatePickerDialog(_context,
                                               Resource.Style.DatePickerStyle,
                                              (sender, e) =>
                                              {
                                                  // Reads the date back from the dialog's picker once
                                                  // the user confirms. With a null callback the choice
                                                  // is stored in _dateTime but not reported.
                                                  _dateTime = _datePicker.DatePicker.DateTime;
                                                  callback?.Invoke(
                                                      this,
                                                      _dateTime.ToDateString(),
                                                      _dateTime.ToString(DateTimeDisplayFormat),
                                                      _controlViewModel);
                                              },
                                              dateToBeDisplayed.Year, dateToBeDisplayed.Month - 1, dateToBeDisplayed.Day);

            _datePicker.SetTitle(_controlViewModel.Label);

            _datePicker.Show();
        }

        protected override void OnCreateLayout()
        {
            Inflate(_context, Resource.Layout.controls_my_profile_input_text_field_item, this);
        }

        protected override void ShowDrawable()
        {
            EditTextValue.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null,
                    ContextCompat.GetDrawable(_context, Resource.Drawable.ic_icon_date_picker), null);
        }

        protected override View ViewToBeDisabled()
        {
            return EditTextValue;
        }
    }
}
