/*
 * A date picker dialog whose title follows the selected date, prefixed "From" or "To" according to
 * the type given at construction.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using System;

namespace DalroLio.AndroidApp.CustomControls
{
    public class CustomDatePickerDialog : DatePickerDialog
    {
        public enum DatePickerDialogType
        {
            From,
            To
        }
        
        public DatePickerDialogType _datePickerDialogType;

        public CustomDatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear,
            int dayOfMonth, DatePickerDialogType datePickerDialogType) : base(context, callBack, year, monthOfYear, dayOfMonth)
        {
            _datePickerDialogType = datePickerDialogType;
        }

        public override void OnDateChanged(DatePicker view, int year, int month, int day)
        {
            // The picker reports zero-based months, hence month + 1; month 0, day 5 produces a
            // title like "From: 05 Jan" followed by the year.
            DateTime date = new DateTime(year, month + 1, day);
            string title;

            title = string.Format("{0}: {1}",
                _datePickerDialogType.Equals(DatePickerDialogType.From) ? "From" : "To",
                date.ToString("dd MMM yyyy"));         

            base.OnDateChanged(view, year, month, day);
            // Set after the base call, so this title is the one that shows.
            SetTitle(title);
        }

    }
}
