/*
 * Hosts CustomDatePickerDialog in a fragment. OnCreateDialog builds the picker from the initial
 * date, title, callback and dialog type captured by the constructor, and optionally limits the
 * selectable range. An instance made through the parameterless constructor has a null callback and
 * dismisses itself.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using DalroLio.AndroidApp.CustomControls;
using Java.Util;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace DalroLio.AndroidApp.Fragments.Dialogs
{
    public class DatePickerDialogFragment : DialogFragment
    {
        private readonly Context _context;
        private readonly string _title;
        private readonly DateTime _date;
        private readonly EventHandler<DatePickerDialog.DateSetEventArgs> _dateSetCallBack;
        private readonly CustomDatePickerDialog.DatePickerDialogType _datePickerDialogType;
        /// <summary>
        /// A default value, DateTime.MinValue, means no bound was supplied.
        /// </summary>
        private readonly DateTime _startDate;
        private readonly DateTime _endDate;

        /// <summary>
        /// Used by the fragment manager when it recreates the dialog; such a copy has no screen to
        /// report to, so it closes itself.
        /// </summary>
        public DatePickerDialogFragment() : this(null, DateTime.Today, string.Empty, null, CustomDatePickerDialog.DatePickerDialogType.From)
        {
        }

        public DatePickerDialogFragment(Context context, DateTime date, string title, 
            EventHandler<DatePickerDialog.DateSetEventArgs> dateSetCallBack, 
            CustomDatePickerDialog.DatePickerDialogType datePickerDialogType, DateTime startDate = default, DateTime endDate = default)
        {
            _context = context;
            _date = date;
            _title = title;
            _dateSetCallBack = dateSetCallBack;
            _datePickerDialogType = datePickerDialogType;
            _startDate = startDate;
            _endDate = endDate;
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // The picker takes zero-based months. The activity is used when no context was
            // supplied.
            var datePickerDialog = new CustomDatePickerDialog(_context ?? Activity, _dateSetCallBack, _date.Year, _date.Month - 1,
                _date.Day, _datePickerDialogType);

            datePickerDialog.SetTitle(_title);
            datePickerDialog.SetCancelable(true);

            // Bounds are applied when either date was given. The legacy Java Date constructor
            // counts years from 1900 and months from zero, and Time converts the result to epoch
            // milliseconds.
            if (_startDate != DateTime.MinValue || _endDate != DateTime.MinValue)
            {
                datePickerDialog.DatePicker.MinDate = new Java.Util.Date(_startDate.Year - 1900, _startDate.Month - 1, _startDate.Day).Time;
                datePickerDialog.DatePicker.MaxDate = new Java.Util.Date(_endDate.Year - 1900, _endDate.Month - 1, _endDate.Day).Time;
            }            

            if (_dateSetCallBack == null)
                Dismiss();
            return datePickerDialog;
        }
    }
}
