/*
 * Shows a time field as a read-only text box with a clock icon. Tapping it opens a time dialog
 * seeded from the current text, or from the current time when the text is empty, and the chosen
 * time is formatted and handed to the callback passed in. The base view setup runs first, then
 * typing into the text box is switched off, so input only comes through the dialog.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Lang;

using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.HR;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    #region Custom Time picker layout

    /// <summary> 
    /// Description: A custom Expandable List View Item. 
    /// </summary>
    internal class MyProfileTimePickerItem : MyProfileBaseItem
    {
        /// <summary>
        /// Twelve-hour format with an AM/PM designator from the current culture; for example 14:05
        /// becomes "2:05 PM" under an English culture.
        /// </summary>
        private const string TimeFormat = "h:mm tt";
        #region Constructors
        public MyProfileTimePickerItem(Context context, ControlViewModel controlViewModel, OnFinishInput callback)
            : base(context, controlViewModel, callback)
        {
        }
        #endregion

        #region View Setup
        public override void InitView()
        {
            // Set Base View Value
            base.InitView();

            // Off Edit Text
            DisableEditText();
        }

        public override void OnClickListener(MyProfileBaseItem view, OnFinishInput callback)
        {
            DateTime dateTime;

            if (string.IsNullOrEmpty(view.EditTextValue.Text))
                dateTime = DateTime.Now;
            else {
                // Parses the shown text with the current culture, so it must be in a form that
                // culture reads, such as text written with TimeFormat.
                dateTime = Convert.ToDateTime(view.EditTextValue.Text);
            }

            TimePickerDialog picker = new TimePickerDialog(_context, Resource.Style.DialogTheme,
                delegate (object sender, TimePickerDialog.TimeSetEventArgs e) {
                    // Starts from midnight of the default date and adds the picked hour and
                    // minute; only the time part is formatted, so the date never appears.
                    DateTime time = new DateTime();
                    time = time.AddHours(e.HourOfDay);
                    time = time.AddMinutes(e.Minute);

                    var dateString = time.ToString(TimeFormat);

                    callback?.Invoke(this, dateString, dateString, _controlViewModel, false);
                }, dateTime.Hour, dateTime.Minute, false);

            // The dialog title is this field's current text.
            picker.SetTitle(EditTextValue.Text);
            
            picker.Show();
        }

        protected override void OnCreateLayout()
        {
            // Inflate Layout Custom Expandable List View
            Inflate(_context, Resource.Layout.personal_details_layout_item_group, this);
        }

        protected override void ShowDrawable()
        {
            EditTextValue.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, ContextCompat.GetDrawable(_context, Resource.Drawable.cronograma), null);
        }
        #endregion
        protected override View ViewToBeDisabled()
        {
            return EditTextValue;
        }
    }
    #endregion
}
